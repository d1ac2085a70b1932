using JALDATIX.Standard.Extensions;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Windows.Controls;

namespace JALDATIX.Wpf.UI.Controls
{
    /// <summary>
    /// User control that raises PropertyChanged for its own properties, so XAML can bind to
    /// code-behind state.
    /// </summary>
    public class NotifierUserControl : UserControl, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises the event on every call, even when the value is unchanged.
        /// </summary>
        public void SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            storage = value;
            RaisePropertyChanged(propertyName);
        }

        /// <summary>
        /// Returns true only when the value changed and the event was raised.
        /// </summary>
        public bool SetPropertyWhenChanged<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(storage, value))
                return false;
            SetProperty(ref storage, value, propertyName);
            return true;
        }

        public void RaisePropertyChanged<T>(Expression<Func<T>> propertyExpression)
            => RaisePropertyChanged(this.GetPropertyNameFromExpression(propertyExpression));

        public void RaisePropertyChanged([CallerMemberName] string whichProperty = "")
            => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(whichProperty));
    }
}
