/*
 * Fills an about dialog with application, database and driver details and offers commands that
 * open links or close it. Prepare takes the caller's parameters and, inside a background task,
 * asks ISystemInterfaceService for the OS version and for each driver's presence and version. It
 * then formats the driver labels with the localized format strings and copies names, versions and
 * localized labels into bindable properties that notify views through SetProperty. The link
 * handlers resolve the same service through the IoC provider that Prepare stored and pass it a URL
 * to open. Close asks the navigation service to dismiss this view model.
 */
using JALDATIX.Standard.Services;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.IoC;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using System;
using System.Threading.Tasks;

namespace JALDATIX.Standard.Mvx.ViewModels
{
    /// <summary>
    /// About dialog box
    /// </summary>
    public class ApplicationInfoDialogViewModel : MvxViewModel<ApplicationInfoDialogVMParameters>
    {
        private readonly IMvxNavigationService _navigationService;
        /// <summary>
        /// Set only inside Prepare's task; every link handler resolves ISystemInterfaceService
        /// through it, so those handlers rely on Prepare having run first.
        /// </summary>
        private IMvxIoCProvider _ioCProvider;

        /// <summary>
        /// The localized label texts come from the caller's parameters; each setter goes through
        /// SetProperty so bound views refresh when Prepare assigns them.
        /// </summary>
        private String _dataBaseLocalizedString;
        public String DataBaseLocalizedString { get => _dataBaseLocalizedString; set { SetProperty(ref _dataBaseLocalizedString, value); } }
        private String _checkForUpdatesLocalizedString;
        public String CheckForUpdatesLocalizedString { get => _checkForUpdatesLocalizedString; set { SetProperty(ref _checkForUpdatesLocalizedString, value); } }
        private String _serviceInYourCountryLocalizedString;
        public String ServiceInYourCountryLocalizedString { get => _serviceInYourCountryLocalizedString; set { SetProperty(ref _serviceInYourCountryLocalizedString, value); } }
        private String _getHelpOnlineLocalizedString;
        public String GetHelpOnlineLocalizedString { get => _getHelpOnlineLocalizedString; set { SetProperty(ref _getHelpOnlineLocalizedString, value); } }
        private String _systemInformationLocalizedString;
        public String SystemInformationLocalizedString { get => _systemInformationLocalizedString; set { SetProperty(ref _systemInformationLocalizedString, value); } }
        private String _ckUsbDriverNotFoundLocalizedString;
        public String CKUsbDriverNotFoundLocalizedString { get => _ckUsbDriverNotFoundLocalizedString; set { SetProperty(ref _ckUsbDriverNotFoundLocalizedString, value); } }
        private String _cameraDriverNotFoundLocalizedString;
        public String CameraDriverNotFoundLocalizedString { get => _cameraDriverNotFoundLocalizedString; set { SetProperty(ref _cameraDriverNotFoundLocalizedString, value); } }
        private String _copyrightYearLocalizedString;
        public String CopyrightYearLocalizedString { get => _copyrightYearLocalizedString; set { SetProperty(ref _copyrightYearLocalizedString, value); } }

        private String _appName;
        public String AppName { get => _appName; set { SetProperty(ref _appName, value); } }
        private String _appVersion;
        public String AppVersion { get => _appVersion; set { SetProperty(ref _appVersion, value); } }
        private String _databaseVersion;
        public String DatabaseVersion { get => _databaseVersion; set { SetProperty(ref _databaseVersion, value); } }

        /// <summary>
        /// Returns the same constant link on every read; HomepageRequestNavigate opens it.
        /// </summary>
        public String HomepageUrl { get => "https://www.vendor.example/comm/redirector/?c=20220711_AboutDialog"; }

        /// <summary>
        /// Contact details are constants with no setter; EmailRequestNavigate puts "mailto:" in
        /// front of Email to build its link.
        /// </summary>
        public String Email { get => "support@vendor.example"; }
        public String PhoneNumber { get => "+00 00 000 00 00"; }
        public String FaxNumber { get => "+00 00 000 00 01"; }

        private String _oSVersion;
        public String OSVersion { get => _oSVersion; set { SetProperty(ref _oSVersion, value); } }
        private String _usbDriverVersion;
        public String UsbDriverVersion { get => _usbDriverVersion; set { SetProperty(ref _usbDriverVersion, value); } }
        private String _cameraDriverVersion;
        public String CameraDriverVersion { get => _cameraDriverVersion; set { SetProperty(ref _cameraDriverVersion, value); } }
        /// <summary>
        /// The two Identified flags come from the system service, while ShowCameraDriver comes from
        /// the caller's parameters, so the camera section can be hidden whatever detection reports.
        /// </summary>
        private Boolean _isUsbDriverIdentified;
        public Boolean IsUsbDriverIdentified { get => _isUsbDriverIdentified; set { SetProperty(ref _isUsbDriverIdentified, value); } }
        private Boolean _showCameraDriver;
        public Boolean ShowCameraDriver { get => _showCameraDriver; set { SetProperty(ref _showCameraDriver, value); } }
        private Boolean _isCameraDriverIdentified;
        public Boolean IsCameraDriverIdentified { get => _isCameraDriverIdentified; set { SetProperty(ref _isCameraDriverIdentified, value); } }

        #region Public methods

        public ApplicationInfoDialogViewModel(IMvxNavigationService navigationService)
        {
            _navigationService = navigationService ?? throw new ArgumentNullException(nameof(navigationService));
        }

