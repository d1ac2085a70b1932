/*
 * Equality comparer for value ranges. Equality is passed to the range's own Equals, so x must not
 * be null. The hash XORs the identifier's hash with the int-cast minimum, maximum and interval.
 */
using System.Collections.Generic;
using CALLAREL.DataModel.Serializables.MeasurementInterpretation;

namespace CALLAREL.DataModel.Comparer
{
    public class InterpretationValueRangeEqualityComparer : IEqualityComparer<InterpretationValueRange>
    {
        /// <inheritdoc />
        public bool Equals(InterpretationValueRange x, InterpretationValueRange y) => x.Equals(y);

        /// <inheritdoc />
        public int GetHashCode(InterpretationValueRange obj) => (obj.Identifier.GetHashCode() ^ (int)obj.Minimum ^ (int)obj.Maximum ^ (int)obj.ValueInterval) .GetHashCode();
    }
}
