/*
 * Three-way outcome of a filter check.
 */
namespace CALLAREL.DataModel.Filters
{
    public enum FilterResult
    {
        /// <summary>
        /// Declared first, so it has the value 0 and is what default(FilterResult) yields.
        /// </summary>
        Skipped,
        Passed,
        Failed
    }
}
