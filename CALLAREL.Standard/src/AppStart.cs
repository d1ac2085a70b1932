/*
 * Starts the app by running the base startup unchanged. When the first view model is shown, it
 * sends an animation-duration presentation hint of 100 through the navigation service and then
 * navigates to SplashViewModel.
 */
using MvvmCross.Navigation;
using MvvmCross.Presenters;
using MvvmCross.ViewModels;
using JALDATIX.Standard.MvX.PresentationHints;
using CALLAREL.Standard.ViewModels;
using System.Threading.Tasks;

namespace CALLAREL.Standard {
    public class AppStart : MvxAppStart {
        private readonly IMvxNavigationService _navigationService;

        public AppStart(IMvxApplication application, IMvxNavigationService navigationService) :
            base(application, navigationService) {
            // The base class gets the navigation service too, but this class keeps its own
            // reference for NavigateToFirstViewModel, and a null one fails here at construction.
            _navigationService = navigationService ?? throw new System.ArgumentNullException(nameof(navigationService));
        }

        protected override Task<object> ApplicationStartup(object hint = null) {
            return base.ApplicationStartup(hint: hint);
        }

        /// <summary>
        /// Navigates to the first view for the app
        /// </summary>
        protected override async Task NavigateToFirstViewModel(object hint = null) {
            // The hint is awaited before navigating, so it is sent before the splash navigation
            // starts.
            await _navigationService.ChangePresentation(new AnimationDurationPresentationHint(100));
            await _navigationService.Navigate<SplashViewModel>();
        }
    }
}
