/*
 * Generic counterpart of CKMvxWindow, shown as a normal, non-modal window, with the view model
 * typed as TViewModel and a typed fluent binding set.
 */
using JALDATIX.Wpf.UI.Controls.MetroWindow;
using MvvmCross.Base;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Wpf.Presenters.Attributes;
using MvvmCross.Platforms.Wpf.Views;
using MvvmCross.ViewModels;
using System.Windows;
using System.Windows.Markup;

namespace JALDATIX.Wpf.UI.Mvx.Windows
{
    /// <summary>
    /// Modal = false makes the MvvmCross presenter show this window as a regular window rather than
    /// a dialog.
    /// </summary>
    [MvxWindowPresentation( Modal = false )]
    public class CKMvxWindow<TViewModel> : CKMvxWindow, IMvxWpfView<TViewModel>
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

        /// <summary>
        /// This is an explicit implementation, so IMvxDataConsumer callers use the same WPF
        /// DataContext as the window itself.
        /// </summary>
        object IMvxDataConsumer.DataContext
        {
            get { return base.DataContext; }
            set { base.DataContext = value; }
        }
    }
}
