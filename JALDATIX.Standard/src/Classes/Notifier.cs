using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;

namespace JALDATIX.Standard.Classes
{
  /// <summary>
  /// Base for bindable classes: raises PropertyChanged for its own properties.
  /// </summary>
  public abstract class Notifier : INotifyPropertyChanged
  {
    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// Stores the value and raises the event on every call, even when the value is unchanged; use
    /// SetPropertyWhenChanged to suppress repeats. Returns whether the value changed.
    /// </summary>
    public bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
    {
      bool changed = !EqualityComparer<T>.Default.Equals(storage, value);
      storage = value;
      RaisePropertyChanged(propertyName);
      return changed;
    }

    /// <summary>
    /// Stores the value and raises the event only when it differs from the stored one (Equals);
    /// returns true then.
    /// </summary>
    public bool SetPropertyWhenChanged<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
    {
      if (EqualityComparer<T>.Default.Equals(storage, value))
      {
        return false;
      }

      storage = value;
      RaisePropertyChanged(propertyName);
      return true;
    }

    /// <summary>
    /// Names the property by expression, such as () =&gt; Title, so renames stay in step.
    /// </summary>
    public void RaisePropertyChanged<T>(Expression<Func<T>> propertyExpression)
    {
      Expression body = propertyExpression.Body is UnaryExpression unary ? unary.Operand : propertyExpression.Body;
      if (!(body is MemberExpression member))
      {
        throw new ArgumentException("The expression must name a property, as in () => Property.", nameof(propertyExpression));
      }

      RaisePropertyChanged(member.Member.Name);
    }

    /// <summary>
    /// With no argument the caller's member name is used; an empty string tells bindings that
    /// every property changed.
    /// </summary>
    public void RaisePropertyChanged([CallerMemberName] string whichProperty = "")
    {
      PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(whichProperty));
    }

    /// <summary>
    /// Raises the event with an empty name, so bindings reread every property.
    /// </summary>
    public void RaiseAllPropertiesChanged()
    {
      RaisePropertyChanged(string.Empty);
    }
  }
}
