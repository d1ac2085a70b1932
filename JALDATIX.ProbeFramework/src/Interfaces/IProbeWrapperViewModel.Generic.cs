/*
 * Typed view-model form that narrows ProbeWrapper to TProbeWrapper with new and adds an ErrorEvent
 * of TProbeErrorEventArgs, mirroring IProbeWrapper<TProbeErrorEventArgs>.
 */
using System;
using JALDATIX.ProbeFramework.Definitions.Enums;
using JALDATIX.ProbeFramework.Interfaces.EventArgs;
using JALDATIX.ProbeFramework.Serializables.ProbeMeasurements;
using JALDATIX;

namespace JALDATIX.ProbeFramework.Interfaces
{
    public interface IProbeWrapperViewModel<TProbeWrapper, TProbeErrorEventArgs> : IProbeWrapperViewModel
        where TProbeWrapper : class,IProbeWrapper
        where TProbeErrorEventArgs : class, IProbeErrorEventArgs
    {
        #region Events

        event EventHandler<TProbeErrorEventArgs> ErrorEvent;

        #endregion Events

        #region Properties

        new TProbeWrapper ProbeWrapper { get; }

        #endregion Properties
    }
}
