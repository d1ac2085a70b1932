// Stand-in for MvvmCross (core): MvxNavigationService, navigation through the registered presenter.
using System;
using System.Threading.Tasks;
using MvvmCross.Base;
using MvvmCross.IoC;
using MvvmCross.Presenters;
using MvvmCross.ViewModels;

namespace MvvmCross.Navigation
{
    /// <summary>
    /// The presenter (IMvxViewPresenter) is looked up in the container at each call. Presenter
    /// calls run on the main thread: when the caller is elsewhere they are sent through the
    /// registered IMvxMainThreadAsyncDispatcher and awaited.
    /// </summary>
    public class MvxNavigationService : IMvxNavigationService
    {
        private readonly IMvxIoCProvider _iocProvider;

        public MvxNavigationService(IMvxIoCProvider iocProvider)
        {
            _iocProvider = iocProvider ?? throw new ArgumentNullException(nameof(iocProvider));
        }

        protected IMvxViewPresenter ViewPresenter => _iocProvider.Resolve<IMvxViewPresenter>();

        /// <summary>
        /// Unlike MvvmCross's navigation service, this stub raises no navigation events before or
        /// after navigating, and its Navigate overloads take no presentation bundle or cancellation
        /// token.
        /// </summary>
        public async Task<bool> Navigate<TViewModel>() where TViewModel : IMvxViewModel
        {
            var viewModel = (IMvxViewModel)_iocProvider.IoCConstruct(typeof(TViewModel));
            viewModel.Prepare();
            await viewModel.Initialize();
            return await Show(viewModel);
        }

        public async Task<bool> Navigate<TViewModel, TParameter>(TParameter param) where TViewModel : IMvxViewModel<TParameter>
        {
            var viewModel = (TViewModel)_iocProvider.IoCConstruct(typeof(TViewModel));
            viewModel.Prepare();
            viewModel.Prepare(param);
            await viewModel.Initialize();
            return await Show(viewModel);
        }

        public Task<bool> Close(IMvxViewModel viewModel)
        {
            if (viewModel == null) throw new ArgumentNullException(nameof(viewModel));
            return OnMainThread(() => ViewPresenter.Close(viewModel));
        }

        public Task<bool> ChangePresentation(MvxPresentationHint hint)
        {
            if (hint == null) throw new ArgumentNullException(nameof(hint));
            return OnMainThread(() => ViewPresenter.ChangePresentation(hint));
        }

        private Task<bool> Show(IMvxViewModel viewModel)
            => OnMainThread(() => ViewPresenter.Show(new MvxViewModelInstanceRequest(viewModel)));

        private async Task<bool> OnMainThread(Func<Task<bool>> presenterCall)
        {
            if (!_iocProvider.TryResolve(out IMvxMainThreadAsyncDispatcher dispatcher) || dispatcher.IsOnMainThread)
                return await presenterCall();

            var result = false;
            await dispatcher.ExecuteOnMainThreadAsync(async () => result = await presenterCall(), maskExceptions: false);
            return result;
        }
    }
}
