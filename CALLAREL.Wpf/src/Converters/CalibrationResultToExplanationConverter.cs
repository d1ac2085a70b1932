/*
 * Maps a CalibrationResult to a localized explanation text, with optional upper or lower casing
 * chosen by the converter parameter. None and unlisted values have no text and give null.
 */
using System;
using System.Windows.Data;
using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.Localization;
using CALLAREL.Standard.Helpers;

namespace CALLAREL.Wpf.Converters {
    public sealed class CalibrationResultToExplanationConverter : IValueConverter {
        public object Convert( object value, Type targetType, object parameter, System.Globalization.CultureInfo culture ) {
            if ( value is CalibrationResult calibrationResult ) {
                string inputText = calibrationResult switch {
                    CalibrationResult.Failed => CalibrationText.Text_CalibrationFailed,
                    CalibrationResult.Warning => CalibrationText.Text_CalibrationWarning,
                    CalibrationResult.Success => CalibrationText.Text_CalibrationSuccess,
                    _ => null
                };
                string parameterText = parameter as string;
                if ( parameterText != null ) {
                    // This requires the whole lower-cased parameter to equal the marker constant,
                    // rather than merely contain it. The null-conditional calls keep a null text
                    // null instead of throwing.
                    if ( parameterText.ToLower().Equals( CALLAREL.Wpf.Controls.TextControl.UpperCaseString ) ) {
                        return inputText?.ToUpper();
                    }
                    else if ( parameterText.ToLower().Equals( CALLAREL.Wpf.Controls.TextControl.LowerCaseString ) ) {
                        return inputText?.ToLower();
                    }
                }
                return inputText;
            }
            return null;
        }
        /// <summary>
        /// Conversion is one-way here, so bindings using this converter must not write back to the
        /// source.
        /// </summary>
        public object ConvertBack( object value, Type targetType, object parameter, System.Globalization.CultureInfo culture ) {
            throw new NotImplementedException();
        }
    }
}
