using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using CALLAREL.Standard.Definitions.Enums;
using CALLAREL.Standard.Helpers;
using CALLAREL.Standard.Services;
using System;

namespace CALLAREL.Standard.ViewModels
{
    /// <summary>
    /// Display size configuration view model
    /// </summary>
    public class DisplaySizeConfigurationViewModel : MvxViewModel
    {
        /// <summary>
        /// <see cref="IMvxNavigationService"/>
        /// </summary>
        readonly IMvxNavigationService _navigationService;

        /// <summary>
        /// Gets the navigation service instance
        /// </summary>
        public IMvxNavigationService NavigationService => _navigationService;

        public DisplaySizeConfigurationViewModel(IMvxNavigationService navigationService)
        {
            // The navigation service is required because AcceptCommand depends on it, so a missing
            // one fails here at construction instead of later when the command runs.
            _navigationService = navigationService ?? throw new ArgumentNullException(nameof(navigationService));
        }

        #region View lifecycle

        /// <summary>
        /// Prepare
        /// </summary>
        public override void Prepare()
        {
        }

        /// <summary>
        /// Initialize
        /// </summary>
        public override System.Threading.Tasks.Task Initialize()
        {
            return base.Initialize();
        }

        /// <summary>
        /// Called when the view has appeared
        /// </summary>
        public override void ViewAppeared()
        {
            base.ViewAppeared();
        }

        #endregion View lifecycle

        /// <summary>
        /// Accepts the measured size and navigates to home page
        /// </summary>
        public IMvxCommand AcceptCommand => new MvxCommand(async () =>
        {
            // The flag is set before navigating, so the calibration counts as configured even if
            // the navigation to the start page then fails.
            Mvx.IoCProvider.Resolve<ISettingsService>().SetSetting(Setting.IsApplicationScaleConfigured, true);
            // Only this command leads from the calibration screen to the start page after the
            // scale has been confirmed.
            await _navigationService.Navigate<HomeViewModel>();
        });
    }
}
