/*
 * Holds the data for a single measurement chart: Values, typed as object so any value can be
 * assigned, and the SkinAnalysisType it belongs to.
 */
using CALLAREL.DataModel.Definitions.Enums;
using System.Windows;
using System.Windows.Controls;

namespace CALLAREL.Wpf.Controls
{
    /// <summary>
    /// Interaction logic for SingleMeasurementChartControl.xaml
    /// </summary>
    public partial class SingleMeasurementChartControl : UserControl
    {
        /// <summary>
        /// Registered without a change callback, as is SkinAnalysisType, so nothing in this class
        /// reacts to new values; they are only stored for whatever reads them.
        /// </summary>
        public static readonly DependencyProperty ValuesProperty = DependencyProperty.Register(nameof(Values),
                                                                                          typeof(object),
                                                                                          typeof(SingleMeasurementChartControl),
                                                                                          new FrameworkPropertyMetadata(null));

        /// <summary>
        /// Defaults to default(SkinAnalysisType), the zero value of the enum, until a value is
        /// assigned.
        /// </summary>
        public static readonly DependencyProperty SkinAnalysisTypeProperty = DependencyProperty.Register(nameof(SkinAnalysisType),
                                                                                            typeof(SkinAnalysisType),
                                                                                            typeof(SingleMeasurementChartControl),
                                                                                            new FrameworkPropertyMetadata(default(SkinAnalysisType)));

        /// <summary>
        /// The getter returns the stored object uncast, so callers must check its runtime type
        /// themselves.
        /// </summary>
        public object Values
        {
            get => GetValue(ValuesProperty);
            set => SetValue(ValuesProperty, value);
        }

        public SkinAnalysisType SkinAnalysisType
        {
            get => (SkinAnalysisType)GetValue(SkinAnalysisTypeProperty);
            set => SetValue(SkinAnalysisTypeProperty, value);
        }

        public SingleMeasurementChartControl()
        {
            InitializeComponent();
        }
    }
}
