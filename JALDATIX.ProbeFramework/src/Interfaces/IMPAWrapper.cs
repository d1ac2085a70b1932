/*
 * Contract for an object that wraps an MPA device. It connects and disconnects, detects probes,
 * starts and stops polling, and hands out one wrapper per probe through GetProbes. Connecting and
 * detecting each come in a blocking form and a Task-returning form.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using JALDATIX.ProbeFramework.Definitions.Enums;

namespace JALDATIX.ProbeFramework.Interfaces
{
    public interface IMPAWrapper
    {
        #region Properties

        MPA WrappedMpa { get; }

        Broadcast Broadcast { get; }

        bool IsConnected { get; }

        string COMPort { get; }

        #endregion Properties

        #region Methods

        void Connect();

        Task ConnectAsync();

        void Disconnect();

        void DetectProbes(params ProbeDetect[] specificProbes);

        Task DetectProbesAsync(params ProbeDetect[] specificProbes);

        Boolean StartPolling(UInt32 sebumeterTicks);

        Boolean StopPolling();

        IEnumerable<IProbeWrapper> GetProbes();

        #endregion Methods
    }
}
