/*
 * Loads DeviceSettings once through SettingsHelper, when Instance is first read, and exposes three
 * device names from it. A name is null if the loaded settings are null.
 */
using CALLAREL.Standard.Helpers;
using CALLAREL.DataModel.Serializables.Settings;

namespace CALLAREL.Wpf.Providers;

public class DeviceNameProvider
{
    /// <summary>
    /// This field is static but is only assigned by the private constructor, which Instance runs
    /// once.
    /// </summary>
    private static DeviceSettings              _deviceSettings;
    private static DeviceNameProvider? _instance;

    public static DeviceNameProvider Instance => _instance ??= new DeviceNameProvider();


    public string VisioscopeName => _deviceSettings?.VisioscopeName;

    public string VisioporName => _deviceSettings?.VisioporName;

    public string VisiofaceName => _deviceSettings?.VisiofaceName;

    private DeviceNameProvider()
    {
        _deviceSettings = SettingsHelper.LoadApplicationSetting<DeviceSettings>();
    }
}
