/*
 * Generic MvxMetroWindow that hides the untyped ViewModel behind one of type TViewModel, stored in
 * the base. It also builds fluent binding sets typed on the view and its view model.
 */
using MvvmCross.Base;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Wpf.Views;
using MvvmCross.ViewModels;
using JALDATIX.Standard.Extensions;
using JALDATIX.Standard.Services;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;

namespace JALDATIX.Wpf.UI.Mvx.Windows
{
    public class MvxMetroWindow<TViewModel> : MvxMetroWindow, IMvxWpfView<TViewModel>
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
        /// Mapped explicitly so MvvmCross binding through IMvxDataConsumer uses the window's own
        /// DataContext.
        /// </summary>
        object IMvxDataConsumer.DataContext
        {
            get { return base.DataContext; }
            set { base.DataContext = value; }
        }
    }
}
