/*
 * Finds MPA devices among attached FTDI USB adapters and turns each one into an initialised MPA
 * through the factory. GetMeasurements counts the devices and reads the device info list. It
 * matches each node's ID against a fixed device id and opens a matching device by serial number
 * only long enough to ask for its COM port, which it then hands to the factory. A status other
 * than FT_OK at the count step, or a count of zero, gives an empty list. The count, status and
 * info array live in fields and are overwritten on every call.
 */
using JALDATIX;
using FTD2XX_NET;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace Hardware
{
    internal class FtdiDiscoverer : IMeasurementSource
    {
        readonly JALDATIX.Factory _factory;

        /// <summary>
        /// Shared by every instance; when set, device counts and failures are written to the
        /// console.
        /// </summary>
        internal static bool VerboseLogging;

        uint _deviceCount;
        FTDI.FT_STATUS _status;
        FTDI _ftdi;
        FTDI.FT_DEVICE_INFO_NODE[] _info;

        public FtdiDiscoverer(JALDATIX.Factory factory)
        {
            _factory = factory;
            _ftdi = new FTDI();
        }

        public System.Collections.Generic.IEnumerable<JALDATIX.MPA> GetMeasurements(bool open = true, bool detect = true)
        {
            List<JALDATIX.MPA> mpas = new List<JALDATIX.MPA>();

            _status = _ftdi.GetNumberOfDevices(ref _deviceCount);

            if (_status == FTDI.FT_STATUS.FT_OK)
            {
                if (VerboseLogging)
                    Console.WriteLine("Number of FTDI devices: " + _deviceCount);
            }
            else
            {
                if (VerboseLogging)
                    Console.WriteLine("FT_GetNumberOfDevices failed. Status: " + _status.ToString() + App.Resources.StringTable.Text010());

                return mpas;
            }

            if (_deviceCount == 0)
            {

                if (VerboseLogging)
                    Console.WriteLine("FT_GetNumberOfDevices failed. Status: " + _status.ToString() + App.Resources.StringTable.Text010());

                return mpas;
            }

            // The array is sized to the reported count, so the list query fills one node per
            // counted device.
            _info = new FTDI.FT_DEVICE_INFO_NODE[_deviceCount];
            _status = _ftdi.GetDeviceList(_info);

            // Right after counting, the last node's type can still be unknown, so the list is read
            // again once a second for at most five more tries. A call can therefore block for
            // about five seconds, and the status of the last read decides whether any node is
            // used.
            for (int i = 5; (_deviceCount > 0) && (_info[_deviceCount - 1].Type == FTDI.FT_DEVICE.FT_DEVICE_UNKNOWN) && (i > 0); i--)
            {
                System.Threading.Thread.Sleep(1000);
                _status = _ftdi.GetDeviceList(_info);
            }

            if (_status == FTDI.FT_STATUS.FT_OK)
            {
                for (uint i = 0; i < _deviceCount; i++)
                {
                    const int MPA_DEVICE_ID = 0x434B5532;

                    UInt32 deviceId = _info[i].ID;
                    if (MPA_DEVICE_ID == deviceId)
                    {
                        string serialNumber = _info[i].SerialNumber.ToString();
                        // A device that fails to open is skipped and the next node is tried.
                        _status = _ftdi.OpenBySerialNumber(serialNumber);
                        if (_status == FTDI.FT_STATUS.FT_OK)
                        {
                            string port;
                            _ftdi.GetCOMPort(out port);
                            // The FTDI handle only serves to look up the COM port and is closed
                            // before the factory gets that port.
                            _ftdi.Close();

                            if (!(string.IsNullOrEmpty(port)))
                            {
                                JALDATIX.MPA mpa = _factory.CreateAndInitMPA(port, open, detect);

                                if (mpa != null)
                                {
                                    // With both open and detect set, an MPA is kept only if
                                    // detection found at least one probe; otherwise every non-null
                                    // MPA is returned.
                                    if (open && detect)
                                    {
                                        if (mpa.ProbeList.Any())
                                            mpas.Add(mpa);
                                    }
                                    else
                                    {
                                        mpas.Add(mpa);
                                    }
                                }

                            }
                        }
                    }
                }
            }
            return mpas;
        }

        string GetLinuxComPort(int deviceId)
        {
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                return string.Format("COM{0}", deviceId);
            }
            else if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux))
            {
                return string.Format("/dev/ttyUSB{0}", deviceId);
            }
            else
            {
                throw new PlatformNotSupportedException("Platform not supported");
            }
        }
    }
}
