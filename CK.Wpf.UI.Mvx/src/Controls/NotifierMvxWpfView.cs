using MvvmCross.Platforms.Wpf.Views;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace JALDATIX.Wpf.UI.Mvx.Controls
{
    /// <summary>
    /// MvvmCross view that raises PropertyChanged for its own properties, so XAML can bind to
    /// code-behind state.
    /// </summary>
    public class NotifierMvxWpfView : MvxWpfView, INotifyPropertyChanged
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

        public void RaisePropertyChanged([CallerMemberName] string whichProperty = "")
            => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(whichProperty));
    }
}
