/*
 * Computes the width an image takes when scaled to a height given as the converter parameter,
 * keeping its pixel aspect ratio. Without a parameter it returns the pixel width, and for
 * non-bitmaps it returns null.
 */
using System;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace CALLAREL.Wpf.Converters {
    public sealed class BitmapSourceToAspectWidthConverter : IValueConverter {
        public object Convert( object value, Type targetType, object parameter, System.Globalization.CultureInfo culture ) {
            if ( value is BitmapSource bitmapSource ) {
                string parameterText = parameter as string;
                if ( parameterText != null ) {
                    double height = 0;
                    double.TryParse( parameterText, out height );
                    // Example: a 400x300 image with parameter "150" gives a ratio of 0.5 and a
                    // width of 200. An unparseable parameter leaves the height at 0, so the result
                    // is 0.
                    double ratio = 1.0d / bitmapSource.PixelHeight * height;
                    return ( bitmapSource.PixelWidth * ratio );
                }
                else return bitmapSource.PixelWidth;
            }
            return null;
        }
        public object ConvertBack( object value, Type targetType, object parameter, System.Globalization.CultureInfo culture ) {
            throw new NotImplementedException();
        }
    }
}
