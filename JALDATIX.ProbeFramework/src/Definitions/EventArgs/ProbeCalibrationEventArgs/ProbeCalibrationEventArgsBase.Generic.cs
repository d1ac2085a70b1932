/*
 * Adds a typed calibration event kind to the non-generic base, which records probe state and a UTC
 * timestamp. The Enum constraint lets each probe family supply its own event-type enumeration, for
 * example SimpleProbeCalibrationEventType.
 */
using JALDATIX.ProbeFramework.Interfaces.EventArgs;
using System;

namespace JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeCalibrationEventArgs
{
    /// <summary>
    /// Probe calibration eventargs base.
    /// </summary>
    public abstract class ProbeCalibrationEventArgsBase<TProbeCalibrationEventType> : ProbeCalibrationEventArgsBase where TProbeCalibrationEventType : Enum
    {
        /// <inheritdoc cref="IProbeCalibrationEventArgs.CalibrationEventType" />
        public TProbeCalibrationEventType CalibrationEventType { get; internal set; }

        /// <summary>
        /// Constructor of <see cref="ProbeCalibrationEventArgsBase{TProbeCalibrationEventType}"/>.
        /// </summary>
        /// <param name="calibrationEventType"></param>
        /// <param name="probeState"></param>
        public ProbeCalibrationEventArgsBase(TProbeCalibrationEventType calibrationEventType, ProbeState probeState = default) : base(probeState)
        {
            // The base constructor has already run, so TimeStamp is taken before this is set; the
            // internal setter blocks outside assemblies from changing it later.
            CalibrationEventType = calibrationEventType;
        }
    }
}
