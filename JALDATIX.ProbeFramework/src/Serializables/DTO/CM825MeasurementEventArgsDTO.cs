/*
 * Carries a CM825 measurement event in a shape System.Text.Json can serialize. It converts to and
 * from the runtime CM825MeasurementEventArgs over four values: event type, timestamp, probe state
 * and sample.
 */
using JALDATIX.ProbeFramework.Definitions.Enums;
using JALDATIX.ProbeFramework.Serializables.ProbeSamples;
using System.Text.Json.Serialization;
using ProbeMeasurementEventArgs = JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeMeasurementEventArgs;

namespace JALDATIX.ProbeFramework.Serializables.DTO
{
    /// <summary>
    /// Argument for eventhandlers, regarding measurement progression, of the <see cref="Probe.Probes.ProbeModel.CM825"/> probe.
    /// </summary>
    public class CM825MeasurementEventArgsDTO : MeasurementEventArgsDTOBase
    {
        /// <summary>
        /// The attribute fixes the JSON key to this text, so renaming the property does not change
        /// the wire format.
        /// </summary>
        [JsonPropertyName("MeasurementEventType")]
        public SimpleProbeMeasurementEventType MeasurementEventType { get; set; }

        [JsonPropertyName("MeasuredSample")]
        public CM825Sample MeasuredSample { get; set; }

        /// <summary>
        /// Instance shortcut for DtoToArgs. Because this is never null here, it always yields a new
        /// args object.
        /// </summary>
        public ProbeMeasurementEventArgs.CM825MeasurementEventArgs ToEventArgs() => DtoToArgs(this);

        public static CM825MeasurementEventArgsDTO ArgsToDto(ProbeMeasurementEventArgs.CM825MeasurementEventArgs args)
        {
            // A null event maps to a null DTO instead of throwing.
            if (args == null) return null;
            // TimeStamp and ProbeState come from the base class fields. The sample is assigned as
            // it stands, with no conversion.
            return new CM825MeasurementEventArgsDTO()
            {
                MeasurementEventType = args.MeasurementEventType,
                TimeStamp = args.TimeStamp,
                ProbeState = args.ProbeState,
                MeasuredSample = args.MeasuredSample
            };
        }

        public static ProbeMeasurementEventArgs.CM825MeasurementEventArgs DtoToArgs(
            CM825MeasurementEventArgsDTO? dto)
        {
            // Mirrors the null check in ArgsToDto, so a round trip keeps null as null.
            if (dto == null) return null;
            // Event type, sample and state go through the constructor. TimeStamp is set in the
            // object initializer, which runs after the constructor, so the DTO's time is the one
            // the args end up holding.
            return new ProbeMeasurementEventArgs.CM825MeasurementEventArgs(
                dto.MeasurementEventType, dto.MeasuredSample, dto.ProbeState)
            {
                TimeStamp = dto.TimeStamp
            };
        }
    }
}
