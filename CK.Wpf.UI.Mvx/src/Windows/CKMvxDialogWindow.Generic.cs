/*
 * Generic modal dialog window that exposes the MvvmCross view model as TViewModel and offers a
 * typed fluent binding set. Both the view model and IMvxDataConsumer.DataContext pass through to
 * the non-generic base.
 */
using MvvmCross.Base;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Wpf.Presenters.Attributes;
using MvvmCross.Platforms.Wpf.Views;
using MvvmCross.ViewModels;
using System.Windows;

namespace JALDATIX.Wpf.UI.Mvx.Windows
{
    /// <summary>
    /// Marked modal so the MvvmCross presenter shows this window as a dialog, like the
    /// CKMvxDialogWindow it derives from.
    /// </summary>
    [MvxWindowPresentation( Modal = true )]
    public class CKMvxDialogWindow<TViewModel> : CKMvxDialogWindow, IMvxWpfView<TViewModel>
        where TViewModel : class, IMvxViewModel
    {
        public new TViewModel ViewModel
        {
            // The cast throws when the base holds a view model of another type, while null passes
            // through unchanged.
            get { return (TViewModel)base.ViewModel; }
            set { base.ViewModel = value; }
        }

        public MvxFluentBindingDescriptionSet<IMvxWpfView<TViewModel>, TViewModel> CreateBindingSet()
        {
            return this.CreateBindingSet<IMvxWpfView<TViewModel>, TViewModel>();
        }

        /// <summary>
        /// This is an explicit implementation, so IMvxDataConsumer callers read and write the same
        /// WPF DataContext as the window.
        /// </summary>
        object IMvxDataConsumer.DataContext
        {
            get { return base.DataContext; }
            set { base.DataContext = value; }
        }
    }
}
