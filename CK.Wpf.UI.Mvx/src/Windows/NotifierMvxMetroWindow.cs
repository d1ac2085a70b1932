/*
 * Metro window that implements INotifyPropertyChanged so its own properties can serve as binding
 * sources. Setters call SetProperty, which always notifies, or SetPropertyWhenChanged, which
 * notifies only on a real change. Every path ends in
 * RaisePropertyChanged(PropertyChangedEventArgs). The generic subclass adds a view model typed as
 * TViewModel on top.
 */
using JALDATIX.Standard.Extensions;
using MvvmCross.Base;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Wpf.Views;
using MvvmCross.ViewModels;
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Windows;

namespace JALDATIX.Wpf.UI.Mvx.Windows
{
    public class NotifierMvxMetroWindow : MvxMetroWindow, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Notifies even when the new value equals the old one, and the property name defaults to
        /// the calling member.
        /// </summary>
        public void SetProperty<T>( ref T storage, T value, [CallerMemberName] string propertyName = null )
        {
            storage = value;
            RaisePropertyChanged( propertyName );
        }

        /// <summary>
        /// Returns whether storage changed. Null stored and null given returns false. With storage
        /// 3 and value 3, Equals is true, so nothing is stored or raised. With storage null and
        /// value 5, the value is stored and true is returned.
        /// </summary>
        public bool SetPropertyWhenChanged<T>( ref T storage, T value, [CallerMemberName] string propertyName = null )
        {
            if (storage == null)
            {
                if (value != null)
                {
                    storage = value;
                    RaisePropertyChanged( propertyName );

                    return true;
                }
                return false;
            }
            if (!storage.Equals( value ))
            {
                storage = value;
                RaisePropertyChanged( propertyName );

                return true;
            }
            return false;
        }

        public void RaisePropertyChanged<T>( Expression<Func<T>> propertyExpression )
        {
            // The name comes from the GetPropertyNameFromExpression extension, so callers can pass
            // () => Title instead of a string.
            var propertyName = this.GetPropertyNameFromExpression( propertyExpression );

            RaisePropertyChanged( propertyName );
        }


        public void RaisePropertyChanged( [CallerMemberName] string whichProperty = "" )
        {
            var e = new PropertyChangedEventArgs( whichProperty );

            RaisePropertyChanged( e );
        }

        public void RaisePropertyChanged( PropertyChangedEventArgs changedArgs )
        {
            // Without subscribers nothing happens.
            PropertyChanged?.Invoke( this, changedArgs );
        }

        /// <summary>
        /// An empty property name tells WPF bindings that every property may have changed.
        /// </summary>
        public void RaiseAllPropertiesChanged()
        {
            PropertyChanged?.Invoke( this, new PropertyChangedEventArgs( String.Empty ) );
        }
    }
    /// <summary>
    /// Adds the TViewModel-typed view model, the binding set and the DataContext mapping to the
    /// notifying window.
    /// </summary>
    public class NotifierMvxMetroWindow<TViewModel> : NotifierMvxMetroWindow, IMvxWpfView<TViewModel>
        where TViewModel : class, IMvxViewModel
    {
        public new TViewModel ViewModel
        {
            get { return (TViewModel)base.ViewModel; }
            set { base.ViewModel = value; }
        }

        public MvxFluentBindingDescriptionSet<IMvxWpfView<TViewModel>, TViewModel> CreateBindingSet()
        {
            return this.CreateBindingSet<IMvxWpfView<TViewModel>, TViewModel>();
        }

        object IMvxDataConsumer.DataContext
        {
            get { return base.DataContext; }
            set { base.DataContext = value; }
        }
    }
}
