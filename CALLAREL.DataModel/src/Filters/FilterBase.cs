/*
 * Defines the filter contract: Check tests one value, Apply filters a sequence and ResetFilter
 * restores defaults. The non-generic base lets filters of any T be held through one type.
 */
using System.Collections.Generic;

namespace CALLAREL.DataModel.Filters
{
    public abstract class FilterBase
    {
        public FilterBase()
        {
        }
    }

    public abstract class FilterBase<T> : FilterBase
    {
        public abstract bool Check(T value);

        public abstract IEnumerable<T> Apply(IEnumerable<T> values);

        public abstract void ResetFilter();

        public FilterBase()
        {
        }
    }
}
