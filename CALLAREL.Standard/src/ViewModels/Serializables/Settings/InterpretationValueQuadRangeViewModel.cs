/*
 * Edits four adjoining value ranges through three separator values. Each separator is the shared
 * boundary between one range's maximum and the next range's minimum. Each separator setter clamps
 * its input so at least one value interval stays free on each side across the whole span, then
 * writes the boundary into both neighbouring ranges. It then pushes any neighbouring separator it
 * has crossed one interval further away, and finally reports the change. The range objects are the
 * same ones handed to the base class, so edits made here are what the base compares against its
 * backup.
 */
using JALDATIX.Standard.Classes;
using CALLAREL.DataModel.Serializables.MeasurementInterpretation;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace CALLAREL.Standard.ViewModels.Serializables.Settings;

public class InterpretationValueQuadRangeViewModel : InterpretationValueRangeViewModelBase
{
    public InterpretationValueRange FirstRange { get; internal set; }
    public InterpretationValueRange SecondRange { get; internal set; }
    public InterpretationValueRange ThirdRange { get; internal set; }
    public InterpretationValueRange FourthRange { get; internal set; }
    /// <summary>
    /// The span runs from the first range's minimum to the fourth range's maximum, and the
    /// separator setters never move these outer bounds.
    /// </summary>
    public override double Minimum
    {
        get
        {
            return FirstRange.Minimum;
        }
    }
    public override double Maximum
    {
        get
        {
            return FourthRange.Maximum;
        }
    }

    public double FirstSeparatorValue
    {
        get
        {
            return FirstRange.Maximum;
        }
        set
        {
            // Clamping leaves room for two ranges above and one below: with Minimum 0, Maximum 100
            // and ValueInterval 1, the first separator is kept between 1 and 97.
            if (value > Maximum - 3 * ValueInterval)
                value = Maximum - 3 * ValueInterval;
            else if (value < Minimum + ValueInterval)
                value = Minimum + ValueInterval;

            // The bounds are written when either side differs, so a first and second range that no
            // longer meet are rejoined even if one of them already holds the value.
            if (value != FirstRange.Maximum || value != SecondRange.Minimum)
            {
                FirstRange.Maximum = value;
                SecondRange.Minimum = value;
                RaisePropertyChanged(() => FirstSeparatorValue);
                // This runs before OnRangeChanged so that the change check and the listeners see
                // the second separator already pushed clear.
                CheckSecondSeparatorAboveFirst();
                OnRangeChanged();
            }
        }
    }
    public double SecondSeparatorValue
    {
        get
        {
            return SecondRange.Maximum;
        }
        set
        {
            // With a span of 0 to 100 and an interval of 1, the second separator is kept between 2
            // and 98, leaving one slot for the first separator below and one for the third above.
            if (value > Maximum - 2 * ValueInterval)
                value = Maximum - 2 * ValueInterval;
            else if (value < Minimum + 2 * ValueInterval)
                value = Minimum + 2 * ValueInterval;

            if (value != SecondRange.Maximum || value != ThirdRange.Minimum)
            {
                SecondRange.Maximum = value;
                ThirdRange.Minimum = value;
                RaisePropertyChanged(() => SecondSeparatorValue);
                // Moving the second separator can cross either neighbour, so both are checked.
                CheckFirstAndThirdSeparatorsAroundSecond();
                OnRangeChanged();
            }
        }
    }
    public double ThirdSeparatorValue
    {

        get
        {
            return ThirdRange.Maximum;
        }
        set
        {
            // With a span of 0 to 100 and an interval of 1, the third separator is kept between 3
            // and 99.
            if (value > Maximum - ValueInterval)
                value = Maximum - ValueInterval;
            else if (value < Minimum + 3 * ValueInterval)
                value = Minimum + 3 * ValueInterval;

            if (value != ThirdRange.Maximum || value != FourthRange.Minimum)
            {
                ThirdRange.Maximum = value;
                FourthRange.Minimum = value;
                RaisePropertyChanged(() => ThirdSeparatorValue);
                CheckSecondSeparatorBelowThird();
                OnRangeChanged();
            }
        }
    }

