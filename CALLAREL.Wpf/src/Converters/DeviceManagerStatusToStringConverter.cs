/*
 * Turns a DeviceManagerStatus into display text through EnumHelper, optionally upper- or
 * lower-cased according to the converter parameter. Any other input gives null.
 */
using System;
using System.Windows.Data;
using CALLAREL.Standard.Definitions.Enums;
using CALLAREL.Standard.Helpers;

namespace CALLAREL.Wpf.Converters {
    public sealed class DeviceManagerStatusToStringConverter : IValueConverter {
        public object Convert( object value, Type targetType, object parameter, System.Globalization.CultureInfo culture ) {
            if ( value is DeviceManagerStatus deviceManagerStatus ) {
                string inputText = EnumHelper.DeviceManagerStatusToString( deviceManagerStatus );
                string parameterText = parameter as string;
                if ( parameterText != null ) {
                    // The parameter is lower-cased and searched for the marker, so extra text
                    // around it is allowed. The upper-case marker is checked first, and ToUpper
                    // and ToLower follow the current culture.
                    if ( parameterText.ToLower().Contains( CALLAREL.Wpf.Controls.TextControl.UpperCaseString ) ) {
                        return inputText.ToUpper();
                    }
                    else if ( parameterText.ToLower().Contains( CALLAREL.Wpf.Controls.TextControl.LowerCaseString ) ) {
                        return inputText.ToLower();
                    }
                }
                return inputText;
            }
            return null;
        }
        /// <summary>
        /// Conversion is one-way; a binding that writes back would hit this exception.
        /// </summary>
        public object ConvertBack( object value, Type targetType, object parameter, System.Globalization.CultureInfo culture ) {
            throw new NotImplementedException();
        }
    }
}
