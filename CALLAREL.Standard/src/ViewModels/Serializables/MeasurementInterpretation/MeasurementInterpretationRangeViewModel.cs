/*
 * Wraps one interpretation range for data binding. Every property and query method reads straight
 * through to the wrapped range, so the view model keeps no state of its own. The constructor
 * subscribes to the range's two change events. Each handler raises a property change for the
 * matching property, then raises its own event with this view model as sender.
 */
namespace CALLAREL.Standard.ViewModels.Serializables.MeasurementInterpretation;

using System;
using System.Collections.Generic;
using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.DataModel.Serializables.MeasurementInterpretation;

/// <summary>
/// Passes a <see cref="MeasurementInterpretationRange"/> on to bindings and forwards its value and
/// interpretation changes.
/// </summary>
public class MeasurementInterpretationRangeViewModel : JALDATIX.Standard.Classes.Notifier
{
    /// <summary>
    /// Raised with this view model as sender and empty arguments, just after the binding
    /// notification for Value.
    /// </summary>
    public event EventHandler ValueChanged;
    public event EventHandler CurrentInterpretationChanged;

    /// <summary>
    /// Has no setter, so all pass-through members read from the instance given to the constructor.
    /// </summary>
    public MeasurementInterpretationRange InterpretationRange { get; }

    /// <summary>
    /// None of these getters caches a value, so each read shows the range's current state. Only
    /// Value and CurrentInterpretation get change notifications from this class.
    /// </summary>
    public Enum Identifier => InterpretationRange.Identifier;
    public PhysicalMeasurePoint PhysicalMeasurePoint => InterpretationRange.PhysicalMeasurePoint;
    public List<InterpretationValueRange> Ranges => InterpretationRange.Ranges;
    public double? Value => InterpretationRange.Value;
    public Enum CurrentInterpretation => InterpretationRange.CurrentInterpretation;
    public double Min => InterpretationRange.Minimum;
    public double Max => InterpretationRange.Maximum;
    public ValueUnit? Unit => InterpretationRange.Unit;
    public bool IsValueHidden => InterpretationRange.IsValueHidden;
    public bool IsRangeStrict => InterpretationRange.IsRangeStrict;

    public MeasurementInterpretationRangeViewModel( MeasurementInterpretationRange interpretationRange )
    {
        InterpretationRange = interpretationRange;
        InterpretationRange.ValueChanged += OnValueChanged;
        InterpretationRange.CurrentInterpretationChanged += OnCurrentInterpretationChanged;
    }

    /// <summary>
    /// Sets the value on the model only. The Value notification arrives later through
    /// OnValueChanged, once the range raises ValueChanged.
    /// </summary>
    public void SetValue( double? value ) => InterpretationRange.SetValue( value );

    public double GetEvaluationValue() => InterpretationRange.GetEvaluationValue();
    public double GetRelativePositionOfValueInRange() => InterpretationRange.GetRelativePositionOfValueInRange();
    public double GetUniformRelativePositionOfValueInRange() => InterpretationRange.GetUniformRelativePositionOfValueInRange();
    public double GetUniformLowerLimitOfIdealInterpretation() => InterpretationRange.GetUniformLowerLimitOfIdealInterpretation();
    public double GetUniformUpperLimitOfIdealInterpretation() => InterpretationRange.GetUniformUpperLimitOfIdealInterpretation();

    private void OnValueChanged( object sender, EventArgs e )
    {
        // Binding listeners are notified before the ValueChanged event fires.
        RaisePropertyChanged( nameof( Value ) );
        ValueChanged?.Invoke( this, EventArgs.Empty );
    }

    private void OnCurrentInterpretationChanged( object sender, EventArgs e )
    {
        RaisePropertyChanged( nameof( CurrentInterpretation ) );
        CurrentInterpretationChanged?.Invoke( this, EventArgs.Empty );
    }
}
