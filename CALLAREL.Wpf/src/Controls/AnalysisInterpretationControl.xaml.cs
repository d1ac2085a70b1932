/*
 * A WPF user control whose one bindable dependency property carries a measurement interpretation
 * range view model into its XAML content.
 */
using System.Windows;
using System.Windows.Controls;
using CALLAREL.Standard.ViewModels.Serializables.MeasurementInterpretation;

namespace CALLAREL.Wpf.Controls;

/// <summary>
/// Interaction logic for AnalysisInterpretationControl.xaml
/// </summary>
public partial class AnalysisInterpretationControl : UserControl
{
    public MeasurementInterpretationRangeViewModel InterpretationRange
    {
        get { return (MeasurementInterpretationRangeViewModel)GetValue(InterpretationRangeProperty); }
        set { SetValue(InterpretationRangeProperty, value); }
    }

    /// <summary>
    /// The default is null, so the property stays null until a binding or caller sets it; bindings
    /// call SetValue directly, so logic placed in the wrapper above would not run.
    /// </summary>
    public static readonly DependencyProperty InterpretationRangeProperty =
        DependencyProperty.Register("InterpretationRange", typeof(MeasurementInterpretationRangeViewModel), typeof(AnalysisInterpretationControl), new FrameworkPropertyMetadata(null));

    public AnalysisInterpretationControl()
    {
        InitializeComponent();
    }
}
