/*
 * Event data for a measurement: the probe state and its time stamp.
 */
using System;

namespace JALDATIX.ProbeFramework.Interfaces.EventArgs
{
    public interface IProbeMeasurementEventArgs
    {
        ProbeState ProbeState { get; }

        DateTime TimeStamp { get; }
    }
}
