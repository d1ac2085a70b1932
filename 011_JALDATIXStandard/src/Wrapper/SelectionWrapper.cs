using JALDATIX.Standard.Classes;

namespace JALDATIX.Standard.Wrapper
{
  /// <summary>
  /// A value offered for selection, with whether it is selected.
  /// </summary>
  public abstract class SelectionWrapperBase : Notifier
  {
    private bool isSelected;

    public bool IsSelected
    {
      get => isSelected;
      set => SetPropertyWhenChanged(ref isSelected, value);
    }

    public object WrappedValue => GetWrappedValue();

    protected abstract object GetWrappedValue();
  }

  /// <summary>
  /// A value of type <typeparamref name="T"/> offered for selection.
  /// </summary>
  public class SelectionWrapper<T> : SelectionWrapperBase
  {
    public SelectionWrapper(T value)
    {
      WrappedValue = value;
    }

    public new T WrappedValue { get; }

    protected override object GetWrappedValue() => WrappedValue;
  }
}
