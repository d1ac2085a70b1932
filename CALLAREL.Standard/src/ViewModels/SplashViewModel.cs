/*
 * Runs the startup sequence when the splash view appears, then moves to the home screen.
 * ViewAppeared empties the temp folder, gets a DeviceManager from the IoC container and connects
 * devices. It then loads product settings and runs product updates only when automatic online
 * update is on. IsCompleted is set once this work ends, and after a 2.5 second pause the view
 * model navigates to HomeViewModel.
 */
using GenericCameraStd;
using MvvmCross;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using CALLAREL.DataModel.Serializables.Settings;
using CALLAREL.Standard.Definitions.Enums;
using CALLAREL.Standard.Helpers;
using CALLAREL.Standard.Managers;
using CALLAREL.Standard.Services;
using CALLAREL.Standard.ViewModels.Serializables.Settings;
using System;
using System.IO;
using System.Threading.Tasks;

namespace CALLAREL.Standard.ViewModels
{
    /// <summary>
    /// Viewmodel for the splash view.
    /// </summary>
    public class SplashViewModel : MvxViewModel
    {
        /// <summary>
        /// Navigation service.
        /// </summary>
        readonly IMvxNavigationService _navigationService;

        private bool _isCompleted;

        public bool IsCompleted
        {
            get { return _isCompleted; }
            set { SetProperty(ref _isCompleted, value); }
        }

        /// <summary>
        /// Null until ViewAppeared resolves it from the IoC container.
        /// </summary>
        private DeviceManager _deviceManager;

        public DeviceManager DeviceManager
        {
            get { return _deviceManager; }
            set { SetProperty(ref _deviceManager, value); }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SplashViewModel"/> class.
        /// </summary>
        /// <param name="navigationService">Navigation service.</param>
        public SplashViewModel(IMvxNavigationService navigationService)
        {
            if (navigationService == null)
                throw new ArgumentNullException(nameof(navigationService));

            _navigationService = navigationService;
        }

        public override void Prepare()
        { 
           
        }
        public override Task Initialize()
        {


            return base.Initialize();
        }

        public override async void ViewAppeared()
        {
            base.ViewAppeared();
            var tempFolder = FileStructureHelper.TempFolder; 
            // Deleting recursively and then recreating the folder leaves it empty at every start.
            Directory.Delete(tempFolder, true);
            Directory.CreateDirectory(tempFolder);
            DeviceManager = Mvx.IoCProvider.Resolve<DeviceManager>();
            // Devices are connected before the settings are loaded or any update runs.
            await DeviceManager.ConnectDevicesAsync();
            var settings = SettingsHelper.LoadApplicationSetting<ProductSettings>();
            var productUpdateService = Mvx.IoCProvider.Resolve<IProductUpdateService>();
            if (settings.AutomaticOnlineUpdate)
                await productUpdateService.PerformProductUpdatesAsync(false);
            // Raised through SetProperty once startup work ends; the 2500 ms delay then holds the
            // splash before navigating.
            IsCompleted = true;
            await Task.Delay(2500);
            await _navigationService.Navigate<HomeViewModel>();

           
        }

    }
}
