// Stand-in for MvvmCross (core): IMvxViewPresenter, what the platform implements to show views.
using System;
using System.Threading.Tasks;
using MvvmCross.ViewModels;

namespace MvvmCross.Presenters
{
    /// <summary>
    /// Registered in the IoC container by the platform setup; the navigation service calls it on
    /// the main thread. Show's task must complete when the view is shown (a modal dialog: when it
    /// has closed).
    /// </summary>
    public interface IMvxViewPresenter
    {
        Task<bool> Show(MvxViewModelRequest request);
        Task<bool> Close(IMvxViewModel viewModel);
        Task<bool> ChangePresentation(MvxPresentationHint hint);

        /// <summary>ChangePresentation runs the handler registered for the hint's type (or its nearest base type).</summary>
        void AddPresentationHintHandler<THint>(Func<THint, Task<bool>> action) where THint : MvxPresentationHint;
    }
}
