/*
 * Wraps one InterpretationRangeConfiguration for editing: its simple properties write straight
 * through to the configuration, and its value ranges are edited by a nested range view model
 * chosen by how many ranges the configuration holds. Range changes and copy requests from that
 * nested model are re-raised as this object's RangeChanged and CopyValuesRequest, so a parent only
 * needs to listen here. CopyValuesFrom passes another configuration's values down to the nested
 * model.
 */
using System.Windows.Input;
using JALDATIX.Standard.Classes;
using JALDATIX.Standard.Commands;
using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.DataModel.Serializables.Settings;
namespace CALLAREL.Standard.ViewModels.Serializables.Settings;
public class InterpretationRangeConfigurationViewModel: Notifier
{
    private InterpretationRangeConfiguration _configuration;
    private InterpretationValueRangeViewModelBase? _interpretationValueRangeViewModel;
    public event EventHandler RangeChanged;
    public event EventHandler CopyValuesRequest;
    #region Properties
    public InterpretationRangeConfiguration Configuration { get => _configuration; internal set => _configuration = value; }
    public InterpretationCategory Category
    {
        get => Configuration.Category; set
        {
            Configuration.Category = value;
            RaisePropertyChanged();
            // Also notifies for InterpretationValueRangeViewModel, so views bound to the range
            // editor re-read it after a category change.
            RaisePropertyChanged(() => InterpretationValueRangeViewModel);
        }
    }
    public SkinTypeInterpretation Parameter { get => Configuration.Parameter; set { Configuration.Parameter = value; RaisePropertyChanged(); } }
    public AgeGroup AgeGroup { get => Configuration.AgeGroup; set { Configuration.AgeGroup = value; RaisePropertyChanged(); } }
    public PhysicalMeasurePoint PhysicalMeasurePoint { get => Configuration.PhysicalMeasurePoint; set { Configuration.PhysicalMeasurePoint = value; RaisePropertyChanged(); } }
    public InterpretationValueRangeViewModelBase? InterpretationValueRangeViewModel
    {
        get => _interpretationValueRangeViewModel;
        set
        {
            // The old model is detached before the field changes and the new one attached after,
            // so events from a replaced model no longer reach this object.
            this.UnsubscribeInterpretationValueRangeViewModelEvents(_interpretationValueRangeViewModel);
            this.SetProperty(ref _interpretationValueRangeViewModel, value);
            this.SubscribeInterpretationValueRangeViewModelEvents(value);
        }
    }
    private void SubscribeInterpretationValueRangeViewModelEvents(InterpretationValueRangeViewModelBase? interpretationValueRangeVM)
    {
        if (interpretationValueRangeVM == null)
            return;
        // Removing the handlers first keeps them from being attached twice when the same model is
        // assigned again; removing a handler that is not attached does nothing.
        UnsubscribeInterpretationValueRangeViewModelEvents(interpretationValueRangeVM);
        interpretationValueRangeVM.RangeChanged += InterpretationValueRangeViewModel_RangeChanged;
        interpretationValueRangeVM.CopyValuesRequest += InterpretationValueRangeViewModel_CopyValuesRequest;
    }
    private void UnsubscribeInterpretationValueRangeViewModelEvents(InterpretationValueRangeViewModelBase? interpretationValueRangeVM)
    {
        if (interpretationValueRangeVM == null)
            return;
        interpretationValueRangeVM.RangeChanged -= InterpretationValueRangeViewModel_RangeChanged;
        interpretationValueRangeVM.CopyValuesRequest -= InterpretationValueRangeViewModel_CopyValuesRequest;
    }
    #endregion
    /// <summary>
    /// Each read creates a new CKCommand bound to CopyValues.
    /// </summary>
    public ICommand CopyValuesCommand => new CKCommand(CopyValues);
    public void CopyValues()
    {
        // Only raises the request; the values are copied by whoever handles the event.
        CopyValuesRequest?.Invoke(this,EventArgs.Empty);
    }
    #region Constructor
    public InterpretationRangeConfigurationViewModel(InterpretationRangeConfiguration configuration)
    {
        Configuration = configuration;
        var ranges = Configuration.Ranges;
        if (ranges != null)
        {
            // Only two or three ranges get an editor: for a null list or any other count
            // InterpretationValueRangeViewModel stays null.
            if (ranges.Count == 2)
                InterpretationValueRangeViewModel = new InterpretationValueDoubleRangeViewModel(ranges[0], ranges[1]);
            if (ranges.Count == 3)
                InterpretationValueRangeViewModel = new InterpretationValueTripleRangeViewModel(ranges[0], ranges[1], ranges[2]);
        }
    }
    #endregion
    #region Event Handlers
    private void InterpretationValueRangeViewModel_RangeChanged(object sender, EventArgs e)
    {
        OnRangeChanged();
    }
    private void InterpretationValueRangeViewModel_CopyValuesRequest(object sender, EventArgs e)
    {
        // A copy request from the nested model is reported as this object's own request, with this
        // as sender.
        CopyValues();
    }
    #endregion
    private void OnRangeChanged()
    {
        RangeChanged?.Invoke(this, EventArgs.Empty);
    }
    #region Methods
    public void CopyValuesFrom(InterpretationRangeConfigurationViewModel? other)
    {
        if (other == null)
            return;
        // Does nothing when other is null; otherwise the nested models copy between themselves,
        // and how depends on their concrete types.
        this.InterpretationValueRangeViewModel!.CopyValuesFrom(other.InterpretationValueRangeViewModel!);
    }
    #endregion
}
