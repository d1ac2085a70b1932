/*
 * Wraps one filter criterion value together with an enabled flag that is fixed at construction.
 */
namespace CALLAREL.DataModel.Filters
{
    public class FilterSetting<T>
    {
        public T Setting { get; set; }
        public bool IsEnabled { get; private set; }

        public FilterSetting(T setting, bool isEnabled = true)
        {
            Setting = setting;
            IsEnabled = isEnabled;
        }
    }
}
