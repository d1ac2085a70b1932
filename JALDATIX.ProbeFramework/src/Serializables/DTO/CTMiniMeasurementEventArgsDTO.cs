/*
 * Carries a CTMini measurement event for JSON and converts it to and from
 * CTMiniMeasurementEventArgs. Besides the shared timestamp and probe state, it carries an advanced
 * event type, an optional offset and the sample.
 */
using JALDATIX.ProbeFramework.Definitions.Enums;
using JALDATIX.ProbeFramework.Serializables.ProbeSamples;
using System.Text.Json.Serialization;
using ProbeMeasurementEventArgs = JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeMeasurementEventArgs;

namespace JALDATIX.ProbeFramework.Serializables.DTO
{
    /// <summary>
    /// Argument for eventhandlers, regarding measurement progression, of the <see cref="Probe.Probes.ProbeModel.CTMini"/> probe.
    /// </summary>
    public class CTMiniMeasurementEventArgsDTO : MeasurementEventArgsDTOBase
    {
        [JsonPropertyName("MeasurementEventType")]
        public AdvancedProbeMeasurementEventType MeasurementEventType { get; set; }

        /// <summary>
        /// The JSON key is spelled "OffSet" with a capital S, unlike the property name. Payloads
        /// must use that exact key, or Offset stays null after deserializing.
        /// </summary>
        [JsonPropertyName("OffSet")]
        public double? Offset { get; set; }

        [JsonPropertyName("MeasuredSample")]
        public CTMiniSample MeasuredSample { get; set; }

        /// <summary>
        /// Delegates to DtoToArgs with this, so the result is never null.
        /// </summary>
        public ProbeMeasurementEventArgs.CTMiniMeasurementEventArgs ToEventArgs() => DtoToArgs(this);

        public static CTMiniMeasurementEventArgsDTO ArgsToDto(ProbeMeasurementEventArgs.CTMiniMeasurementEventArgs args)
        {
            // Null input returns null, so callers must check before serializing.
            if (args == null) return null;
            // Offset is nullable on both sides, so a missing offset survives the round trip as
            // null rather than zero.
            return new CTMiniMeasurementEventArgsDTO()
            {
                MeasurementEventType = args.MeasurementEventType,
                TimeStamp = args.TimeStamp,
                ProbeState = args.ProbeState,
                Offset = args.Offset,
                MeasuredSample = args.MeasuredSample
            };
        }

        public static ProbeMeasurementEventArgs.CTMiniMeasurementEventArgs DtoToArgs(
            CTMiniMeasurementEventArgsDTO? dto)
        {
            // A null DTO gives null args, matching ArgsToDto.
            if (dto == null) return null;
            // Offset is not a constructor argument. It is set in the initializer next to
            // TimeStamp, and both overwrite whatever the constructor assigned.
            return new ProbeMeasurementEventArgs.CTMiniMeasurementEventArgs(
                dto.MeasurementEventType, dto.MeasuredSample, dto.ProbeState)
            {
                TimeStamp = dto.TimeStamp,
                Offset = dto.Offset
            };
        }
    }
}
