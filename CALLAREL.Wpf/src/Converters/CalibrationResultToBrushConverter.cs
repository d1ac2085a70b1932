/*
 * Maps a CalibrationResult to a brush for status display. The four brushes are settable
 * properties, so XAML can override the gray, red, yellow and green defaults per converter
 * instance.
 */
using System;
using System.Windows.Data;
using System.Windows.Media;
using CALLAREL.DataModel.Definitions.Enums;

namespace CALLAREL.Wpf.Converters {
    public sealed class CalibrationResultToBrushConverter : IValueConverter {
        public Brush NoneBrush { get; set; } = Brushes.Gray;
        public Brush FailedBrush { get; set; } = Brushes.Red;
        public Brush WarningBrush { get; set; } = Brushes.Yellow;
        public Brush SuccessBrush { get; set; } = Brushes.Green;

        public object Convert( object value, Type targetType, object parameter, System.Globalization.CultureInfo culture ) {
            if ( value is CalibrationResult calibrationResult ) {
                // Enum values outside the four known ones give null, as does non-CalibrationResult
                // input, so nothing is painted with that brush.
                return calibrationResult switch {
                    CalibrationResult.None => NoneBrush,
                    CalibrationResult.Failed => FailedBrush,
                    CalibrationResult.Warning => WarningBrush,
                    CalibrationResult.Success => SuccessBrush,
                    _ => null
                };
            }
            return null;
        }
        public object ConvertBack( object value, Type targetType, object parameter, System.Globalization.CultureInfo culture ) {
            throw new NotImplementedException();
        }
    }
}
