/*
 * Read-only view of one DeviceInfo record: device type, serial number and firmware version are
 * read from the wrapped model on each access, and the constructor stores the reference without a
 * null check.
 */
namespace CALLAREL.Standard.ViewModels.Serializables.Devices
{
    using JALDATIX.Standard.Classes;
    using CALLAREL.DataModel.Definitions.Enums;
    using CALLAREL.DataModel.Serializables.Devices;

    /// <summary>
    /// One connected device as listed by the device manager.
    /// </summary>
    public class DeviceInfoViewModel : Notifier
    {
        private readonly DeviceInfo deviceInfo;

        public CALLARELDeviceType DeviceType => deviceInfo.DeviceType;

        public string SerialNumber => deviceInfo.SerialNumber;

        public string FirmwareVersion => deviceInfo.FirmwareVersion;

        public DeviceInfoViewModel(DeviceInfo deviceInfo)
        {
            this.deviceInfo = deviceInfo;
        }
    }
}
