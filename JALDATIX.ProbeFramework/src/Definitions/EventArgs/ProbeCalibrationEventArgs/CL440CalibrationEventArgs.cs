using JALDATIX.ProbeFramework.Definitions.Enums;

namespace JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeCalibrationEventArgs
{
    /// <summary>
    /// EventArgs of CL440CalibrationEventArgs probe calibration.
    /// </summary>
    public class CL440CalibrationEventArgs : SimpleProbeCalibrationEventArgsBase
    {
        /// <summary>
        /// Zero offset.
        /// </summary>
        public ProbeZeroOffsetXYZ Offset { get; internal set; }

        /// <summary>
        /// Constructor of <see cref="CL440CalibrationEventArgs"/>.
        /// </summary>
        public CL440CalibrationEventArgs(ProbeZeroOffsetXYZ offset, ProbeState state = default) : base(SimpleProbeCalibrationEventType.CalibrationEnded, state)
        {
            // The constructor always uses CalibrationEnded, so this event only reports a finished
            // calibration together with its resulting offset.
            Offset = offset;
        }
    }
}
