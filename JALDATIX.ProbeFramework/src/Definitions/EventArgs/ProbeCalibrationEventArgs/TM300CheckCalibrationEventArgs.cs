using JALDATIX.ProbeFramework.Definitions.Enums;
using JALDATIX.ProbeFramework.Interfaces.EventArgs;
using CKTMHex_Lib;

namespace JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeCalibrationEventArgs
{
    /// <summary>
    /// EventArgs of SimpleProbeCheckCalibration probe calibration.
    /// </summary>
    public class TM300CheckCalibrationEventArgs : TMBaseCheckCalibrationEventArgs<ProbeZeroTM300>
    {
        /// <summary>
        /// Constructor of <see cref="TM300CheckCalibrationEventArgs"/>.
        /// </summary>
        /// <param name="zeroOffset"></param>
        /// <param name="calibrationEventType"></param>
        /// <param name="probeState"></param>
        public TM300CheckCalibrationEventArgs(ProbeZeroTM300 zeroOffset, SimpleProbeCalibrationEventType calibrationEventType = SimpleProbeCalibrationEventType.Undefined, ProbeState probeState = default) : base(zeroOffset, calibrationEventType, probeState)
        {
        }
    }

    /// <summary>
    /// EventArgs of SimpleProbeCheckCalibration TMBase probe calibration.
    /// </summary>
    public class TMBaseCheckCalibrationEventArgs : SimpleProbeCheckCalibrationEventArgsBase<ProbeCalibrationTM>
    {
        /// <summary>
        /// Constructor of <see cref="TMBaseCheckCalibrationEventArgs "/>.
        /// </summary>
        /// <param name="zeroOffset"></param>
        /// <param name="calibrationEventType"></param>
        /// <param name="probeState"></param>
        public TMBaseCheckCalibrationEventArgs(ProbeCalibrationTM zeroOffset, SimpleProbeCalibrationEventType calibrationEventType = SimpleProbeCalibrationEventType.Undefined, ProbeState probeState = default) : base(zeroOffset, calibrationEventType, probeState)
        {
        }
    }

    /// <summary>
    /// EventArgs of SimpleProbeCheckCalibrationTMBase probe calibration
    /// </summary>
    /// <typeparam name="TTMProbeZero"></typeparam>
    public class TMBaseCheckCalibrationEventArgs<TTMProbeZero> : TMBaseCheckCalibrationEventArgs where TTMProbeZero : ProbeCalibrationTM
    {
        /// <summary>
        /// Constructor of <see cref="TMBaseCheckCalibrationEventArgs{TTMProbeZero}"/>.
        /// </summary>
        /// <param name="zeroOffset"></param>
        /// <param name="calibrationEventType"></param>
        /// <param name="probeState"></param>
        public TMBaseCheckCalibrationEventArgs(TTMProbeZero zeroOffset, SimpleProbeCalibrationEventType calibrationEventType = SimpleProbeCalibrationEventType.Undefined, ProbeState probeState = default) : base(zeroOffset, calibrationEventType, probeState)
        {
        }
    }
}