    /// <summary>
    /// The step used for all clamping and pushing comes from the first range alone.
    /// </summary>
    public double ValueInterval
    {
        get => FirstRange.ValueInterval;
    }

    public InterpretationValueQuadRangeViewModel(InterpretationValueRange firstRange, InterpretationValueRange secondRange, InterpretationValueRange thirdRange, InterpretationValueRange fourthRange)
        : base(new List<InterpretationValueRange>(){firstRange, secondRange, thirdRange, fourthRange })
    {
        FirstRange = firstRange;
        SecondRange = secondRange;
        ThirdRange = thirdRange;
        FourthRange = fourthRange;
        // These notifications are raised only after all four fields are set, because each of these
        // getters reads the range objects.
        RaisePropertyChanged(() => Minimum);
        RaisePropertyChanged(() => Maximum);
        RaisePropertyChanged(() => FirstSeparatorValue);
        RaisePropertyChanged(() => SecondSeparatorValue);
        RaisePropertyChanged(() => ThirdSeparatorValue);
        RaisePropertyChanged(() => ValueInterval);
    }



    /// <summary>
    /// Writes the ranges directly instead of going through SecondSeparatorValue, so no clamping or
    /// further chain runs; moving the first separator to 50 while the second is at 40 puts the
    /// second at 51.
    /// </summary>
    private void CheckSecondSeparatorAboveFirst()
    {
        if (FirstSeparatorValue >= SecondSeparatorValue)
        {
            double newValue = FirstSeparatorValue + ValueInterval;
            SecondRange.Maximum = newValue;
            ThirdRange.Minimum = newValue;
            RaisePropertyChanged(() => SecondSeparatorValue);
        }
    }
    /// <summary>
    /// Moving the second separator to 10 with the first at 20 sets the first to 9; moving it to 80
    /// with the third at 70 sets the third to 81.
    /// </summary>
    private void CheckFirstAndThirdSeparatorsAroundSecond()
    {
        if (SecondSeparatorValue <= FirstSeparatorValue)
        {
            double newValue = SecondSeparatorValue - ValueInterval;
            FirstRange.Maximum = newValue;
            SecondRange.Minimum = newValue;
            RaisePropertyChanged(() => FirstSeparatorValue);
        }
        if (SecondSeparatorValue >= ThirdSeparatorValue)
        {
            double newValue = SecondSeparatorValue + ValueInterval;
            ThirdRange.Maximum = newValue;
            FourthRange.Minimum = newValue;
            RaisePropertyChanged(() => ThirdSeparatorValue);
        }
    }
    /// <summary>
    /// Moving the third separator to 30 with the second at 40 sets the second to 29, again
    /// bypassing the setter's clamping.
    /// </summary>
    private void CheckSecondSeparatorBelowThird()
    {
        if (ThirdSeparatorValue <= SecondSeparatorValue)
        {
            double newValue = ThirdSeparatorValue - ValueInterval;
            SecondRange.Maximum = newValue;
            ThirdRange.Minimum = newValue;
            RaisePropertyChanged(() => SecondSeparatorValue);
        }
    }

    /// <summary>
    /// Only a four-range editor is accepted; any other source changes nothing. The first
    /// separator is set first so the second setter's checks run against the new first value.
    /// </summary>
    public override void CopyValuesFrom(InterpretationValueRangeViewModelBase other)
    {
        if (other is InterpretationValueQuadRangeViewModel otherCast)
        {
            FirstSeparatorValue = otherCast.FirstSeparatorValue;
            SecondSeparatorValue = otherCast.SecondSeparatorValue;
            ThirdSeparatorValue = otherCast.ThirdSeparatorValue;
        }
    }

}
