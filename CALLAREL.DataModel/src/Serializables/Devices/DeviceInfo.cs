/*
 * Serializable record of a device: its type plus an optional serial number, firmware version and
 * name. Every property can be set only inside this assembly, and the constructor leaves omitted
 * values null, e.g. new DeviceInfo(type) gives three null strings.
 */
using CALLAREL.DataModel.Definitions.Enums;
using System;

namespace CALLAREL.DataModel.Serializables.Devices
{
	[System.Serializable]
    public class DeviceInfo
    {
        public CALLARELDeviceType DeviceType { get; internal set; }

        public string SerialNumber { get; internal set; }

        public string FirmwareVersion { get; internal set; }

        /// <summary>
        /// The name the device reports itself under (the MDS 3000 and its probes).
        /// </summary>
        public string Name { get; internal set; }

        public DeviceInfo(CALLARELDeviceType deviceType, string serialNumber = null, string firmwareVersion = null, string name = null)
        {
            this.DeviceType = deviceType;
            this.SerialNumber = serialNumber;
            this.FirmwareVersion = firmwareVersion;
            this.Name = name;
        }
    }
}
