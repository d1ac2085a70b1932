using System;
using JALDATIX.Standard.Classes;

namespace JALDATIX.Standard.Wrapper
{
  /// <summary>
  /// A value offered for selection, with whether it is selected.
  /// </summary>
  public abstract class SelectionWrapperBase : Notifier
  {
    private bool isSelected;

    /// <summary>
    /// Raised after <see cref="IsSelected"/> changed.
    /// </summary>
    public event EventHandler SelectedChanged;

    public bool IsSelected
    {
      get => isSelected;
      set
      {
        if (SetPropertyWhenChanged(ref isSelected, value))
        {
          SelectedChanged?.Invoke(this, EventArgs.Empty);
        }
      }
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
