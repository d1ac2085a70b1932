/*
 * Carries a TM300 measurement event for JSON and maps it both ways with TM300MeasurementEventArgs.
 * It covers event type, timestamp, probe state and sample.
 */
using JALDATIX.ProbeFramework.Definitions.Enums;
using JALDATIX.ProbeFramework.Serializables.ProbeSamples;
using System.Text.Json.Serialization;
using ProbeMeasurementEventArgs = JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeMeasurementEventArgs;

namespace JALDATIX.ProbeFramework.Serializables.DTO
{
    /// <summary>
    /// Argument for eventhandlers, regarding measurement progression, of the <see cref="Probe.Probes.ProbeModel.TM300"/> probe.
    /// </summary>
    public class TM300MeasurementEventArgsDTO : MeasurementEventArgsDTOBase
    {
        /// <summary>
        /// The key is pinned to this text regardless of the property name.
        /// </summary>
        [JsonPropertyName("MeasurementEventType")]
        public SimpleProbeMeasurementEventType MeasurementEventType { get; set; }

        [JsonPropertyName("MeasuredSample")]
        public TM300Sample MeasuredSample { get; set; }

        /// <summary>
        /// Wraps DtoToArgs. Because this is never null, the result is never null.
        /// </summary>
        public ProbeMeasurementEventArgs.TM300MeasurementEventArgs ToEventArgs() => DtoToArgs(this);

        public static TM300MeasurementEventArgsDTO ArgsToDto(ProbeMeasurementEventArgs.TM300MeasurementEventArgs args)
        {
            // Returns null when there is no event to convert.
            if (args == null) return null;
            // Copies the base fields and the event type. The sample is assigned as it stands.
            return new TM300MeasurementEventArgsDTO()
            {
                MeasurementEventType = args.MeasurementEventType,
                TimeStamp = args.TimeStamp,
                ProbeState = args.ProbeState,
                MeasuredSample = args.MeasuredSample
            };
        }

        public static ProbeMeasurementEventArgs.TM300MeasurementEventArgs DtoToArgs(TM300MeasurementEventArgsDTO dto)
        {
            // Handles null even though the parameter is not declared nullable.
            if (dto == null) return null;
            // Type, sample and state go to the constructor. TimeStamp is set after it, so the
            // serialized time is kept.
            return new ProbeMeasurementEventArgs.TM300MeasurementEventArgs(
                dto.MeasurementEventType, dto.MeasuredSample, dto.ProbeState)
            {
                TimeStamp = dto.TimeStamp
            };
        }
    }
}
