namespace CALLAREL.Standard.ViewModels
{
    /// <summary>
    /// An item offered in the transfer profile selection, with whether it may be picked.
    /// </summary>
    public class ProfileSelectionWrapper<T>
    {
        public T WrappedValue { get; }

        public bool IsEnabled { get; }

        public ProfileSelectionWrapper(T item, bool isEnabled)
        {
            WrappedValue = item;
            IsEnabled = isEnabled;
        }
    }
}
