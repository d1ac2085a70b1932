/*
 * Builds its chart in code: a LiveCharts cartesian chart whose series and two axes are bound to
 * the control's own dependency properties through converters. Setting Values or SkinAnalysisType
 * from outside therefore updates the chart without further code.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.Wpf.Converters;
using LiveChartsCore.SkiaSharpView.WPF;

namespace CALLAREL.Wpf.Controls
{
    /// <summary>
    /// The line chart of a continuous measurement, with the axes of its analysis type.
    /// </summary>
    public class ContinuousMeasurementChartControl : UserControl
    {
        /// <summary>
        /// Values is typed as object, so any value the series converter accepts can be bound.
        /// Neither property has a default or a change callback; the bindings in the constructor
        /// react to changes.
        /// </summary>
        public static readonly DependencyProperty ValuesProperty = DependencyProperty.Register(nameof(Values), typeof(object), typeof(ContinuousMeasurementChartControl));
        public static readonly DependencyProperty SkinAnalysisTypeProperty = DependencyProperty.Register(nameof(SkinAnalysisType), typeof(SkinAnalysisType), typeof(ContinuousMeasurementChartControl));

        public object Values { get => GetValue(ValuesProperty); set => SetValue(ValuesProperty, value); }
        public SkinAnalysisType SkinAnalysisType { get => (SkinAnalysisType)GetValue(SkinAnalysisTypeProperty); set => SetValue(SkinAnalysisTypeProperty, value); }

        public ContinuousMeasurementChartControl()
        {
            var chart = new CartesianChart();
            // The Source is the control itself, not its DataContext, so the path names the
            // dependency property above.
            chart.SetBinding(CartesianChart.SeriesProperty, new Binding(nameof(Values)) { Source = this, Converter = new AnalysisValuesToLiveChartLineSeriesConverter() });
            // The same converter type is used for both axes, told apart only by AxisType, so both
            // axes come from one analysis type.
            chart.SetBinding(CartesianChart.XAxesProperty, new Binding(nameof(SkinAnalysisType)) { Source = this, Converter = new SkinAnalysisTypeToMeasuringLiveChartAxesConverter { AxisType = AxisType.X } });
            chart.SetBinding(CartesianChart.YAxesProperty, new Binding(nameof(SkinAnalysisType)) { Source = this, Converter = new SkinAnalysisTypeToMeasuringLiveChartAxesConverter { AxisType = AxisType.Y } });
            Content = chart;
        }
    }
}
