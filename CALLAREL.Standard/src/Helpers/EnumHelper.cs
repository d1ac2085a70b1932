/*
 * Turns a device manager status into a localized label for display. It fills the UI text format
 * strings with either fixed UI labels or with device names read from the application's device
 * settings.
 */
using CALLAREL.DataModel.Serializables.Settings;
using CALLAREL.Standard.Definitions.Enums;
using CALLAREL.Localization;

namespace CALLAREL.Standard.Helpers;

public static class EnumHelper {
    public static string DeviceManagerStatusToString(DeviceManagerStatus status) {

        // Settings are read through SettingsHelper on each call, and this class keeps no copy of
        // them.
        DeviceSettings deviceSettings = SettingsHelper.LoadApplicationSetting<DeviceSettings>();

        string visioscopeName = deviceSettings.VisioscopeName;
        string visioporName = deviceSettings.VisioporName;
        string visiofaceName = deviceSettings.VisiofaceName;

        // Each status picks one format (searching for, connecting or configuring) and one subject
        // to put in it. For example, SearchingMDS3kCameras joins two names, so with names A and B
        // the searching-for format receives "A + B". Idle and any status not listed here both
        // return an empty string.
        return status switch {
            DeviceManagerStatus.Idle => string.Empty,
            DeviceManagerStatus.SearchingDevices => string.Format(UIText.FormatLabel_SearchingFor, UIText.Label_Devices),
            DeviceManagerStatus.DetectingProbes => UIText.Label_DetectingProbes,
            DeviceManagerStatus.SearchingHandCamera => string.Format(UIText.FormatLabel_SearchingFor, visioscopeName),
            DeviceManagerStatus.SearchingMDS3kCameras => string.Format(UIText.FormatLabel_SearchingFor, visioscopeName + " + " + visioporName),
            DeviceManagerStatus.ConnectingHandCamera => string.Format(UIText.FormatLabel_Connecting, visioscopeName),
            DeviceManagerStatus.ConfiguringHandCamera => string.Format(UIText.FormatLabel_Configuring, visioscopeName),
            DeviceManagerStatus.SearchingPorphyrinCamera => string.Format(UIText.FormatLabel_SearchingFor, visioporName),
            DeviceManagerStatus.ConnectingPorphyrinCamera => string.Format(UIText.FormatLabel_Connecting, visioporName),
            DeviceManagerStatus.ConfiguringPorphyrinCamera => string.Format(UIText.FormatLabel_Configuring, visioporName),
            DeviceManagerStatus.SearchingVisioface => string.Format(UIText.FormatLabel_SearchingFor, visiofaceName),
            DeviceManagerStatus.ConnectingVisioface => string.Format(UIText.FormatLabel_Connecting, visiofaceName),
            DeviceManagerStatus.ConfiguringVisioface => string.Format(UIText.FormatLabel_Configuring, visiofaceName),
            DeviceManagerStatus.SearchingWebcam => string.Format(UIText.FormatLabel_SearchingFor, UIText.Label_Webcam),
            _ => string.Empty
        };
    }
}
