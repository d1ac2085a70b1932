/*
 * Editor control that takes an interpretation selection model through the Profile dependency
 * property and exposes a view-model wrapper of it, plus a delete command and parameter supplied
 * from outside. Each Profile change runs a static callback that forwards to OnProfileChanged,
 * which replaces ProfileViewModel with a new wrapper or with null. ProfileViewModel is a notifying
 * plain property, so bindings see each replacement.
 */
using JALDATIX.Wpf.UI.Controls;
using CALLAREL.Standard.ViewModels.Serializables.MeasurementInterpretation;
using System.Windows;
using System.Windows.Input;

namespace CALLAREL.Wpf.Controls;

public partial class SkinProfileEditor : NotifierUserControl
{
    /// <summary>
    /// WPF calls the change callback only when the effective value changes, so assigning the same
    /// instance again does not rebuild the view model.
    /// </summary>
    public static readonly DependencyProperty ProfileProperty = DependencyProperty.Register("Profile", typeof(DataModel.Serializables.MeasurementInterpretation.InterpretationSelection), typeof(SkinProfileEditor), new FrameworkPropertyMetadata(null, ProfilePropertyChangedHandler));
    public DataModel.Serializables.MeasurementInterpretation.InterpretationSelection Profile { get => (DataModel.Serializables.MeasurementInterpretation.InterpretationSelection)GetValue(ProfileProperty); set => SetValue(ProfileProperty, value); }

    /// <summary>
    /// No default value and no callback: the control only stores the command and its parameter, and
    /// this class never executes it.
    /// </summary>
    public static readonly DependencyProperty DeleteCommandProperty = DependencyProperty.Register("DeleteCommand", typeof(ICommand), typeof(SkinProfileEditor), new FrameworkPropertyMetadata());
    public ICommand DeleteCommand { get => (ICommand)GetValue(DeleteCommandProperty); set => SetValue(DeleteCommandProperty, value); }

    public static readonly DependencyProperty DeleteCommandParameterProperty = DependencyProperty.Register("DeleteCommandParameter", typeof(object), typeof(SkinProfileEditor), new FrameworkPropertyMetadata());
    public object DeleteCommandParameter { get => GetValue(DeleteCommandParameterProperty); set => SetValue(DeleteCommandParameterProperty, value); }

    /// <summary>
    /// Derived from Profile, so any value assigned directly is replaced at the next Profile change.
    /// </summary>
    private InterpretationSelectionViewModel _ProfileViewModel;
    public InterpretationSelectionViewModel ProfileViewModel { get => _ProfileViewModel; set => SetProperty(ref _ProfileViewModel, value); }

    public SkinProfileEditor()
    {
        InitializeComponent();
    }

    #region Profile
    /// <summary>
    /// Changed Profile handler
    /// </summary>
    private static void ProfilePropertyChangedHandler(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is SkinProfileEditor control) control.OnProfileChanged();
    }

    private void OnProfileChanged()
    {
        // A fresh wrapper is built on every change, so state held in the previous view model is
        // not carried over; a null Profile clears the wrapper instead of wrapping null.
        if (Profile != null)
        {
            ProfileViewModel = new InterpretationSelectionViewModel(Profile);
        }
        else
        {
            ProfileViewModel = null;
        }
    }
    #endregion
}
