/*
 * Carries an MX18 measurement event for JSON and maps it to and from MX18MeasurementEventArgs. The
 * fields are event type, timestamp, probe state and sample.
 */
using JALDATIX.ProbeFramework.Definitions.Enums;
using JALDATIX.ProbeFramework.Serializables.ProbeSamples;
using System.Text.Json.Serialization;
using ProbeMeasurementEventArgs = JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeMeasurementEventArgs;

namespace JALDATIX.ProbeFramework.Serializables.DTO
{
    /// <summary>
    /// Argument for eventhandlers, regarding measurement progression, of the <see cref="Probe.Probes.ProbeModel.MX18"/> probe.
    /// </summary>
    public class MX18MeasurementEventArgsDTO : MeasurementEventArgsDTOBase
    {
        /// <summary>
        /// The key is fixed by the attribute, independent of the property's name.
        /// </summary>
        [JsonPropertyName("MeasurementEventType")]
        public SimpleProbeMeasurementEventType MeasurementEventType { get; set; }

        [JsonPropertyName("MeasuredSample")]
        public MX18Sample MeasuredSample { get; set; }

        /// <summary>
        /// Calls DtoToArgs on this instance. Since this is not null, a new args object always comes
        /// back.
        /// </summary>
        public ProbeMeasurementEventArgs.MX18MeasurementEventArgs ToEventArgs() => DtoToArgs(this);

        public static MX18MeasurementEventArgsDTO ArgsToDto(ProbeMeasurementEventArgs.MX18MeasurementEventArgs args)
        {
            // Returns null for a null event, so the caller gets no DTO rather than an exception.
            if (args == null) return null;
            return new MX18MeasurementEventArgsDTO()
            {
                MeasurementEventType = args.MeasurementEventType,
                TimeStamp = args.TimeStamp,
                ProbeState = args.ProbeState,
                MeasuredSample = args.MeasuredSample
            };
        }

        /// <summary>
        /// The parameter is not marked nullable, yet null is still handled and returns null.
        /// </summary>
        public static ProbeMeasurementEventArgs.MX18MeasurementEventArgs DtoToArgs(MX18MeasurementEventArgsDTO dto)
        {
            if (dto == null) return null;
            // The constructor takes type, sample and state. TimeStamp is applied afterwards in the
            // initializer, so the serialized time wins.
            return new ProbeMeasurementEventArgs.MX18MeasurementEventArgs(
                dto.MeasurementEventType, dto.MeasuredSample, dto.ProbeState)
            {
                TimeStamp = dto.TimeStamp
            };
        }
    }
}
