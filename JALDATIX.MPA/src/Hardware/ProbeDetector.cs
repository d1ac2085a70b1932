/*
 * Scans a CKPort for attached probes, one bus address at a time, and turns each answer into a
 * Probe through Factory. Each round sends a query and checks the reply with Util.CollisionCheck.
 * On a good reply it reads the id and version at the current address, then the serial number, and
 * moves on to the next address.
 */
using System.Collections.Generic;
using App.Resources;
using JALDATIX;

namespace Hardware
{
    internal class ProbeDetector
    {
        private Broadcast broadcast;
        private Factory factory;

        public ProbeDetector()
        {
            factory = new Factory();
        }

        /// <summary>
        /// Building Factory with a Broadcast also resets its shared dispatch mode to Default.
        /// </summary>
        public ProbeDetector(Broadcast broadcast)
        {
            this.broadcast = broadcast;
            factory = new Factory(broadcast);
        }

        /// <summary>
        /// Messages are dropped when no Broadcast was given, so the parameterless constructor gives
        /// a silent detector.
        /// </summary>
        private void Log(string message)
        {
            if (broadcast != null)
            {
                broadcast.Send(message);
            }
        }

        internal List<Probe> FindProbes(CKPort port)
        {
            List<Probe> probes = new List<Probe>();
            byte[] response;
            int retries = 5;
            // Addresses run from 161 through 175, so one scan finds at most 15 probes. retries
            // counts consecutive bad replies, and five in a row end the scan.
            byte address = 161;
            while (retries > 0 && address <= 175)
            {
                Log(StringTable.Text052());
                Log(StringTable.Text053());
                response = port.DoCommand(5, new byte[] { 160 });
                Log(StringTable.Text054());
                Log(StringTable.Text055() + Util.BufferToString(response));
                // A timeout ends the whole scan, and the probes found so far are still returned.
                if (port.isLastCommandTimedOut)
                {
                    Log(StringTable.Text056());
                    break;
                }

                bool valid = Util.CollisionCheck(response[1], response[2], response[3], response[4]);
                Log(string.Format(StringTable.Text057(), valid));
                if (!valid)
                {
                    Log(StringTable.Text058());
                    retries--;
                }
                else
                {
                    // A good reply restores the budget, so only five failures in a row stop the
                    // scan, not five in total.
                    retries = 5;
                    Log(string.Format(StringTable.Text059(), address));
                    response = port.DoCommand(3, new byte[] { address });
                    Log(Util.BufferToString(response));
                    byte mid = response[1];
                    string version = Util.VersionByteToString(response[2]);
                    Log(string.Format(StringTable.Text060(), address.ToString(StringTable.Text061()), mid, version));
                    response = port.DoCommand(5, new byte[] { 185 });
                    Log(Util.BufferToString(response));
                    string serialNumber = Util.FullSerialNumber(response);
                    Log(string.Format(StringTable.Text062(), serialNumber));
                    Probe probe = factory.CreateProbe(port, mid, serialNumber, version, address);
                    if (probe != null)
                    {
                        probes.Add(probe);
                    }
                    // The address advances even when Factory returns null for an unknown id, so an
                    // unrecognised probe still uses up one address.
                    address++;
                    Log(StringTable.Text052());
                }
            }
            return probes;
        }
    }
}
