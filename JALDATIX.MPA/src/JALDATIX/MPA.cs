/*
 * Represents one measuring unit reached through a serial port. Open creates and opens a CKPort,
 * and DetectProbes fills ProbeList through ProbeDetector. The StartPolling methods hand ckPort and
 * ProbeList to a ProbeScanner run by a PollingLoop, and Close stops polling before releasing the
 * port. Detection and polling use ckPort, which is null before Open and after Close, so Open must
 * come first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Hardware;

namespace JALDATIX
{
    public class MPA : IEquatable<MPA>
    {
        private string comPort;
        internal bool isReady;
        private string serialNumber;
        private Broadcast m_broadcast;
        private PollingLoop pollingClass;
        private ProbeScanner probeScanner;
        private List<Probe> deviceProbeList;
        /// <summary>
        /// Delay handed to each new PollingLoop. It is 0 until set, and a change reaches only loops
        /// started afterwards.
        /// </summary>
        private int pollingDelay_ms;
        private bool isConnected;
        /// <summary>
        /// Identity string compared by Equals; it stays null until SetIdentity is called.
        /// </summary>
        private string identity;

        public CKPort ckPort { get; private set; }

        internal string GetSerialNumber()
        {
            return serialNumber;
        }

        internal void SetSerialNumber(string value)
        {
            serialNumber = value;
        }

        public List<Probe> ProbeList
        {
            get { return deviceProbeList; }
            internal set { deviceProbeList = value; }
        }

        public Broadcast Broadcast
        {
            get { return m_broadcast; }
        }

        public int PollingInterval_ms
        {
            get { return pollingDelay_ms; }
            set { pollingDelay_ms = value; }
        }

        public bool IsStarted => pollingClass != null && pollingClass.IsRunning;

        public string COMPort => comPort;

        public bool IsConnected
        {
            get { return isConnected; }
            private set { isConnected = value; }
        }

        internal string GetIdentity()
        {
            return identity;
        }

        internal void SetIdentity(string value)
        {
            identity = value;
        }

        /// <summary>
        /// True only when ProbeList holds at least one Cutometer and at least one AirBoxProbe.
        /// </summary>
        public bool IsCutoDualAvailable => ProbeList.OfType<Cutometer>().Any() && ProbeList.OfType<AirBoxProbe>().Any();

        public bool IsCutoMiniAvailable => ProbeList.OfType<CutometerMini>().Any();


        public MPA(string port)
        {
            comPort = port;
            ProbeList = new List<Probe>();
        }

        public MPA(string port, Broadcast broadcast)
        {
            comPort = port;
            m_broadcast = broadcast;
            ProbeList = new List<Probe>();
        }

        /// <summary>
        /// Any earlier port is closed before a new one replaces it. With isFTDI true, the port is
        /// built through the two-argument CKPort constructor.
        /// </summary>
        public void Open(bool isFTDI = false)
        {
            try
            {
                ckPort?.Close();

                if (isFTDI)
                {
                    ckPort = new CKPort(comPort, isFTDI);
                }
                else
                {
                    ckPort = new CKPort(comPort);
                }
                ckPort.Open();

                IsConnected = true;
            }
            catch
            {
                throw;
            }
        }

        //Detect Probes
        public void DetectProbes()
        {
            try
            {
                // Pending bytes are cleared before the scan. The new list then replaces ProbeList
                // outright, dropping the probes of any earlier scan.
                ckPort.ClearBuffers();
                ProbeDetector d = new ProbeDetector(m_broadcast);
                ProbeList = d.FindProbes(ckPort);
            }
            catch 
            {
                throw;
            }
        }

        //Close connection
        public void Close()
        {
            // The finally block releases the port and clears IsConnected even when stopping the
            // polling loop or the scanner throws.
            try
            {
                StopPolling();
                // Only StartMPACTPolling sets probeScanner; the other start methods keep their
                // scanner local, so that scanner is reached only through the PollingLoop.
                probeScanner?.Stop();
            }
            catch
            {
                throw;
            }
            finally
            { 
                try
                {
                    ckPort?.Close();
                    ckPort = null;
                    IsConnected = false;
                }
                catch
                {
                    throw;
                }
            }
        }

        public void StartPolling(bool tryStartToStartTiming = false)
        {
            // Stopping first keeps a single PollingLoop per MPA. This overload passes null where
            // the others pass SebumTicker.
            StopPolling();

            ProbeScanner strategy = new ProbeScanner(ckPort, m_broadcast, ProbeList, null);

            pollingClass = new PollingLoop(strategy, pollingDelay_ms, tryStartToStartTiming, m_broadcast);
            pollingClass.Start();
        }

        public void StartPolling(int SebumTicker, bool tryStartToStartTiming = false)
        {
            StopPolling();

            ProbeScanner strategy = new ProbeScanner(ckPort, m_broadcast, ProbeList, SebumTicker);

            pollingClass = new PollingLoop(strategy, pollingDelay_ms, tryStartToStartTiming, m_broadcast);
            pollingClass.Start();
        }
        /// <summary>
        /// Works like the ticker overload of StartPolling, but keeps the scanner in probeScanner so
        /// that Close can stop it directly.
        /// </summary>
        public void StartMPACTPolling(int SebumTicker, bool tryStartToStartTiming = false)
        {
            
            StopPolling();
            probeScanner = new ProbeScanner(ckPort, m_broadcast, ProbeList, SebumTicker);

            pollingClass = new PollingLoop(probeScanner, pollingDelay_ms, tryStartToStartTiming, m_broadcast);
            pollingClass.Start();
        }

        public void StopPolling()
        {
            // Does nothing when no loop is running. Clearing the field makes IsStarted read false
            // afterwards.
            if (pollingClass != null)
            {
                pollingClass.Stop();
                pollingClass = null;
            }
        }

        /// <summary>
        /// Reached only through IEquatable&lt;MPA&gt;, for example by
        /// EqualityComparer&lt;MPA&gt;.Default. Identities are compared ignoring case, so two units
        /// whose identity was never set also compare equal.
        /// </summary>
        bool IEquatable<MPA>.Equals(MPA other)
        {
            if (other == null)
                return false;
            return string.Equals(GetIdentity(), other.GetIdentity(), StringComparison.InvariantCultureIgnoreCase);
        }
    }
}
