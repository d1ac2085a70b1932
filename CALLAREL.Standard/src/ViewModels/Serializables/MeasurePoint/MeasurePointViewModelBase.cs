/*
 * Wraps an IMeasurePoint so a view can bind to it, and keeps a
 * MeasurementInterpretationRangeViewModel in step with the point's defining value. Changes flow
 * inward from the model: its DefiningValuesChanged and DefiningValueCalculated events trigger
 * property notifications and public events here. The defining value is then pushed into
 * InterpretationRange. When the range reports a new current interpretation, that is relayed
 * outward as CurrentInterpretationChanged and InterpretationsChanged. MeasurePoint must be set
 * before InterpretationRange, because assigning the range reads DefiningValue from it. Derived
 * classes supply what happens after values are cleared and how the last value is deleted.
 */
using System.Windows.Input;
using JALDATIX.Standard.Classes;
using JALDATIX.Standard.Commands;
using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.DataModel.Serializables.MeasurePoint;
using CALLAREL.Standard.ViewModels.Serializables.MeasurementInterpretation;

namespace CALLAREL.Standard.ViewModels.Serializables.MeasurePoint;

public abstract class MeasurePointViewModelBase : Notifier, IMeasurePointViewModel
{
    public event EventHandler DefiningValuesChanged;
    public event EventHandler InterpretationRangeChanged;
    public event EventHandler CurrentInterpretationChanged;
    public event EventHandler InterpretationsChanged;
    
    public IMeasurePoint MeasurePoint { get; internal set; }

    /// <summary>
    /// The setter detaches the handler from the old range before assigning and attaches it to the
    /// new one afterwards. Assigning the same instance therefore leaves exactly one subscription
    /// rather than two. The range is re-seeded and InterpretationRangeChanged is raised only when
    /// SetPropertyWhenChanged reports a real change.
    /// </summary>
    public MeasurementInterpretationRangeViewModel InterpretationRange
    {
        get => interpretationRange;
        internal set
        {
            UnsubscribeInterpretationRangeEvents(interpretationRange);
            if (SetPropertyWhenChanged(ref interpretationRange, value, "InterpretationRange"))
            {
                OnInterpretationRangeChanged();
            }

            SubscribeInterpretationRangeEvents(value);
        }
    }

    private MeasurementInterpretationRangeViewModel interpretationRange;

    #region MeasurePoint Shortcuts

    /// <summary>
    /// Each getter reads straight through MeasurePoint and raises no notification of its own.
    /// OnDefiningValuesChanged and HandleDefiningValueChanged raise them when the model's events
    /// fire.
    /// </summary>
    public double? DefiningValue => MeasurePoint.DefiningValue;
    public SkinAnalysisType SkinAnalysisType => MeasurePoint.SkinAnalysisType;
    public ValueUnit? Unit => MeasurePoint.Unit;
    public bool IsMeasurementValuesHidden => MeasurePoint.IsMeasurementValuesHidden;
    public PhysicalMeasurePoint PhysicalMeasurePoint => MeasurePoint.PhysicalMeasurePoint;
    public PhysicalMeasurePoint? VisualMeasurePoint => MeasurePoint.VisualMeasurePoint;

    public string Remark
    {
        get => MeasurePoint.Remark;
        set
        {
            if (value != Remark)
            {
                MeasurePoint.Remark = value;
                RaisePropertyChanged(() => Remark);
            }
        }
    }

    public bool AllMeasurementsPopulated => MeasurePoint.AllMeasurementsPopulated;

    /// <summary>
    /// Every read builds a new list of new wrappers from MeasurePoint.Interpretations. Bindings
    /// therefore see fresh objects after each Interpretations notification, but nothing set on one
    /// instance survives to the next read.
    /// </summary>
    public List<MeasurementInterpretationRangeViewModel> Interpretations =>
        MeasurePoint.Interpretations.Select(s => new MeasurementInterpretationRangeViewModel(s)).ToList();

    public List<double?> DefiningValues => MeasurePoint.DefiningValues;
    public int NumberOfMeasurements => MeasurePoint.NumberOfMeasurements;

    #endregion

    /// <summary>
    /// MeasurePoint is assigned first because the InterpretationRange setter calls
    /// SetValue(DefiningValue), which reads from it.
    /// </summary>
    public MeasurePointViewModelBase(IMeasurePoint measurePoint)
    {
        MeasurePoint = measurePoint;
        InterpretationRange = new MeasurementInterpretationRangeViewModel(MeasurePoint.InterpretationRange);
        SubscribeEvents();
    }

