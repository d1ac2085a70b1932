/*
 * Adds an ErrorEvent to IProbeWrapper whose event data type the implementer chooses, constrained
 * to a class implementing IProbeErrorEventArgs.
 */
using System;
using JALDATIX.ProbeFramework.Interfaces.EventArgs;
using JALDATIX.ProbeFramework.Serializables.ProbeMeasurements;
using JALDATIX;

namespace JALDATIX.ProbeFramework.Interfaces
{
    public interface IProbeWrapper<TProbeErrorEventArgs> : IProbeWrapper
        where TProbeErrorEventArgs : class, IProbeErrorEventArgs
    {
        #region Events

        event EventHandler<TProbeErrorEventArgs> ErrorEvent;

        #endregion Events
    }
}
