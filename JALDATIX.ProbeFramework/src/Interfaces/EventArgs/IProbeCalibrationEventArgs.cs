/*
 * Event data for a calibration step: the probe state and its time stamp.
 */
using System;

namespace JALDATIX.ProbeFramework.Interfaces.EventArgs
{
    public interface IProbeCalibrationEventArgs
    {
        ProbeState ProbeState { get; }

        DateTime TimeStamp { get; }
    }
}
