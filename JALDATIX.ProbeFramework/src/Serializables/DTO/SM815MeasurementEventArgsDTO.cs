/*
 * Carries an SM815 measurement event for JSON and maps it to and from SM815MeasurementEventArgs.
 * Besides timestamp and probe state, it holds an advanced event type, a tick counter with its
 * maximum, and the sample. All six values are copied in both directions.
 */
using JALDATIX.ProbeFramework.Definitions.Enums;
using JALDATIX.ProbeFramework.Serializables.ProbeSamples;
using System.Text.Json.Serialization;
using ProbeMeasurementEventArgs = JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeMeasurementEventArgs;

namespace JALDATIX.ProbeFramework.Serializables.DTO
{
    /// <summary>
    /// Argument for eventhandlers, regarding measurement progression, of the <see cref="Probe.Probes.ProbeModel.SM815"/> probe.
    /// </summary>
    public class SM815MeasurementEventArgsDTO : MeasurementEventArgsDTOBase
    {
        [JsonPropertyName("MeasurementEventType")]
        public AdvancedProbeMeasurementEventType MeasurementEventType { get; set; }

        /// <summary>
        /// Plain int, so a payload without this key deserializes as 0.
        /// </summary>
        [JsonPropertyName("TickCounter")]
        public int TickCounter { get; set; }

        /// <summary>
        /// Also defaults to 0 when the key is absent. Consumers that divide TickCounter by MaxTicks
        /// must expect zero.
        /// </summary>
        [JsonPropertyName("MaxTicks")]
        public int MaxTicks { get; set; }

        [JsonPropertyName("MeasuredSample")]
        public SM815Sample MeasuredSample { get; set; }

        /// <summary>
        /// Forwards to DtoToArgs with this, so it never returns null.
        /// </summary>
        public ProbeMeasurementEventArgs.SM815MeasurementEventArgs ToEventArgs() => DtoToArgs(this);

        public static SM815MeasurementEventArgsDTO ArgsToDto(ProbeMeasurementEventArgs.SM815MeasurementEventArgs args)
        {
            // Null in gives null out.
            if (args == null) return null;
            // The tick values are copied alongside the base fields. The sample is assigned as it
            // stands.
            return new SM815MeasurementEventArgsDTO()
            {
                MeasurementEventType = args.MeasurementEventType,
                TimeStamp = args.TimeStamp,
                ProbeState = args.ProbeState,
                TickCounter = args.TickCounter,
                MaxTicks = args.MaxTicks,
                MeasuredSample = args.MeasuredSample
            };
        }

        public static ProbeMeasurementEventArgs.SM815MeasurementEventArgs DtoToArgs(
            SM815MeasurementEventArgsDTO? dto)
        {
            // A null DTO maps to null args, matching ArgsToDto.
            if (dto == null) return null;
            // The constructor takes only type, sample and state. TimeStamp, TickCounter and
            // MaxTicks are set in the initializer, which runs after the constructor and overwrites
            // any values it set.
            return new ProbeMeasurementEventArgs.SM815MeasurementEventArgs(
                dto.MeasurementEventType, dto.MeasuredSample, dto.ProbeState)
            {
                TimeStamp = dto.TimeStamp,
                TickCounter = dto.TickCounter,
                MaxTicks = dto.MaxTicks
            };
        }
    }
}
