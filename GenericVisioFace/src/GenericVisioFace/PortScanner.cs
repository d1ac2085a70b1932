/*
 * Collects COM port names for attached serial devices into a list the caller supplies. It can do
 * this in two ways: through the FTDI D2XX driver, which reports the virtual COM port of each FTDI
 * chip, or through a WMI query over Win32_SerialPort. Neither method clears or sorts the list;
 * both only append to it. The caller therefore chooses the order of the calls and any fallback
 * between them.
 */
using FTD2XX_NET;
using System;
using System.Collections.Generic;
using System.Management;

namespace GenericVisioFace
{
    public class PortScanner
    {
        public static void getPortsViaFTDI_SDK(List<string> CKports, string SerialNumberID)
        {
            uint ftdiDeviceCount = 0;

            FTDI myFtdiDevice = new FTDI();
            myFtdiDevice = new FTDI();

            // Determine the number of FTDI devices connected to the machine
            myFtdiDevice.GetNumberOfDevices(ref ftdiDeviceCount);

            // Return if there are no devices
            if (ftdiDeviceCount == 0) return;

            // Allocate storage for device info list
            FTDI.FT_DEVICE_INFO_NODE[] ftdiDeviceList = new FTDI.FT_DEVICE_INFO_NODE[ftdiDeviceCount];

            // Populate our device list
            if (myFtdiDevice.GetDeviceList(ftdiDeviceList) == FTDI.FT_STATUS.FT_OK)
            {
                // Each device is opened by its serial number to ask for its COM port, then closed
                // before the next one, so the one FTDI handle is reused on every pass.
                for (uint i = 0; i < ftdiDeviceCount; i++)
                {
                    if (myFtdiDevice.OpenBySerialNumber(ftdiDeviceList[i].SerialNumber) == FTDI.FT_STATUS.FT_OK)
                    {
                        string short_name;

                        myFtdiDevice.GetCOMPort(out short_name);
                        // An empty name means the driver gave this device no virtual COM port, so
                        // it is closed here and skipped.
                        if (short_name == string.Empty)
                        {
                            // no com port
                            myFtdiDevice.Close();
                            continue;
                        }
                        else
                        {

                            // Matching is by prefix, so a SerialNumberID of "VS" accepts any
                            // serial number that begins with those two letters.
                            if (ftdiDeviceList[i].SerialNumber.StartsWith(SerialNumberID))
                                CKports.Add(short_name);
                        }
                    }
                    myFtdiDevice.Close();
                }
            }
        }

        public static void getPortsViaWMI(List<string> CKports, string SerialNumberID)
        {
            string query;
            // With no id, every serial port is listed. Otherwise, backslashes and single quotes
            // are escaped so the id can sit inside the quoted WQL LIKE literal.
            if (String.IsNullOrEmpty(SerialNumberID))
            {
                // query all serial devices
                query = String.Format("select Description, DeviceID, PNPDeviceID from Win32_SerialPort");
            }
            else
            {
                // query specific devices by serial number
                string escapedId = SerialNumberID.Replace("\\", "\\\\").Replace("'", "\\'");
                // The leading % lets this match any PNPDeviceID that ends in "SER=", then the id,
                // then "A".
                query = String.Format("select Description, DeviceID from Win32_SerialPort where PNPDeviceID like '%SER={0}A' ", escapedId);
            }

            using (var searcher = new ManagementObjectSearcher(query))
            using (var collection = searcher.Get())
                foreach (var device in collection)
                {
                    if (device["Description"] != null)
                    {
                        string description = device["Description"].ToString();
                        // A description such as "USB Serial Port (COM3)" yields "COM3", which is
                        // the text after the first '(' up to the next ')'. A description with no
                        // parenthesis falls back to DeviceID, and devices with no Description are
                        // skipped.
                        if (description.Contains("("))
                        {
                            string value_via_Description = description.Split('(')[1].Split(')')[0];
                            CKports.Add(value_via_Description);
                        }
                        else if (device["DeviceID"] != null)
                            CKports.Add(device["DeviceID"].ToString());
                    }
                }
        }
    }
}
