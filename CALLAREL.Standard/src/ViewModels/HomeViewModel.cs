using Microsoft.Extensions.Logging;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using CALLAREL.Localization;
using CALLAREL.Standard.Helpers;
using JALDATIX.Standard.Services;
using System;

namespace CALLAREL.Standard.ViewModels
{
    /// <summary>
    /// Class for the Home view model
    /// </summary>
    public class HomeViewModel : MvxViewModel
    {
        /// <summary>
        /// <see cref="IMvxNavigationService"/>
        /// </summary>
        readonly IMvxNavigationService _navigationService;
        /// <summary>
        /// The logger is stored without a null check, unlike the navigation service, so nothing
        /// here may assume it is present.
        /// </summary>
        private readonly ILogger<HomeViewModel> _logger;

        #region Commands

        /// <summary>
        /// Command which navigates to the analysis view
        /// </summary>
        public IMvxCommand NavigateAnalysisCommand => new MvxCommand(async () =>
        {
            // The check runs again on every command execution, so a change in whether analysis is
            // possible applies without rebuilding the view model.
            if (AnalysisSessionHelper.IsAnyAnalysisPossible)
            {
                await _navigationService.Navigate<PreAnalysisViewModel>();
            }
            else
            {
                // No navigation happens when analysis is impossible; the user stays on the start
                // page and only sees the explanation.
                await DialogHelper.PerformOkDialogAsync(StatusMessages.Text_NoAnalysisPossible, null);
            }
        });

        /// <summary>
        /// Command which navigates to the customer overview view
        /// </summary>
        public IMvxCommand NavigateCustomerOverViewCommand => new MvxCommand(async () => await _navigationService.Navigate<CustomerOverViewModel>());

        /// <summary>
        /// Command which navigates to the application settings view
        /// </summary>
        public IMvxCommand NavigateApplicationSettingsCommand => new MvxCommand(async () => await _navigationService.Navigate<ApplicationSettingsViewModel>());

        /// <summary>
        /// Exit the application
        /// </summary>
        public IMvxCommand ExitApplicationCommand => new MvxCommand(() =>
        {
            // The UI service is resolved only when the command runs, so it need not be registered
            // for the start page to be created.
            Mvx.IoCProvider.Resolve<IUIService>().CloseApplication();
        });

        #endregion Commands

        #region Life cycle

        /// <summary>
        /// Constructor
        /// </summary>
        public HomeViewModel(IMvxNavigationService navigationService, ILogger<HomeViewModel> logger)
        {
            // A null navigation service throws right away, because every navigation command
            // depends on it.
            _navigationService = navigationService ?? throw new ArgumentNullException(nameof(navigationService));
            _logger = logger;
        }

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

        #endregion Life cycle
    }
}
