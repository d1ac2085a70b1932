/*
 * Turns an AnalysisType value into its localized display label, optionally forcing upper or lower
 * case through the binding's converter parameter. Each enum member maps to a UIText string, except
 * Visioface, which formats the device name read from the application's DeviceSettings into a
 * generic analysis label. That label therefore follows the current setting each time the binding
 * updates.
 */
using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.Localization;
using CALLAREL.Standard.Helpers;
using System;
using System.Windows.Data;

namespace CALLAREL.Wpf.Converters {
    public sealed class AnalysisTypeToStringConverter : IValueConverter {
        public object Convert( object value, Type targetType, object parameter, System.Globalization.CultureInfo culture ) {
            if ( value is AnalysisType analysisType ) {
                // Enum values without a case here yield an empty string rather than null, so the
                // casing options below can always be applied.
                string inputText = analysisType switch {
                    AnalysisType.FacialSkinTour => UIText.Label_FacialSkinTour,
                    AnalysisType.FaceBodyMeasurements => UIText.Label_FaceBodyMeasurements,
                    AnalysisType.SunProtection => UIText.Label_SunProtectionCounselling,
                    AnalysisType.Porphyrine => UIText.Label_PorphyrinAnalysis,
                    AnalysisType.Visioface => string.Format(UIText.FormatLabel_Analysis, SettingsHelper.LoadApplicationSetting<DataModel.Serializables.Settings.DeviceSettings>().VisiofaceName),
                    AnalysisType.Hair => UIText.Label_HairAnalysis,
                    _ => String.Empty
                };
                string parameterText = parameter as string;
                if ( parameterText != null ) {
                    // The parameter only has to contain the marker text, in any letter case. The
                    // upper-case check wins when both markers appear.
                    if ( parameterText.Contains( CALLAREL.Wpf.Controls.TextControl.UpperCaseString, StringComparison.OrdinalIgnoreCase ) ) {
                        return inputText.ToUpper();
                    }
                    else if ( parameterText.Contains( CALLAREL.Wpf.Controls.TextControl.LowerCaseString, StringComparison.OrdinalIgnoreCase ) ) {
                        return inputText.ToLower();
                    }
                }
                return inputText;
            }
            return null;
        }
        public object ConvertBack( object value, Type targetType, object parameter, System.Globalization.CultureInfo culture ) {
            throw new NotImplementedException();
        }
    }
}
