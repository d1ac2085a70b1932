/*
 * Wraps any value as a bindable tag with a flag for whether it is new. Both properties raise
 * change notifications through SetProperty.
 */
using MvvmCross.ViewModels;

namespace JALDATIX.Standard.Mvx.ViewModels
{
    public class TagWrapper : MvxViewModel
    {
        object _value;
        bool _isNew;
        public object Value
        {
            get => _value;
            set => SetProperty(ref _value, value);
        }

        public bool IsNew
        {
            get => _isNew;
            set => SetProperty(ref _isNew, value);
        }

        public TagWrapper(object value, bool isNew = false)
        {
            Value = value;
            IsNew = isNew;
        }

        public override string ToString()
        {
            // The display text is the wrapped value's own ToString, so Value must be non-null
            // here.
            return Value.ToString();
        }
    }
}
