/*
 * A half-open numeric range [Minimum, Maximum) tagged with an enum identifier, with tests for a
 * value inside, below the top or at or above the bottom. Equality compares the identifiers as
 * integers, compares the bounds after rounding to a precision chosen by ValueInterval, and
 * requires exactly equal intervals.
 */
using System;

namespace CALLAREL.DataModel.Serializables.MeasurementInterpretation
{
    [Serializable]
    public abstract class InterpretationValueRange : IEquatable<InterpretationValueRange>
    {
        #region Properties
        public double Minimum { get; set; }
        public double Maximum { get; set; }
        public double ValueInterval { get; set; }
        public Enum Identifier { get; set; }
        #endregion

        #region Constructors
        public InterpretationValueRange()
        {
            this.ValueInterval = 1;
        }

        /// <summary>
        /// If minimum &gt;= maximum, Maximum becomes minimum + valueInterval: (5, 3, id, 1) gives 5
        /// to 6, and (5, 5, id, 0.5) gives 5 to 5.5.
        /// </summary>
        public InterpretationValueRange(double minimum, double maximum, Enum identifier, double valueInterval = 1)
        {
            this.ValueInterval = valueInterval;
            this.Identifier = identifier;

            // Make sure the range is acceptable, allways one unit too small
            if (minimum >= maximum)
            {
                // Correct the max, it should not be the minimum
                this.Minimum = minimum;
                this.Maximum = minimum + valueInterval;
                return;
            }
            this.Minimum = minimum;
            this.Maximum = maximum;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Minimum is included and Maximum excluded: for 0 to 10, both 0 and 9.99 are within, but
        /// 10 is not.
        /// </summary>
        public bool IsValueWithin(double value)
        {
            if ((value >= this.Minimum) && (value < this.Maximum))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Ignores Minimum: for 0 to 10, -50 is accepted and 10 is rejected.
        /// </summary>
        public bool IsValueWithinOrSmaller(double value)
        {
            if (value < this.Maximum)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Ignores Maximum: for 0 to 10, 500 is accepted and -0.1 is rejected.
        /// </summary>
        public bool IsValueWithinOrBigger(double value)
        {
            if (value >= this.Minimum)
            {
                return true;
            }
            return false;
        }
        #endregion

        #region Implemented Equality Comparisons
        public bool Equals(InterpretationValueRange other)
        {
            // Bounds are rounded according to this instance's interval; with interval 1, ranges
            // 1.6 to 9.6 and 2.4 to 10.4 count as equal if the identifiers and intervals match.
            return (((Convert.ToInt32(this.Identifier) == Convert.ToInt32(other.Identifier)) &&
                this.IsDoubleValueEqual(this.Minimum, other.Minimum, this.ValueInterval) &&
                this.IsDoubleValueEqual(this.Maximum, other.Maximum, this.ValueInterval) &&
                (this.ValueInterval == other.ValueInterval)));
        }

        public override bool Equals(Object obj)
        {
            InterpretationValueRange otherObj = obj as InterpretationValueRange;
            if (otherObj == null)
            {
                return false;
            }
            else
            {
                // Hands the comparison to the other object, so rounding follows its interval;
                // because the intervals must match exactly, the result is the same either way.
                return otherObj.Equals(this);
            }
        }

        public override int GetHashCode()
        {
            return Convert.ToInt32(this.Identifier).GetHashCode() ^ this.Minimum.GetHashCode() ^ this.Maximum.GetHashCode() ^ this.ValueInterval.GetHashCode();
        }

        /// <summary>
        /// Intervals below 0.1 round to one decimal, so 1.04 and 1.01 both become 1.0; otherwise
        /// bounds round to whole numbers. Math.Round defaults to rounding half to even, so 2.5
        /// becomes 2 and 3.5 becomes 4.
        /// </summary>
        private bool IsDoubleValueEqual(double first, double second, double interval)
        {
            // We don't want point accuracy -> round to accuracy defined by interval
            if (interval < 0.1)
            {
                return Math.Round(first, 1) == Math.Round(second, 1);
            }
            return Math.Round(first, 0) == Math.Round(second, 0);
        }
        #endregion
    }
}
