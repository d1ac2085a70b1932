// Stand-in for MvvmCross.Platforms.Wpf: the interfaces of WPF views and windows.
using MvvmCross.Binding.BindingContext;
using MvvmCross.ViewModels;
using MvvmCross.Views;

namespace MvvmCross.Platforms.Wpf.Views
{
    public interface IMvxWpfView : IMvxView, IMvxBindingContextOwner
    {
    }

    public interface IMvxWpfView<TViewModel> : IMvxWpfView, IMvxView<TViewModel> where TViewModel : class, IMvxViewModel
    {
    }

    /// <summary>A view that is a window; content views name it by Identifier to be shown in it.</summary>
    public interface IMvxWindow : IMvxWpfView
    {
        string Identifier { get; set; }
    }
}
