using JALDATIX.ProbeFramework.Definitions.Enums;
using CKTMHex_Lib;

namespace JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeCalibrationEventArgs
{
    /// <summary>
    /// Simple probe calibration eventargs.
    /// </summary>
    public abstract class SimpleProbeCheckCalibrationEventArgsBase<TProbeZeroOffset>: SimpleProbeCalibrationEventArgsBase where TProbeZeroOffset : ProbeCalibrationTM
    {
        /// <summary>
        /// Zero offset of the probe.
        /// </summary>
        public TProbeZeroOffset ZeroOffset { get; internal set; }

        /// <summary>
        /// Constructor of <see cref="SimpleProbeCheckCalibrationEventArgsBase{TProbeZeroOffset}"/>.
        /// </summary>
        /// <param name="zeroOffset"></param>
        /// <param name="calibrationEventType"></param>
        /// <param name="probeState"></param>
        public SimpleProbeCheckCalibrationEventArgsBase(TProbeZeroOffset zeroOffset, SimpleProbeCalibrationEventType calibrationEventType = SimpleProbeCalibrationEventType.Undefined, ProbeState probeState = default) : base(calibrationEventType, probeState)
        {
            // The offset is stored as given with no null check, so ZeroOffset can be null. The
            // event type is Undefined unless the caller passes one.
            ZeroOffset = zeroOffset;
        }
    }
}