    ~MeasurePointViewModelBase()
    {
        UnsubscribeEvents();
    }

    /// <summary>
    /// Unsubscribing first makes repeated calls leave a single handler per event; removing a
    /// handler that was never added does nothing in C#.
    /// </summary>
    private void SubscribeEvents()
    {
        UnsubscribeEvents();
        if (MeasurePoint is not null)
        {
            MeasurePoint.DefiningValuesChanged += HandleDefiningValuesChanged;
            MeasurePoint.DefiningValueCalculated += HandleDefiningValueChanged;
        }
    }

    private void UnsubscribeEvents()
    {
        if (MeasurePoint is not null)
        {
            MeasurePoint.DefiningValuesChanged -= HandleDefiningValuesChanged;
            MeasurePoint.DefiningValueCalculated -= HandleDefiningValueChanged;
        }
    }

    /// <summary>
    /// Each read creates a new command object bound to ClearValues; DeleteLastValueCommand does the
    /// same with DeleteLastValue.
    /// </summary>
    public virtual ICommand ClearValuesCommand => new CKCommand(ClearValues);

    /// <summary>
    /// The model is cleared before ValuesCleared runs, so derived classes see the emptied state.
    /// </summary>
    public virtual void ClearValues()
    {
        MeasurePoint.ClearValues();
        ValuesCleared();
    }

    protected abstract void ValuesCleared();

    public virtual ICommand DeleteLastValueCommand => new CKCommand(DeleteLastValue);
    public abstract void DeleteLastValue();

    protected void SubscribeInterpretationRangeEvents(MeasurementInterpretationRangeViewModel range)
    {
        if (range != null)
        {
            range.CurrentInterpretationChanged += HandleCurrentInterpretationChanged;
        }
    }

    protected void UnsubscribeInterpretationRangeEvents(MeasurementInterpretationRangeViewModel range)
    {
        if (range != null)
        {
            range.CurrentInterpretationChanged -= HandleCurrentInterpretationChanged;
        }
    }

    /// <summary>
    /// A change of current interpretation is relayed twice: as CurrentInterpretationChanged, then
    /// as a refresh of the rebuilt Interpretations list.
    /// </summary>
    private void HandleCurrentInterpretationChanged(object sender, EventArgs e)
    {
        OnCurrentInterpretationChanged();
        OnInterpretationsChanged();
    }

    private void HandleDefiningValuesChanged(object sender, EventArgs e)
    {
        OnDefiningValuesChanged();
    }

    /// <summary>
    /// Notifications and DefiningValuesChanged go out before the range receives the new value.
    /// Listeners therefore act while InterpretationRange still holds the previous value.
    /// </summary>
    protected virtual void OnDefiningValuesChanged()
    {
        RaisePropertyChanged(() => DefiningValue);
        RaisePropertyChanged(() => DefiningValues);
        RaisePropertyChanged(() => AllMeasurementsPopulated);
        RaisePropertyChanged(() => NumberOfMeasurements);
        DefiningValuesChanged?.Invoke(this, EventArgs.Empty);
        InterpretationRange.SetValue(DefiningValue);
    }

    /// <summary>
    /// Runs on DefiningValueCalculated and refreshes only the count and completeness flag, not
    /// DefiningValue itself.
    /// </summary>
    private void HandleDefiningValueChanged(object sender, EventArgs e)
    {
        RaisePropertyChanged(() => NumberOfMeasurements);
        RaisePropertyChanged(() => AllMeasurementsPopulated);
    }

    /// <summary>
    /// Seeds the newly assigned range with the current defining value before announcing the change,
    /// so listeners see it already positioned.
    /// </summary>
    protected virtual void OnInterpretationRangeChanged()
    {
        InterpretationRange.SetValue(DefiningValue);
        InterpretationRangeChanged?.Invoke(this, null);
    }

    protected virtual void OnCurrentInterpretationChanged()
    {
        CurrentInterpretationChanged?.Invoke(this, null);
    }
    
    protected virtual void OnInterpretationsChanged()
    {
        RaisePropertyChanged(() => Interpretations);
        InterpretationsChanged?.Invoke(this, null);
    }
}
