using JALDATIX.ProbeFramework.Definitions.Enums;

namespace JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeCalibrationEventArgs
{
    /// <summary>
    /// Simple probe calibration eventargs.
    /// </summary>
    public abstract class SimpleProbeCalibrationEventArgsBase : ProbeCalibrationEventArgsBase<SimpleProbeCalibrationEventType>
    {
        /// <summary>
        /// Constructor of <see cref="SimpleProbeCalibrationEventArgsBase"/>.
        /// </summary>
        /// <param name="calibrationEventType"></param>
        /// <param name="probeState"></param>
        public SimpleProbeCalibrationEventArgsBase(SimpleProbeCalibrationEventType calibrationEventType = SimpleProbeCalibrationEventType.Undefined, ProbeState probeState = default) : base(calibrationEventType, probeState)
        {
        }
    }
}