        /// <summary>
        /// Prepare is async void, so it normally returns to the navigation framework before the
        /// Task.Run body finishes. The properties are then filled on a thread-pool thread, and each
        /// assignment raises its own change notification as it happens.
        /// </summary>
        public override async void Prepare(ApplicationInfoDialogVMParameters parameters)
        {
            await Task.Run(() =>
            {
                // Kept in a field so the later command handlers can resolve the same service
                // without going through the static provider again.
                _ioCProvider = MvvmCross.Mvx.IoCProvider;
                var sIService = _ioCProvider.Resolve<ISystemInterfaceService>();

                OSVersion = sIService.GetOSVersion();
           
                // Presence and version are queried separately, and the version line is built even
                // when the driver is missing. IsUsbDriverIdentified is what separates that case
                // from the not-found text prepared further down.
                IsUsbDriverIdentified = sIService.IsCKDriverInstalled();
                // Example: a format of "{0} driver" gives the JALDATIX name followed by " driver",
                // then a space and the version returned by the service.
                var driverString = string.Format(parameters.DriverLocalizedFormatLabel, CKConstants.CKName);
                UsbDriverVersion = driverString + " " + sIService.GetCKDriverVersion();

                IsCameraDriverIdentified = sIService.IsUEyeDriverInstalled();
                // Uses the same localized format as the USB line, with the camera driver's
                // constant name in place of the placeholder.
                driverString = string.Format(parameters.DriverLocalizedFormatLabel, CKConstants.UEyeName);
                CameraDriverVersion = driverString + " " + sIService.GetUEyeDriverVersion();

                AppName = parameters.ApplicationName;
                AppVersion = parameters.ApplicationVersion;
                DatabaseVersion = parameters.DatabaseVersion;
                ShowCameraDriver = parameters.ShowCameraDriver;

                CheckForUpdatesLocalizedString = parameters.CheckForUpdatesLocalizedLabel;
                // One not-found format yields two messages. Its placeholder gets CKName for the
                // USB message and UEyeName for the camera message.
                CKUsbDriverNotFoundLocalizedString = string.Format(parameters.DriverNotFoundLocalizedFormatLabel, CKConstants.CKName);
                CameraDriverNotFoundLocalizedString = string.Format(parameters.DriverNotFoundLocalizedFormatLabel, CKConstants.UEyeName);
                DataBaseLocalizedString = parameters.DataBaseLocalizedLabel;
                GetHelpOnlineLocalizedString = parameters.GetHelpOnlineLocalizedLabel;
                ServiceInYourCountryLocalizedString = parameters.ServiceInYourCountryLocalizedLabel;
                SystemInformationLocalizedString = parameters.SystemInformationLocalizedLabel;
                // The caller's year or range goes between the © sign and a fixed holder name, with
                // a single space on each side.
                CopyrightYearLocalizedString = "Copyright © " + parameters.CopyrightYearOrRange + " " + "Sample Instruments S.A.";
            });
        }

        /// <summary>
        /// Adds nothing to the base. All setup for this dialog happens in Prepare.
        /// </summary>
        public override Task Initialize()
        {
            return base.Initialize();
        }

        #region Navigation

        #region Request Navigate Commands

        public IMvxCommand HomepageRequestNavigateCommand
        {
            // Each read builds a new MvxCommand with no can-execute condition, so the bound action
            // is always enabled.
            get => new MvxCommand(HomepageRequestNavigate);
        }

        public void HomepageRequestNavigate()
        {
            // Resolves the service on each call instead of caching it, through the provider stored
            // by Prepare.
            var sIService = _ioCProvider.Resolve<ISystemInterfaceService>();
            sIService.OpenUrl(HomepageUrl);
        }

        public IMvxCommand EmailRequestNavigateCommand
        {
            get => new MvxCommand(EmailRequestNavigate);
        }

        public void EmailRequestNavigate()
        {
            var sIService = _ioCProvider.Resolve<ISystemInterfaceService>();
            // Builds a mailto URI from Email and passes it to the same OpenUrl call that the web
            // links use.
            sIService.OpenUrl("mailto:" + Email);
        }

        public IMvxCommand UpdateRequestNavigateCommand
        {
            get => new MvxCommand(UpdateRequestNavigate);
        }

        public void UpdateRequestNavigate()
        {
            var sIService = _ioCProvider.Resolve<ISystemInterfaceService>();
            // The update, sales and after-sales links are literals passed straight to OpenUrl.
            // Only the homepage goes through a property.
            sIService.OpenUrl("https://www.vendor.example/comm/redirector/?c=20220711_AboutDialog_UpdateCheck");
        }

        public IMvxCommand OnlineServiceAgentsRequestNavigateCommand
        {
            get => new MvxCommand(OnlineServiceAgentsRequestNavigate);
        }

        public void OnlineServiceAgentsRequestNavigate()
        {
            var sIService = _ioCProvider.Resolve<ISystemInterfaceService>();
            sIService.OpenUrl("https://www.vendor.example/comm/redirector/?c=20220711_AboutDialog_buynow");
        }

        public IMvxCommand OnlineServiceRequestNavigateCommand
        {
            get => new MvxCommand(OnlineServiceRequestNavigate);
        }

        public void OnlineServiceRequestNavigate()
        {
            var sIService = _ioCProvider.Resolve<ISystemInterfaceService>();
            sIService.OpenUrl("https://www.vendor.example/fr/service-apres-vente.html");
        }

        #endregion

        public IMvxCommand CloseCommand
        {
            get => new MvxCommand(Close);
        }

        /// <summary>
        /// Async void so MvxCommand can wrap it as a plain action. It awaits the navigation service
        /// closing this view model, which ends the dialog.
        /// </summary>
        public async void Close()
        {
            await _navigationService.Close(this);
        }

        #endregion

        #endregion
    }
}
