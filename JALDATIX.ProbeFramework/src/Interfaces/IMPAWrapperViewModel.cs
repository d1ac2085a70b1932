/*
 * View-model contract over an IMPAWrapper. It offers the same connection, detection and polling
 * operations, plus one IProbeWrapperViewModel per probe in ProbeWrapperViewModels. Unlike
 * IMPAWrapper.DetectProbes, its DetectProbes takes no probe filter.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace JALDATIX.ProbeFramework.Interfaces
{
    public interface IMPAWrapperViewModel
    {
        #region Properties

        IMPAWrapper MpaWrapper { get; }

        MPA WrappedMpa { get; }

        Broadcast Broadcast { get; }

        List<IProbeWrapperViewModel> ProbeWrapperViewModels { get; }

        bool IsConnected { get; }

        string COMPort { get; }

        #endregion Properties

        #region Methods

        void Connect();

        Task ConnectAsync();

        void Disconnect();

        void DetectProbes();

        Task DetectProbesAsync();

        bool StartPolling(uint sebumeterTicks);

        bool StopPolling();

        #endregion Methods
    }
}
