// Stand-in for MvvmCross (core): IMvxAppStart and MvxAppStart, the first navigation of the app.
using System;
using System.Threading;
using System.Threading.Tasks;
using MvvmCross.Navigation;

namespace MvvmCross.ViewModels
{
    public interface IMvxAppStart
    {
        Task StartAsync(object hint = null);
        bool IsStarted { get; }
    }

    /// <summary>
    /// StartAsync runs once: ApplicationStartup (which awaits the application's Startup) and then
    /// NavigateToFirstViewModel with the hint ApplicationStartup returned.
    /// </summary>
    public abstract class MvxAppStart : IMvxAppStart
    {
        private int _isStarted;

        protected MvxAppStart(IMvxApplication application, IMvxNavigationService navigationService)
        {
            Application = application ?? throw new ArgumentNullException(nameof(application));
            NavigationService = navigationService ?? throw new ArgumentNullException(nameof(navigationService));
        }

        protected IMvxApplication Application { get; }
        protected IMvxNavigationService NavigationService { get; }

        public bool IsStarted => Volatile.Read(ref _isStarted) == 1;

        public async Task StartAsync(object hint = null)
        {
            if (Interlocked.Exchange(ref _isStarted, 1) == 1) return;
            try
            {
                var applicationHint = await ApplicationStartup(hint);
                await NavigateToFirstViewModel(applicationHint);
            }
            catch
            {
                Volatile.Write(ref _isStarted, 0);
                throw;
            }
        }

        protected virtual async Task<object> ApplicationStartup(object hint = null)
        {
            await Application.Startup();
            return hint;
        }

        protected abstract Task NavigateToFirstViewModel(object hint = null);
    }
}
