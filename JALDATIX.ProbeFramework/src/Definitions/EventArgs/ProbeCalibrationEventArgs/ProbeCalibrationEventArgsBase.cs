using JALDATIX.ProbeFramework.Interfaces.EventArgs;
using System;

namespace JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeCalibrationEventArgs
{
    /// <summary>
    /// Probe calibration eventargs base.
    /// </summary>
    public abstract class ProbeCalibrationEventArgsBase : IProbeCalibrationEventArgs
    {
        /// <inheritdoc cref="IProbeCalibrationEventArgs.ProbeState" />
        public ProbeState ProbeState { get; internal set; }

        /// <inheritdoc cref="IProbeCalibrationEventArgs.TimeStamp" />
        public DateTime TimeStamp { get; internal set; }

        /// <summary>
        /// Constructor of <see cref="ProbeCalibrationEventArgsBase"/>.
        /// </summary>
        /// <param name="probeState"></param>
        public ProbeCalibrationEventArgsBase(ProbeState probeState = default)
        {
            ProbeState = probeState;
            // TimeStamp is taken in UTC when this object is constructed, so it marks when the
            // event was created.
            TimeStamp = DateTime.UtcNow;
        }
    }
}
