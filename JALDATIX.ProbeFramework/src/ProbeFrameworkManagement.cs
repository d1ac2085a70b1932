using System;
using System.Collections.Generic;
using CutometerAnalysis;
using JALDATIX.ProbeFramework.Interfaces;

namespace JALDATIX.ProbeFramework
{
    /// <summary>
    /// Finds the multi-probe adapters, wraps and keeps them, reports an adapter that is lost and
    /// disconnects them all.
    /// </summary>
    public class ProbeFrameworkManagement
    {
        private readonly MpaManagementNotification mpaManagement = new MpaManagementNotification();
        private readonly List<IMPAWrapper> mpaWrappers = new List<IMPAWrapper>();

        /// <summary>
        /// An adapter was removed or stopped answering; its wrapper is no longer kept.
        /// </summary>
        public event EventHandler<DeviceNotificationEventArgs> MpaConnectionLost;

        public ProbeFrameworkManagement()
        {
            mpaManagement.GetBroadcast.DeviceRemoved += (sender, e) =>
            {
                mpaWrappers.RemoveAll(wrapper => wrapper.WrappedMpa == e.MPA);
                MpaConnectionLost?.Invoke(this, e);
            };
        }

        /// <summary>
        /// Opens the adapters that are attached, detects their probes and keeps their wrappers in
        /// place of the earlier ones.
        /// </summary>
        public IReadOnlyList<IMPAWrapper> FindMPAs()
        {
            DisconnectMPAs();
            mpaWrappers.AddRange(MpaWrapperFactory.WrapAll(mpaManagement.GetMPAList()));
            return mpaWrappers;
        }

        public void DisconnectMPAs()
        {
            foreach (IMPAWrapper wrapper in mpaWrappers)
                wrapper.Disconnect();
            mpaWrappers.Clear();
        }
    }
}
