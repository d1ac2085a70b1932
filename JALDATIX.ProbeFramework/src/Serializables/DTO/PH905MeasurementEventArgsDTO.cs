/*
 * Carries a PH905 measurement event for JSON and converts it both ways with
 * PH905MeasurementEventArgs. It keeps the event type, timestamp, probe state and sample.
 */
using JALDATIX.ProbeFramework.Definitions.Enums;
using JALDATIX.ProbeFramework.Serializables.ProbeSamples;
using System.Text.Json.Serialization;
using ProbeMeasurementEventArgs = JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeMeasurementEventArgs;

namespace JALDATIX.ProbeFramework.Serializables.DTO
{
    /// <summary>
    /// Argument for eventhandlers, regarding measurement progression, of the <see cref="Probe.Probes.ProbeModel.PH905"/> probe.
    /// </summary>
    public class PH905MeasurementEventArgsDTO : MeasurementEventArgsDTOBase
    {
        /// <summary>
        /// The JSON key is pinned by the attribute, so renaming the property leaves stored data
        /// readable.
        /// </summary>
        [JsonPropertyName("MeasurementEventType")]
        public SimpleProbeMeasurementEventType MeasurementEventType { get; set; }

        [JsonPropertyName("MeasuredSample")]
        public PH905Sample MeasuredSample { get; set; }

        /// <summary>
        /// Thin wrapper over DtoToArgs. With a non-null receiver, the result is never null.
        /// </summary>
        public ProbeMeasurementEventArgs.PH905MeasurementEventArgs ToEventArgs() => DtoToArgs(this);

        public static PH905MeasurementEventArgsDTO ArgsToDto(ProbeMeasurementEventArgs.PH905MeasurementEventArgs args)
        {
            // A null event yields a null DTO.
            if (args == null) return null;
            // The sample object is assigned directly and not converted.
            return new PH905MeasurementEventArgsDTO()
            {
                MeasurementEventType = args.MeasurementEventType,
                TimeStamp = args.TimeStamp,
                ProbeState = args.ProbeState,
                MeasuredSample = args.MeasuredSample
            };
        }

        public static ProbeMeasurementEventArgs.PH905MeasurementEventArgs DtoToArgs(PH905MeasurementEventArgsDTO? dto)
        {
            // Returns null for a null DTO, the inverse of the check in ArgsToDto.
            if (dto == null) return null;
            // TimeStamp is set in the initializer after construction, so the DTO's value replaces
            // any time the constructor assigned.
            return new ProbeMeasurementEventArgs.PH905MeasurementEventArgs(
                dto.MeasurementEventType, dto.MeasuredSample, dto.ProbeState)
            {
                TimeStamp = dto.TimeStamp
            };
        }
    }
}
