using System;
using System.Text.Json.Serialization;

namespace JALDATIX.ProbeFramework.Serializables.DTO
{
    /// <summary>
    /// Abstract type for all measurement related events that are sent by <see cref="Probe.Probes.Probe"/>s.
    /// </summary>
    public abstract class MeasurementEventArgsDTOBase
    {
        /// <summary>
        /// Gets the timestamp at creation.
        /// </summary>
        [JsonPropertyName("TimeStamp")]
        public DateTime TimeStamp { get; set; }

        /// <summary>
        /// Gets the state from the <see cref="Probe.Probes.Probe"/> at creation.
        /// </summary>
        [JsonPropertyName("ProbeState")]
        public ProbeState ProbeState { get; set; }
    }
}
