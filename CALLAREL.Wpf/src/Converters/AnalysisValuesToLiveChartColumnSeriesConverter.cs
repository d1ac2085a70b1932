/*
 * Builds LiveCharts column series from analysis values for a WPF chart binding. A plain sequence
 * of doubles becomes one series in the theme's MainBrush color. A sequence of DualValueSet becomes
 * two series: first values in the MainBrush color and second values in the ComparingBrush color,
 * each on its own Y axis. Any other input yields null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;
using System.Windows.Media;
using LiveChartsCore;
using LiveChartsCore.SkiaSharpView;
using LiveChartsCore.SkiaSharpView.Painting;
using CALLAREL.DataModel.Serializables;
using SkiaSharp;

namespace CALLAREL.Wpf.Converters {
    public sealed class AnalysisValuesToLiveChartColumnSeriesConverter : IValueConverter {
        public object Convert( object value, Type targetType, object parameter, System.Globalization.CultureInfo culture ) {
            if ( value is IEnumerable<double> singleChartValues ) {
                // The resources must be Color values, not brushes, or the cast fails; FindResource
                // throws when the key is absent. Only RGB is copied, so the series color is fully
                // opaque whatever alpha the resource has.
                var mainColorResource = (Color) System.Windows.Application.Current.FindResource( "MainBrush" );
                var mainColor = new SKColor( mainColorResource.R, mainColorResource.G, mainColorResource.B );

                List<ISeries> series = new List<ISeries>();
                // ToArray snapshots the values, and a zero animation speed redraws at once when
                // the binding supplies new data.
                series.Add( new ColumnSeries<double>() {
                    Values = singleChartValues.Select( v => v ).ToArray(),
                    Fill = new SolidColorPaint( mainColor ),
                    AnimationsSpeed = TimeSpan.FromMilliseconds( 0 )
                } );
                return series;
            }
            else if ( value is IEnumerable<DualValueSet> multiChartValues ) {
                var mainColorResource = (Color) System.Windows.Application.Current.FindResource( "MainBrush" );
                var mainColor = new SKColor( mainColorResource.R, mainColorResource.G, mainColorResource.B );
                var comparingColorResource = (Color) System.Windows.Application.Current.FindResource( "ComparingBrush" );
                var comparingColor = new SKColor( comparingColorResource.R, comparingColorResource.G, comparingColorResource.B );

                List<ISeries> series = new List<ISeries>();
                // ScalesYAt indexes the chart's Y axes, so the two series are scaled
                // independently. For example, first values near 1 and second values near 1000 each
                // fill their own axis instead of the smaller ones flattening to the baseline.
                series.Add( new ColumnSeries<double>() {
                    Values = multiChartValues.Select( v => v.FirstValue ).ToArray(),
                    Fill = new SolidColorPaint( mainColor ),
                    AnimationsSpeed = TimeSpan.FromMilliseconds( 0 ),
                    ScalesYAt = 0
                } );
                series.Add( new ColumnSeries<double>() {
                    Values = multiChartValues.Select( v => v.SecondValue ).ToArray(),
                    Fill = new SolidColorPaint( comparingColor ),
                    AnimationsSpeed = TimeSpan.FromMilliseconds( 0 ),
                    ScalesYAt = 1
                } );
                return series;
            }
            else return null;
        }
        public object ConvertBack( object value, Type targetType, object parameter, System.Globalization.CultureInfo culture ) {
            throw new NotImplementedException();
        }
    }
}
