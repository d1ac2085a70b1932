using JALDATIX.ProbeFramework.Definitions.Enums;
using JALDATIX.ProbeFramework.Extensions;
using JALDATIX.ProbeFramework.Interfaces;
using JALDATIX.ProbeFramework.Serializables.ProbeConfigurations;
using CutometerAnalysis;
using JALDATIX;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace JALDATIX.ProbeFramework.Serializables.MultiProbeAdapter
{
    /// <summary>
    /// The wrapped MPA and the probe list are not serialized, so both are null on a deserialized
    /// instance.
    /// </summary>
    [Serializable]
    public abstract class MPAWrapperBase : IMPAWrapper
    {
        /// <summary>
        /// The MPA instance being wrapped by this instance.
        /// </summary>
        [NonSerialized] private MPA _WrappedMpa = null;

        /// <summary>
        /// The MPA instance being wrapped by this instance
        /// </summary>
        public MPA WrappedMpa
        {
            get => _WrappedMpa;
            private set => _WrappedMpa = value;
        }

        /// <summary>
        /// Provides access to the Broadcast object this instance was opened with
        /// </summary>
        public Broadcast Broadcast => WrappedMpa.Broadcast;

        /// <summary>
        /// Tells if the MPA is opened and connected
        /// </summary>
        public bool IsConnected => WrappedMpa.IsConnected;

        /// <summary>
        /// The port this MPA is connected to
        /// </summary>
        public string COMPort => WrappedMpa.COMPort;

        /// <summary>
        /// The probes wrappers resumed here for easier access.
        /// </summary>
        [NonSerialized] private List<IProbeWrapper> _ProbeWrappers = null;

        /// <summary>
        /// Mandatory constructor
        /// </summary>
        /// <param name="mpa"></param>
        public MPAWrapperBase(MPA mpa)
        {
            _ProbeWrappers = new List<IProbeWrapper>();

            WrappedMpa = mpa;
        }

        /// <summary>
        /// Opens the wrapped MPA on a background task.
        /// </summary>
        /// <returns>The task running the connection</returns>
        public Task ConnectAsync()
        {
            // Exceptions from Open are rethrown inside the task and surface when the task is
            // awaited.
            return Task.Run(Connect);
        }
        public void Connect()
        {
            try
            {
                WrappedMpa.Open(false);
            }
            catch
            {
                throw;
            }
        }
        public void Disconnect()
        {
            try
            {
                WrappedMpa.Close();
            }
            catch
            {
                throw;
            }
        }
        public Task DetectProbesAsync(params ProbeDetect[] specificProbes)
        {
            return Task.Run(() => DetectProbes(specificProbes));
        }

        public void DetectProbes(params ProbeDetect[] specificProbes)
        {
            WrappedMpa.DetectProbes();

            // This query is lazy: Any enumerates it once, and the wrapping enumerates it again.
            var selectedProbes = WrappedMpa.ProbeList.Where(x => x.IsDetectableProbe(specificProbes));

            // When no probe matches, the adapter is closed and the wrapper list below ends up
            // empty.
            if (!selectedProbes.Any())
            {
                Disconnect();
            }

            UpdateProbeWrappers(selectedProbes);
        }

        public bool StartPolling(uint sebumeterTicks)
        {
            // Keeps the ticks between 10 and 120, so 5 becomes 10 and 500 becomes 120.
            sebumeterTicks = Standard.Extensions.ComparableExtensions.Clamp(sebumeterTicks, 10u, 120u);

            WrappedMpa.StartMPACTPolling((int)sebumeterTicks, false);

            // Reports the adapter's own started state rather than assuming the start succeeded.
            return WrappedMpa.IsStarted;
        }

        public bool StopPolling()
        {
            WrappedMpa.StopPolling();

            return true;
        }

        private void UpdateProbeWrappers(IEnumerable<Probe> detectedProbes)
        {
            // The list is cleared first so that it holds only the probes from the latest
            // detection.
            _ProbeWrappers.Clear();

            foreach (IProbeWrapper wrapper in ProbeWrapperFactory.WrapProbes(detectedProbes, WrappedMpa))
            {
                _ProbeWrappers.Add(wrapper);
            }
        }
        public IEnumerable<IProbeWrapper> GetProbes()
        {
            // Falls back to an empty sequence when the unserialized list is null.
            return _ProbeWrappers ?? Enumerable.Empty<IProbeWrapper>();
        }
    }
}
