/*
 * Turns a CALLARELDeviceType into a display name: the three known devices take their names from
 * the loaded DeviceSettings, any other member falls back to its display attribute text, and a
 * string parameter may switch the case.
 */
#region Using

using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using JALDATIX.Standard.Helpers;
using MahApps.Metro.IconPacks;
using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.DataModel.Serializables.Settings;
using CALLAREL.Standard.Helpers;

#endregion

namespace CALLAREL.Wpf.Converters
{
    /// <summary>
    /// <c>DeviceTypeToStringConverter</c> 是 <c>CALLARELDeviceType</c> 到对应设备名的转换器
    /// </summary>
    public sealed class DeviceTypeToStringConverter : IValueConverter
    {
        #region Public - Methods

        /// <inheritdoc />
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is CALLARELDeviceType type)
            {
                // Settings are requested on every conversion rather than held in a field, so the
                // converter keeps no state between calls.
                var deviceSettings = SettingsHelper.LoadApplicationSetting<DeviceSettings>();
                var deviceName = type switch
                {
                    CALLARELDeviceType.Visioscope => deviceSettings.VisioscopeName,
                    CALLARELDeviceType.Visiopor => deviceSettings.VisioporName,
                    CALLARELDeviceType.Visioface => deviceSettings.VisiofaceName,
                    _ => type.GetDisplayAttributeStringFromEnum()

                };

                var parameterText = parameter as string;
                if (parameterText != null)
                {
                    // The letter may appear anywhere in the parameter, ignoring case, and U is
                    // tested first: "ul" and "Upper" give upper case, while "Lower" gives lower
                    // case.
                    if (parameterText.Contains("U", StringComparison.OrdinalIgnoreCase)) return deviceName.ToUpper();
                    if (parameterText.Contains("L", StringComparison.OrdinalIgnoreCase)) return deviceName.ToLower();
                }

                // A non-string parameter, or one with neither letter, leaves the name unchanged.
                return deviceName;
            }
            // Any other value, null included, gives null.
            return null;
        }

        /// <inheritdoc />
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
        #endregion
    }
}
