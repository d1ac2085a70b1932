using JALDATIX.ProbeFramework.Definitions.Enums;

namespace JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeCalibrationEventArgs
{
    /// <summary>
    /// EventArgs of PH905 probe calibration.
    /// </summary>
    public class PH905CalibrationEventArgs : SimpleProbeCalibrationEventArgsBase
    {
        /// <summary>
        /// Zero offset.
        /// </summary>
        public double Offset { get; internal set; }

        /// <summary>
        /// Measure gain.
        /// </summary>
        public double Gain { get; internal set; }

        /// <summary>
        /// Constructor of <see cref="PH905CalibrationEventArgs"/>.
        /// </summary>
        public PH905CalibrationEventArgs(double offset, double gain, ProbeState state = default) : base(SimpleProbeCalibrationEventType.CalibrationEnded, state)
        {
            // The event type is always CalibrationEnded. Offset and gain are set in the same
            // constructor call, so both describe one calibration result.
            Offset = offset;
            Gain = gain;
        }
    }
}
