/*
 * Builds LiveCharts line series from analysis values for a WPF chart binding. A List<List<double>>
 * gives one named series per inner list, colored by its position. Any other sequence of doubles
 * gives one unnamed series in the MainBrush color, and other input yields null. Every line is
 * drawn with an opaque stroke over a faint fill of the same color, smoothed, without point markers
 * and without animation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;
using System.Windows.Media;
using LiveChartsCore;
using LiveChartsCore.SkiaSharpView;
using LiveChartsCore.SkiaSharpView.Painting;
using CALLAREL.Standard.Helpers;
using SkiaSharp;

namespace CALLAREL.Wpf.Converters {
    public sealed class AnalysisValuesToLiveChartLineSeriesConverter : IValueConverter {
        public object Convert( object value, Type targetType, object parameter, System.Globalization.CultureInfo culture ) {
            if ( value is List<List<double>> multiValues ) {
                List<ISeries> series = new List<ISeries>();
                // Names start at one while the color index starts at zero, so the third list is
                // named S3 and drawn with palette entry 2.
                int seriesNumber = 1;
                for ( int i = 0; i < multiValues.Count(); i++ ) {
                    series.Add( new LineSeries<double>() {
                        Values = multiValues[i].Select( v => v ).ToArray(),
                        Name = "S" + seriesNumber++,
                        Stroke = CreateStrokePaint( i, 3, 0xFF ),
                        Fill = CreateStrokePaint( i, 3, 0x14 ),
                        DataPadding = new LiveChartsCore.Drawing.LvcPoint( 0.2f, 0.2f ),
                        AnimationsSpeed = TimeSpan.FromMilliseconds( 0 ),
                        LineSmoothness = 0.5f,
                        GeometrySize = 0
                    } );
                }
                return series;
            }
            else if ( value is IEnumerable<double> singleValues ) {
                List<ISeries> series = new List<ISeries>();
                series.Add( new LineSeries<double>() {
                    Values = singleValues.Select( v => v ).ToArray(),
                    Stroke = CreateStrokePaint( 0, 3, 0xFF ),
                    Fill = CreateStrokePaint( 0, 3, 0x14 ),
                    DataPadding = new LiveChartsCore.Drawing.LvcPoint( 0.2f, 0.2f ),
                    AnimationsSpeed = TimeSpan.FromMilliseconds( 0 ),
                    LineSmoothness = 0.5f,
                    GeometrySize = 0
                } );
                return series;
            }
            else return null;
        }
        public object ConvertBack( object value, Type targetType, object parameter, System.Globalization.CultureInfo culture ) {
            throw new NotImplementedException();
        }
        /// <summary>
        /// Picks a fixed palette color by series index with the given alpha. Index 0 and any index
        /// outside 1 to 4 use the MainBrush resource, so a sixth series (index 5) has the same
        /// color as the first. The resource is read on every call and must be a Color.
        /// </summary>
        private SolidColorPaint CreateStrokePaint( int seriesNumber, int strokeThickness = 3, byte alphaLevel = 0xFF ) {
            var mainColorResource = (Color) System.Windows.Application.Current.FindResource( "MainBrush" );
            var mainColor = new SKColor( mainColorResource.R, mainColorResource.G, mainColorResource.B, alphaLevel );

            switch ( seriesNumber ) {
                case 0:
                    return new SolidColorPaint( mainColor, strokeThickness );
                case 1:
                    return new SolidColorPaint( new SKColor( 0xFF, 0x8E, 0x46, alphaLevel ), strokeThickness );
                case 2:
                    return new SolidColorPaint( new SKColor( 0x00, 0xD2, 0x55, alphaLevel ), strokeThickness );
                case 3:
                    return new SolidColorPaint( new SKColor( 0xE5, 0x6E, 0xFF, alphaLevel ), strokeThickness );
                case 4:
                    return new SolidColorPaint( new SKColor( 0x9E, 0x69, 0x30, alphaLevel ), strokeThickness );
                default:
                    return new SolidColorPaint( mainColor, strokeThickness );
            };
        }
    }
}
