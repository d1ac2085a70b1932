/*
 * Carries an ST500 measurement event for JSON and converts it to and from
 * ST500MeasurementEventArgs. It holds event type, timestamp, probe state and sample.
 */
using JALDATIX.ProbeFramework.Definitions.Enums;
using JALDATIX.ProbeFramework.Serializables.ProbeSamples;
using System.Text.Json.Serialization;
using ProbeMeasurementEventArgs = JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeMeasurementEventArgs;

namespace JALDATIX.ProbeFramework.Serializables.DTO
{
    /// <summary>
    /// Argument for eventhandlers, regarding measurement progression, of the <see cref="Probe.Probes.ProbeModel.ST500"/> probe.
    /// </summary>
    public class ST500MeasurementEventArgsDTO : MeasurementEventArgsDTOBase
    {
        /// <summary>
        /// The attribute fixes the JSON key, so the wire name does not follow property renames.
        /// </summary>
        [JsonPropertyName("MeasurementEventType")]
        public SimpleProbeMeasurementEventType MeasurementEventType { get; set; }

        [JsonPropertyName("MeasuredSample")]
        public ST500Sample MeasuredSample { get; set; }

        /// <summary>
        /// Shortcut for DtoToArgs(this). With a non-null instance, it always returns new args.
        /// </summary>
        public ProbeMeasurementEventArgs.ST500MeasurementEventArgs ToEventArgs() => DtoToArgs(this);

        public static ST500MeasurementEventArgsDTO ArgsToDto(ProbeMeasurementEventArgs.ST500MeasurementEventArgs args)
        {
            // A null event returns null instead of an empty DTO.
            if (args == null) return null;
            // The sample is assigned directly, not converted.
            return new ST500MeasurementEventArgsDTO()
            {
                MeasurementEventType = args.MeasurementEventType,
                TimeStamp = args.TimeStamp,
                ProbeState = args.ProbeState,
                MeasuredSample = args.MeasuredSample
            };
        }

        public static ProbeMeasurementEventArgs.ST500MeasurementEventArgs DtoToArgs(
            ST500MeasurementEventArgsDTO dto)
        {
            // The parameter is not annotated nullable, but null still returns null.
            if (dto == null) return null;
            // TimeStamp comes from the initializer, which runs after the constructor, so the DTO's
            // time is the final one.
            return new ProbeMeasurementEventArgs.ST500MeasurementEventArgs(
                dto.MeasurementEventType, dto.MeasuredSample, dto.ProbeState)
            {
                TimeStamp = dto.TimeStamp
            };
        }
    }
}
