/*
 * Drives two indicators, left and right, through the modem control lines of a device whose serial
 * number starts with "VS". The constructor tries two routes in turn. First it opens the first
 * matching COM port through SerialPort; then, separately, it looks for a matching FTDI device
 * through D2XX, so either route or both may be in use. On both routes, left maps to DTR and right
 * to RTS. Toggle methods try sPort first and fall back to ftdiDevice, while the Set methods act on
 * the FTDI route only. Close switches the indicators off before releasing each handle.
 */
using FTD2XX_NET;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Management;

namespace GenericVisioFace
{
    public class VFlit
    {
        private const byte DTR_MASK = 16;
        private const byte CTS_MASK = 4;

        private SerialPort sPort;
        private FTDI ftdiDevice;

        private bool _exists_ftdi_vf;

        public bool exists_ftdi_vf { get => _exists_ftdi_vf; set => _exists_ftdi_vf = value; }

        public VFlit()
        {
            // Ports come back sorted as strings, so with COM10 and COM3 both present, COM10 is
            // taken.
            string port = getVisiofaceCKports().FirstOrDefault();
            if (!string.IsNullOrEmpty(port))
            {
                sPort = new SerialPort();
                sPort.PortName = port;
                // Right after opening, both lines are raised, so both indicators start on.
                sPort.Open();
                LitRight(true);
                LitLeft(true);
            }

            //try to find an FTDI VF device...
            if (ftdiDevice == null)
            {
                uint numDevs = 0;
                ftdiDevice = new FTDI();
                ftdiDevice.GetNumberOfDevices(ref numDevs);
                if (numDevs == 0) return;
                FTDI.FT_DEVICE_INFO_NODE[] ftdiDeviceList = new FTDI.FT_DEVICE_INFO_NODE[numDevs];
                ftdiDevice.GetDeviceList(ftdiDeviceList);
                for (int i = 0; i < numDevs; i++)
                {
                    // The first device whose serial starts with "VS" and opens successfully is
                    // kept. A match that fails to open is skipped and the search goes on.
                    if (ftdiDeviceList[i].SerialNumber.StartsWith("VS"))
                    {
                        if (ftdiDevice.OpenByDescription(ftdiDeviceList[i].Description) != FTDI.FT_STATUS.FT_OK)
                            continue;
                        SetBoth(true);
                        exists_ftdi_vf = true;
                        return;
                    }
                }

                // Reaching this line means no device matched and opened, so ftdiDevice is cleared
                // and the FTDI branches elsewhere are skipped.
                exists_ftdi_vf = false;
                ftdiDevice = null;
                return;
            }
        }

        public void LitRight(bool On)
        {
            if (sPort != null)
            {
                sPort.RtsEnable = On;
                // Each change of a control line is followed by a short break pulse, and the FTDI
                // setters below do the same.
                sPort.BreakState = true;
                sPort.BreakState = false;
            }
        }

        public void LitLeft(bool On)
        {
            if (sPort != null)
            {
                sPort.DtrEnable = On;
                sPort.BreakState = true;
                sPort.BreakState = false;
            }
        }

        public void ToggleBoth()
        {
            if (sPort != null)
            {
                // Each new state is the inverse of the input lines DSR and CTS as read back, not
                // of the DTR and RTS values last written.
                LitLeft(!sPort.DsrHolding);
                LitRight(!sPort.CtsHolding);
            }
            else if (ftdiDevice != null)
            {
                ToggleLeft();
                ToggleRight();
            }
        }

        public void ToggleLeft()
        {
            if (sPort != null)
            {
                LitLeft(!sPort.DsrHolding);
            }
            else if (ftdiDevice != null)
            {
                bool cached = GetDTRleft();
                SetDTRleft(!cached);
            }
        }

        public void ToggleRight()
        {
            if (sPort != null)
            {
                LitRight(!sPort.CtsHolding);
            }
            else if (ftdiDevice != null)
            {
                bool cached = GetRTSright();
                SetRTSright(!cached);
            }
        }

        /// <summary>
        /// Only the FTDI route is affected; a port opened through sPort stays as it is.
        /// </summary>
        public void SetBoth(bool OnOff)
        {
            if (ftdiDevice != null)
            {
                SetLeft(OnOff);
                SetRight(OnOff);
            }
        }

        public void SetLeft(bool OnOff)
        {
            if (ftdiDevice != null)
            {
                SetDTRleft(OnOff);
            }
        }

        public void SetRight(bool OnOff)
        {
            if (ftdiDevice != null)
            {
                SetRTSright(OnOff);
            }
        }

        public void Close()
        {
            if (sPort != null)
            {
                LitRight(false);
                LitLeft(false);
                sPort.Close();
                sPort = null;
            }

            if (ftdiDevice != null)
            {
                SetBoth(false);
                ftdiDevice.Close();
            }
        }

        // for ftdi devices
        private bool GetDTRleft()
        {
            byte pinstate = 0;
            ftdiDevice.GetPinStates(ref pinstate);

            // DTR_MASK picks the bit worth 16 in the pin-state byte, and a clear bit reads as
            // true. For example, pinstate 0x10 gives false, so ToggleLeft then calls
            // SetDTRleft(true).
            return ((pinstate & DTR_MASK) == 0);
        }

        // for ftdi devices
        private void SetDTRleft(bool b)
        {
            ftdiDevice.SetDTR(b);
            ftdiDevice.SetBreak(true);
            ftdiDevice.SetBreak(false);
        }

        // for ftdi devices
        private bool GetRTSright()
        {
            byte pinstate = 0;
            ftdiDevice.GetPinStates(ref pinstate);

            // Same test with CTS_MASK, the bit worth 4: a pinstate of 0x04 gives false and 0x00
            // gives true.
            return ((pinstate & CTS_MASK) == 0);
        }

        // for ftdi devices
        private void SetRTSright(bool b)
        {
            ftdiDevice.SetRTS(b);
            ftdiDevice.SetBreak(true);
            ftdiDevice.SetBreak(false);
        }
        public static List<string> getVisiofaceCKports()
        {
            List<string> CKports = new List<string>();
            try
            {
                // WMI is queried only when the FTDI driver found no port. A ManagementException
                // leaves the list as collected so far, which may be empty.
                PortScanner.getPortsViaFTDI_SDK(CKports, "VS");

                if (CKports.Count == 0)
                    PortScanner.getPortsViaWMI(CKports, "VS");
            }
            catch (ManagementException)
            {
                // no permissions to enumerate PnP or hardware via WMI
            }



            CKports.Sort();
            return CKports;
        }
    }
}
