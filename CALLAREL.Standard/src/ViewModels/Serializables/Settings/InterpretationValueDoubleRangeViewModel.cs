/*
 * Edits two adjoining value ranges through one separator: the first range's upper bound and the
 * last range's lower bound are set to the same value together. Minimum and Maximum are the outer
 * bounds and stay fixed while the separator moves.
 */
using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.DataModel.Serializables.MeasurementInterpretation;
namespace CALLAREL.Standard.ViewModels.Serializables.Settings;
public class InterpretationValueDoubleRangeViewModel: InterpretationValueRangeViewModelBase
{
    private InterpretationValueRange firstRange;
    private InterpretationValueRange lastRange;
    public InterpretationValueRange FirstRange { get => firstRange; internal set => firstRange = value; }
    public InterpretationValueRange LastRange { get => lastRange; internal set => lastRange = value; }
    public override double Minimum => FirstRange.Minimum;
    public override double Maximum => LastRange.Maximum;
    public double SeparatorValue
    {
        get => FirstRange.Maximum;
        set
        {
            // Clamps so each range keeps at least one ValueInterval of width; with Minimum 0,
            // Maximum 10 and an interval of 0.5, 12 becomes 9.5 and 0.2 becomes 0.5.
            if (value > (this.Maximum - ValueInterval))
                value = this.Maximum - ValueInterval;
            else if (value < (this.Minimum + ValueInterval))
                value = this.Minimum + ValueInterval;
            if (value != FirstRange.Maximum || value != LastRange.Minimum)
            {
                FirstRange.Maximum = value;
                LastRange.Minimum = value;
                RaisePropertyChanged();
                OnRangeChanged();
            }
        }
    }
    /// <summary>
    /// Taken from the first range only.
    /// </summary>
    public double ValueInterval => FirstRange.ValueInterval;
    public InterpretationValueDoubleRangeViewModel(InterpretationValueRange firstRange, InterpretationValueRange lastRange): base(new List<InterpretationValueRange>() { firstRange, lastRange })
    {
        FirstRange = firstRange;
        LastRange = lastRange;
        // Notifies for the derived properties now that both ranges are set.
        RaisePropertyChanged(() => Minimum);
        RaisePropertyChanged(() => Maximum);
        RaisePropertyChanged(() => SeparatorValue);
        RaisePropertyChanged(() => ValueInterval);
    }
    #region Methods
    public override void CopyValuesFrom(InterpretationValueRangeViewModelBase other)
    {
        if (other is InterpretationValueDoubleRangeViewModel converted)
        {
            // Goes through the setter, so clamping and RangeChanged apply; other range kinds are
            // ignored.
            SeparatorValue = converted.SeparatorValue;
        }
    }
    #endregion
}
