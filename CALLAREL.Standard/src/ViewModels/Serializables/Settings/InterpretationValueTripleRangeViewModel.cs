/*
 * Splits one value span into three adjoining bands and lets two separators move the shared edges,
 * keeping each band at least one ValueInterval wide. The outer bounds come from the first band's
 * Minimum and the last band's Maximum and are not changed here; only the two inner edges move.
 * Each separator setter clamps its value and writes both band edges it sits on. It then shifts the
 * other separator if the two crossed, and calls OnRangeChanged last.
 */
namespace CALLAREL.Standard.ViewModels.Serializables.Settings
{
    using CALLAREL.DataModel.Serializables.MeasurementInterpretation;
    using System.Collections.Generic;

    public class InterpretationValueTripleRangeViewModel : InterpretationValueRangeViewModelBase
    {
        public InterpretationValueRange FirstRange { get; internal set; }

        public InterpretationValueRange MiddleRange { get; internal set; }

        public InterpretationValueRange LastRange { get; internal set; }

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
                return LastRange.Maximum;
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
                // With Minimum 0, Maximum 10 and ValueInterval 1, this separator is held between 1
                // and 8, which leaves room for a middle band and a last band of at least one
                // interval each. A request of 9 becomes 8.
                if (value > (Maximum - 2 * ValueInterval))
                {
                    value = Maximum - 2 * ValueInterval;
                }
                else if (value < (Minimum + ValueInterval))
                {
                    value = Minimum + ValueInterval;
                }

                // Either edge differing triggers the write, so two edges that had drifted apart
                // are set back to one shared value even when one of them already matches.
                if (value != FirstRange.Maximum
                    || value != MiddleRange.Minimum)
                {
                    FirstRange.Maximum = value;
                    MiddleRange.Minimum = value;

                    RaisePropertyChanged(() => FirstSeparatorValue);

                    // If this separator reached the second one, the second is pushed to one
                    // interval above it. The clamp above keeps that push at or below Maximum -
                    // ValueInterval. The push comes first, so IsChanged and RangeChanged listeners
                    // see the final bands.
                    CheckSecondSeparatorValue();

                    OnRangeChanged();
                }
            }
        }

        public double SecondSeparatorValue
        {
            get
            {
                return MiddleRange.Maximum;
            }
            set
            {
                // With Minimum 0, Maximum 10 and ValueInterval 1, this separator is held between 2
                // and 9, the mirror of the first separator's range.
                if (value > (Maximum - ValueInterval))
                {
                    value = Maximum - ValueInterval;
                }
                else if (value < (Minimum + 2 * ValueInterval))
                {
                    value = Minimum + 2 * ValueInterval;
                }

                if (value != MiddleRange.Maximum
                    || value != LastRange.Minimum)
                {
                    MiddleRange.Maximum = value;
                    LastRange.Minimum = value;

                    RaisePropertyChanged(() => SecondSeparatorValue);

                    // If this separator was moved to or below the first one, the first is pulled
                    // to one interval beneath it before OnRangeChanged, so listeners see
                    // consistent bands. With the first at 5 and a new second of 3, the first
                    // becomes 2.
                    CheckFirstSeparatorValue();

                    OnRangeChanged();
                }
            }
        }

        public double ValueInterval
        {
            get
            {
                // The clamps and the push and pull steps use this first-band interval for all
                // three bands.
                return FirstRange.ValueInterval;
            }
        }

        public InterpretationValueTripleRangeViewModel(InterpretationValueRange firstRange, InterpretationValueRange middleRange, InterpretationValueRange lastRange) : base(new List<InterpretationValueRange>() { firstRange, middleRange, lastRange })
        {
            FirstRange = firstRange;
            MiddleRange = middleRange;
            LastRange = lastRange;

            RaisePropertyChanged(() => Minimum);
            RaisePropertyChanged(() => Maximum);

            RaisePropertyChanged(() => FirstSeparatorValue);
            RaisePropertyChanged(() => SecondSeparatorValue);
            RaisePropertyChanged(() => ValueInterval);
        }

        /// <summary>
        /// Writes the band edges directly rather than through the setter, so it neither re-clamps
        /// nor calls OnRangeChanged; the calling setter raises it afterwards.
        /// </summary>
        private void CheckSecondSeparatorValue()
        {
            if (FirstSeparatorValue >= SecondSeparatorValue)
            {
                var newValue = FirstSeparatorValue + ValueInterval;

                MiddleRange.Maximum = newValue;
                LastRange.Minimum = newValue;

                RaisePropertyChanged(() => SecondSeparatorValue);
            }
        }

        /// <summary>
        /// Like CheckSecondSeparatorValue, this writes the band edges directly, so nothing is
        /// re-clamped and OnRangeChanged is not called here. The lower clamp on the second
        /// separator keeps the pulled value at or above Minimum + ValueInterval.
        /// </summary>
        private void CheckFirstSeparatorValue()
        {
            if (SecondSeparatorValue <= FirstSeparatorValue)
            {
                var newValue = SecondSeparatorValue - ValueInterval;

                FirstRange.Maximum = newValue;
                MiddleRange.Minimum = newValue;

                RaisePropertyChanged(() => FirstSeparatorValue);
            }
        }

        public override void CopyValuesFrom(InterpretationValueRangeViewModelBase other)
        {
            if (other is InterpretationValueTripleRangeViewModel tripleRange)
            {
                // The first separator is set before the second, so a copied first value that
                // crosses the current second pushes it for a moment. The next assignment then puts
                // the second at its copied value. Any other kind of range view model is ignored.
                FirstSeparatorValue = tripleRange.FirstSeparatorValue;
                SecondSeparatorValue = tripleRange.SecondSeparatorValue;
            }
        }
    }
}
