// Stand-in for MvvmCross.Platforms.Wpf: MvxWpfView and MvxWindow, views that hold their view model as data context.
using System;
using System.Windows;
using System.Windows.Controls;
using MvvmCross.Base;
using MvvmCross.Binding.BindingContext;
using MvvmCross.ViewModels;

namespace MvvmCross.Platforms.Wpf.Views
{
    /// <summary>
    /// Setting ViewModel sets the data context too. Loaded tells the view model it appears;
    /// Unloaded tells it it disappears and is destroyed.
    /// </summary>
    public class MvxWpfView : UserControl, IMvxWpfView
    {
        private IMvxBindingContext _bindingContext;

        public MvxWpfView()
        {
            Loaded += (s, e) => { ViewModel?.ViewAppearing(); ViewModel?.ViewAppeared(); };
            Unloaded += (s, e) => { ViewModel?.ViewDisappearing(); ViewModel?.ViewDisappeared(); ViewModel?.ViewDestroy(); };
        }

        public IMvxViewModel ViewModel
        {
            get => DataContext as IMvxViewModel;
            set
            {
                DataContext = value;
                BindingContext.DataContext = value;
            }
        }

        public IMvxBindingContext BindingContext
        {
            get => _bindingContext ?? (_bindingContext = new MvxBindingContext());
            set => _bindingContext = value;
        }
    }

    public class MvxWpfView<TViewModel> : MvxWpfView, IMvxWpfView<TViewModel> where TViewModel : class, IMvxViewModel
    {
        public new TViewModel ViewModel
        {
            get => (TViewModel)base.ViewModel;
            set => base.ViewModel = value;
        }
    }

    /// <summary>A window view; when it is the application's main window, its initialisation starts the app.</summary>
    public class MvxWindow : Window, IMvxWindow
    {
        private IMvxBindingContext _bindingContext;

        public MvxWindow()
        {
            Initialized += (s, e) =>
            {
                if (this == Application.Current?.MainWindow && Application.Current is MvxApplication app)
                    app.ApplicationInitialized();
            };
            Loaded += (s, e) => { ViewModel?.ViewAppearing(); ViewModel?.ViewAppeared(); };
            Closed += (s, e) => { ViewModel?.ViewDisappearing(); ViewModel?.ViewDisappeared(); ViewModel?.ViewDestroy(); };
        }

        public string Identifier { get; set; }

        public IMvxViewModel ViewModel
        {
            get => DataContext as IMvxViewModel;
            set
            {
                DataContext = value;
                BindingContext.DataContext = value;
            }
        }

        public IMvxBindingContext BindingContext
        {
            get => _bindingContext ?? (_bindingContext = new MvxBindingContext());
            set => _bindingContext = value;
        }
    }
}
