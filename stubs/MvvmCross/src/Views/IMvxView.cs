// Stand-in for MvvmCross (core): IMvxView and IMvxView<TViewModel>, what platform views implement.
using MvvmCross.Base;
using MvvmCross.ViewModels;

namespace MvvmCross.Views
{
    public interface IMvxView : IMvxDataConsumer
    {
        IMvxViewModel ViewModel { get; set; }
    }

    /// <summary>A view typed for its view model; the views container maps TViewModel to the view.</summary>
    public interface IMvxView<TViewModel> : IMvxView where TViewModel : class, IMvxViewModel
    {
        new TViewModel ViewModel { get; set; }
    }
}
