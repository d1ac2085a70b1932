/*
 * Equality comparer for interpretation range configurations. Equality is passed to the type's own
 * Equals, so x must not be null. The hash XORs the numbers of the four enum fields with the hash
 * of Ranges.
 */
using System.Collections.Generic;
using CALLAREL.DataModel.Serializables.Settings;

namespace CALLAREL.DataModel.Comparer
{
    public class InterpretationRangeConfigurationEqualityComparer : IEqualityComparer<InterpretationRangeConfiguration>
    {
        /// <inheritdoc />
        public bool Equals(InterpretationRangeConfiguration x, InterpretationRangeConfiguration y) => x.Equals(y);

        /// <inheritdoc />
        public int GetHashCode(InterpretationRangeConfiguration obj) => ((int)obj.Category ^ (int)obj.Parameter ^ (int)obj.AgeGroup ^ (int)obj.PhysicalMeasurePoint ^ obj.Ranges.GetHashCode()).GetHashCode();
    }
}
