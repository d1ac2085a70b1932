// Stand-in for MvvmCross.Platforms.Wpf: MvxWpfSetup, the setup of a WPF application.
using System.Windows.Controls;
using System.Windows.Threading;
using MvvmCross.Base;
using MvvmCross.Core;
using MvvmCross.IoC;
using MvvmCross.Platforms.Wpf.Presenters;
using MvvmCross.Presenters;
using MvvmCross.ViewModels;

namespace MvvmCross.Platforms.Wpf.Core
{
    /// <summary>
    /// PlatformInitialize gives the UI thread's dispatcher (main-thread work is posted to it) and
    /// the root control where the presenter shows content views.
    /// </summary>
    public abstract class MvxWpfSetup : MvxSetup
    {
        private Dispatcher _uiThreadDispatcher;
        private ContentControl _root;

        public virtual void PlatformInitialize(Dispatcher uiThreadDispatcher, ContentControl root)
        {
            _uiThreadDispatcher = uiThreadDispatcher;
            _root = root;
        }

        protected override IMvxMainThreadAsyncDispatcher CreateMainThreadDispatcher()
            => _uiThreadDispatcher == null ? base.CreateMainThreadDispatcher() : new MvxMainThreadAsyncDispatcher(new DispatcherSynchronizationContext(_uiThreadDispatcher));

        protected sealed override IMvxViewPresenter CreateViewPresenter() => CreateViewPresenter(_root);

        protected virtual MvxWpfViewPresenter CreateViewPresenter(ContentControl root) => new MvxWpfViewPresenter(root);
    }

    public abstract class MvxWpfSetup<TApplication> : MvxWpfSetup where TApplication : class, IMvxApplication, new()
    {
        protected override IMvxApplication CreateApp(IMvxIoCProvider iocProvider) => iocProvider.IoCConstruct<TApplication>();
    }
}
