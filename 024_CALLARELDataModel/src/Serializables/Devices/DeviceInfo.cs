using CALLAREL.DataModel.Definitions.Enums;
using System;

namespace CALLAREL.DataModel.Serializables.Devices
{
	/// <summary>
	/// Serializable device identity: the type, serial number and firmware version reported for a
	/// device.
	/// </summary>
	[System.Serializable]
    public class DeviceInfo
    {
        public CALLARELDeviceType DeviceType { get; internal set; }

        public string SerialNumber { get; internal set; }

        public string FirmwareVersion { get; internal set; }

        public DeviceInfo(CALLARELDeviceType deviceType, string serialNumber, string firmwareVersion)
        {
            this.DeviceType = deviceType;
            this.SerialNumber = serialNumber;
            this.FirmwareVersion = firmwareVersion;
        }
    }
}
