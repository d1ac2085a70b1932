// Stand-in for MvvmCross (core): the view-model interfaces (lifecycle, parameter).
using System.Threading.Tasks;

namespace MvvmCross.ViewModels
{
    /// <summary>
    /// Navigation calls Prepare, then Initialize (awaited) before the view is shown; the view
    /// calls the View* methods as it is created, shown, hidden and destroyed.
    /// </summary>
    public interface IMvxViewModel
    {
        void Prepare();
        Task Initialize();

        void ViewCreated();
        void ViewAppearing();
        void ViewAppeared();
        void ViewDisappearing();
        void ViewDisappeared();
        void ViewDestroy(bool viewFinishing = true);
    }

    /// <summary>A view model navigated to with a parameter: Prepare(parameter) runs after Prepare().</summary>
    public interface IMvxViewModel<in TParameter> : IMvxViewModel
    {
        void Prepare(TParameter parameter);
    }
}
