// Stand-in for MvvmCross (core): IMvxAppStart and MvxAppStart, the first navigation of the app.
using System;
using System.Threading;
using System.Threading.Tasks;
using MvvmCross.Navigation;

namespace MvvmCross.ViewModels
{
    public interface IMvxAppStart
    {
        /// <summary>Starts without waiting; an exception is rethrown on the caller's synchronization context.</summary>
        void Start(object hint = null);
        Task StartAsync(object hint = null);
        bool IsStarted { get; }
        void ResetStart();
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

        public async void Start(object hint = null) => await StartAsync(hint);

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
                ResetStart();
                throw;
            }
        }

        public void ResetStart() => Volatile.Write(ref _isStarted, 0);

        protected virtual async Task<object> ApplicationStartup(object hint = null)
        {
            await Application.Startup();
            return hint;
        }

        protected abstract Task NavigateToFirstViewModel(object hint = null);
    }
}
