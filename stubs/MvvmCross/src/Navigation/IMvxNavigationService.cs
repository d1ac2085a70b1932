// Stand-in for MvvmCross (core): IMvxNavigationService.
using System.Threading.Tasks;
using MvvmCross.ViewModels;

namespace MvvmCross.Navigation
{
    /// <summary>
    /// Navigate creates the view model through the IoC container (constructor injection),
    /// prepares it (Prepare(), then Prepare(parameter)), awaits Initialize and asks the
    /// IMvxViewPresenter to show it. The task completes when the presenter's Show completes (a
    /// modal dialog: when it has closed) with the presenter's result.
    /// </summary>
    public interface IMvxNavigationService
    {
        Task<bool> Navigate<TViewModel>() where TViewModel : IMvxViewModel;
        Task<bool> Navigate<TViewModel, TParameter>(TParameter param) where TViewModel : IMvxViewModel<TParameter>;

        /// <summary>Asks the presenter to close the view of the view model.</summary>
        Task<bool> Close(IMvxViewModel viewModel);

        /// <summary>Passes the hint to the presenter; false when it has no handler for it.</summary>
        Task<bool> ChangePresentation(MvxPresentationHint hint);
    }
}
