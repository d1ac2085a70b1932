using JALDATIX.Device.Camera;
using JALDATIX.Standard.Helpers;
using JALDATIX.Standard.Mvx.ViewModels;
using JALDATIX.Standard.Services;
using Newtonsoft.Json;
using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.DataModel.Serializables.Settings;
using CALLAREL.Localization;
using CALLAREL.Standard.Definitions.Enums;
using CALLAREL.Standard.Helpers;
using EnumHelper = CALLAREL.Standard.Helpers.EnumHelper;
using CALLAREL.Standard.Managers;
using CALLAREL.Standard.Services;
using CALLAREL.Standard.ViewModels.Serializables.Devices;
using CALLAREL.Standard.ViewModels.Serializables.Settings;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.IO;
using MvvmCross;

namespace CALLAREL.Standard.ViewModels
{
    /// <summary>
    ///     Provides data and logic that is used on the device manager view to manage the connected devices and the device settings.
    /// </summary>
    public class DeviceManagerViewModel : MvxViewModel
    {
        #region Fields

        private ISettingsService _settingsService;
        private INotificationService _notificationService;
        private ISCSDialogService _dialogService;
        private IFileDialogService _fileDialogService;
        private DeviceManager _deviceManager;

        private readonly IMvxNavigationService _navigationService;
        private bool _canSave;
        private DeviceSettings _backupSettings;
        private DeviceSettingsViewModel _loadedSettings;

        private ObservableCollection<DeviceInfoViewModel> _currentDevices;

        private CalibrationInfo _currentPhCalibrationResult;

        #endregion

        #region Constructor
        /// <summary>
        ///     Initializes a new instance of the <see cref="DeviceManagerViewModel"/> class.
        /// </summary>
        /// <param name="navigationService">The service that is used to navigate between ViewModels. (Required)</param>
        public DeviceManagerViewModel(IMvxNavigationService navigationService)
        {
            // The navigation service is mandatory, because every dialog and page change goes
            // through it.
            _navigationService = navigationService ?? throw new ArgumentNullException(nameof(navigationService));
        }

        public override void Prepare()
        {
            // The services are resolved in Prepare, which must run before ViewAppeared starts
            // loading settings through them.
            _settingsService = Mvx.IoCProvider.Resolve<ISettingsService>();
            _notificationService = Mvx.IoCProvider.Resolve<INotificationService>();
            _dialogService = Mvx.IoCProvider.Resolve<ISCSDialogService>();
            _fileDialogService = Mvx.IoCProvider.Resolve<IFileDialogService>();
            _deviceManager = Mvx.IoCProvider.Resolve<DeviceManager>();
        }

        public async override Task Initialize()
        {
            await base.Initialize();
        }

        public override void ViewAppeared()
        {
            base.ViewAppeared();
            LoadSettingsWithBusyDialog();
        }

        #endregion
        #region Properties

        /// <summary>
        /// Gets the service is used to navigate between view models. 
        /// </summary>
        public IMvxNavigationService NavigationService => _navigationService;

        /// <summary>
        /// Gets or sets the indication of whether currently loaded settings are saveable.
        /// </summary>
        public bool CanSave
        {
            get => _canSave;
            set => SetProperty(ref _canSave, value);
        }

        /// <summary>
        /// Gets or sets the settings than have been loaded from the settings file when this ViewModel was created. These can be used to revert to the initial settings.
        /// </summary>
        public DeviceSettings BackupSettings
        {
            get => _backupSettings;
            set => SetProperty(ref _backupSettings, value);
        }

        /// <summary>
        /// Gets or sets the currently loaded settings.
        /// </summary>
        public DeviceSettingsViewModel LoadedSettings
        {
            get => _loadedSettings;
            set => SetProperty(ref _loadedSettings, value);
        }

        public ObservableCollection<DeviceInfoViewModel> CurrentDevices
        {
            get => _currentDevices;
            set => SetProperty(ref _currentDevices, value);
        }

        public CalibrationInfo CurrentPhCalibrationResult
        {
            get => _currentPhCalibrationResult;
            set => SetProperty(ref _currentPhCalibrationResult, value);
        }

        #endregion

        #region Commands

        /// <summary>
        ///     This command is bound to the <i>Back</i> button on this view. Navigates back to the <see cref="ApplicationSettingsViewModel"/>.
        /// </summary>
        public IMvxCommand NavigateBackCommand => new MvxCommand(async () =>
        {
            // Navigation happens only when the unsaved-changes check allows it; Cancel keeps the
            // current edits on screen.
            if (await ShowCheckForSaveDialog())
            {
                await _navigationService.Navigate<ApplicationSettingsViewModel>();
            }
        });

        /// <summary>
        ///     This command is bound to the <i>Save</i> button on this view. Saves settings to file without navigating.
        /// </summary>
        public IMvxCommand SaveCommand => new MvxCommand(() => Save(true));

        /// <summary>
        ///     This command is bound to the <i>Scan for Devices</i> button on this view. Disconnects any connected devices, refrshes the DevieManager, and connects devices again.
        /// </summary>
        public IMvxCommand ScanForDevicesCommand => new MvxCommand(async () =>
        {
            // The scan subscribes to status changes only for its own duration, so the busy dialog
            // title follows the connection progress.
            _deviceManager.StatusChanged += DeviceManagerStatusChanged;
            _dialogService.ShowBusyDialog(UIText.Label_PleaseWait);
            _deviceManager.DisconnectDevices();
            // There is a fixed three-second pause between disconnecting and reconnecting the
            // devices.
            await Task.Delay(3000);
            await _deviceManager.ConnectDevicesAsync();
            _dialogService.CloseBusyDialog();
            // Unsubscribing here stops later status changes, which happen outside a scan, from
            // trying to retitle a busy dialog that is already closed.
            _deviceManager.StatusChanged -= DeviceManagerStatusChanged;
            // The list is rebuilt only after reconnecting, so it shows the devices found by this
            // scan; this also refreshes the pH calibration result.
            LoadDeviceList();
        });

        /// <summary>
        ///     This command is bound to the <i>Undo</i> button on this view. Restores the latest backup settings, if <see cref="CanSave"/> is <i>true</i>.
        /// </summary>
        public IMvxCommand UndoChangesCommand => new MvxCommand(() => LoadedSettings.RestoreBackup(true));

        /// <summary>
        ///     This command is bound to the <i>Reset</i> button on this view. Restores default settings.
        /// </summary>
        public IMvxCommand ResetToDefaultCommand => new MvxCommand(() => LoadedSettings.ResetToDefault());

        public IMvxCommand ChangePigmentationScaleCommand => new MvxCommand(async () =>
        {
            List<SelectionDialogItem> items = new()
            {
                new SelectionDialogItem(PigmentationScale.All),
                new SelectionDialogItem(PigmentationScale.Caucasian)
            };

            var parameters = new SelectionDialogVMParameters(items, StatusMessages.Text_SelectPigmentationScale, null, false, false, SelectionStructure.Stack);
            // A false result means the dialog was dismissed, and the scale stays as it was.
            if (await _navigationService.Navigate<SelectionDialogViewModel, SelectionDialogVMParameters>(parameters))
            {
                // The type check also guards against a null selection or a different item type.
                if (parameters.SelectedItem is PigmentationScale scale)
                {
                    LoadedSettings.PigmentationScale = scale;
                }
            }
        });

        public IMvxCommand ChangeVisioporParameterCommand => new MvxCommand(async () =>
        {
            var parameters = new EditVisioporParameterDialogVMParameters(LoadedSettings.VisioporParameter);
            if (await _navigationService.Navigate<EditVisioporParameterDialogViewModel, EditVisioporParameterDialogVMParameters>(parameters))
            {
                // The pattern match skips null, so a dialog that confirms without producing a
                // parameter leaves the current value in place.
                if(parameters.ChangedVisioporParameter is VisioporColorParameter parameter)
                {
                    LoadedSettings.VisioporParameter = parameter;
                }
            }
        });

        public IMvxCommand PhCalibrationCommand => new MvxCommand(async () =>
        {
            await _navigationService.Navigate<PhCalibrationViewModel>();            
        });

        public IMvxCommand OptimizeHandCameraPixelclockCommand => new MvxCommand(async () =>
        {
            _dialogService.ShowBusyDialog(UIText.Label_PleaseWait);
            // The pixel clock is optimized before the hand camera parameters are applied, so the
            // parameters are set with the optimized clock.
            await _deviceManager.OptimizePixelclockAsync();
            _deviceManager.SetHandCameraParameters();
            _dialogService.CloseBusyDialog();
        });

        public IMvxCommand TestHandCameraCommand => new MvxCommand(async () =>
        {
            var camera = _deviceManager.GetConnectedHandCamera();
            // Without a connected camera the command does nothing and shows no message.
            if(camera is null)
            {
                return;
            }     

            await CameraCaptureHelper.CaptureImageAsync(camera);
        });

        public IMvxCommand TestPorphyrinCameraCommand => new MvxCommand(async () =>
        {
            var camera = _deviceManager.GetConnectedPorphyrinCamera();
            if (camera is null)
            {
                return;
            }

            await CameraCaptureHelper.CaptureImageAsync(camera);
        });

        public IMvxCommand TestMds3kCameraCommand => new MvxCommand(async () =>
        {
            var camera = _deviceManager.GetConnectedHandCamera();
            if (camera is null)
            {
                return;
            }

            await CameraCaptureHelper.CaptureImageAsync(camera);
        });

        /// <summary>
        /// Command for exporting currently loaded settings to a JSON file.
        /// </summary>
        public IMvxCommand ExportSettingsCommand => new MvxCommand(() =>
        {
            string GUIfile = string.Format(UIText.FormatLabel_File, Constants.FILEFILTER_GENERALVIEWCONFIGURATION);
            List<FileDialogFilter> filters = new()
            {
                new FileDialogFilter(GUIfile, Constants.FILEFILTER_ALL)
            };

            string title = UIText.Label_Export;

            var selectedFile =_fileDialogService.SaveFileDialog(title, filters: filters);
            // Null means the save dialog was cancelled, so nothing is written and no notification
            // appears.
            if (selectedFile is not null)
            {
                // The resolver is used only for export; import deserializes with default settings.
                JsonSerializerSettings ioptions = new() { ContractResolver = new JsonIgnoreSerializationPropertiesResolver() };
                FileHelper.SaveStringToFile(JsonConvert.SerializeObject(LoadedSettings.Settings, ioptions), selectedFile.FullPath);

                string successMessage = string.Format(StatusMessages.FormatText_ExportSuccess, UIText.Label_Settings);
                _notificationService.ShowNotification(NotificationSeverity.Info, successMessage + Constants.BLANK + selectedFile.FullPath, 5);
            }
        });

        /// <summary>
        /// Command for importing settings from a JSON file. Currently loaded settings are replaced with the loaded settings.
        /// </summary>
        public IMvxCommand ImportSettingsCommand => new MvxCommand(() =>
        {
            string GUIfile = string.Format(UIText.FormatLabel_File, Constants.FILEFILTER_GENERALVIEWCONFIGURATION);
            List<FileDialogFilter> filters = new()
            {
                new FileDialogFilter(GUIfile, Constants.FILEFILTER_ALL)
            };

            string title = UIText.Label_Import;

            var selectedFile = _fileDialogService.OpenFileDialog(title, filters: filters);

            if (selectedFile is not null)
            {
                try
                {
                    // Newtonsoft returns null for empty text or a JSON null. That case gets the
                    // same invalid-file message as a parse failure.
                    var importedSettings = JsonConvert.DeserializeObject<DeviceSettings>(File.ReadAllText(selectedFile.FullPath));
                    if (importedSettings is not null)
                    {
                        // The imported values replace the loaded settings in place. They are not
                        // written to the settings file until Save is run.
                        LoadedSettings.ReplaceSettings(importedSettings);

                        string successMessage = string.Format(StatusMessages.FormatText_ImportSuccess, UIText.Label_Settings);
                        _notificationService.ShowNotification(NotificationSeverity.Info, successMessage, 5);
                    }
                    else
                    {
                        _notificationService.ShowNotification(NotificationSeverity.Error, StatusMessages.Text_ErrorInvalidFile, 5);
                    }
                }
                catch (Exception)
                {
                    _notificationService.ShowNotification(NotificationSeverity.Error, StatusMessages.Text_ErrorInvalidFile, 5);
                }
            }
        });

        #endregion

        #region Methods
        /// <summary>
        ///     Shows a busy dialog while the settings are loaded in the background.
        /// </summary>
        private async void LoadSettingsWithBusyDialog()
        {
            _dialogService.ShowBusyDialog(UIText.Label_PleaseWait);
            // LoadSettings runs on a worker thread so the busy dialog can be shown while the file
            // is read; the dialog is closed only after the whole load, including the device list,
            // has finished.
            await Task.Run(LoadSettings);

            _dialogService.CloseBusyDialog();
        }

        /// <summary>
        ///     Loads settings from the settings file and prepares the update with updated ViewModels, if necessary.
        /// </summary>
        private void LoadSettings()
        {
            // The settings are read a second time instead of reusing BackupSettings, so the view
            // model is never built on the same object that is kept as the backup.
            BackupSettings = SettingsHelper.LoadApplicationSetting<DeviceSettings>();
            DeviceSettingsViewModel? temp = ApplicationSettingsViewModelFactory.GetViewModel(SettingsHelper.LoadApplicationSetting<DeviceSettings>()) as DeviceSettingsViewModel;
            // If the factory returns something other than a DeviceSettingsViewModel,
            // LoadedSettings and its event subscriptions keep their previous values, but the
            // device list is still refreshed.
            if (temp is not null)
            {
                LoadedSettings = temp;
                AttachEvents();
            }
            LoadDeviceList();
        }
        
        /// <summary>
        ///     Attaches listeners to events that changes this ViewModels properties or because this ViewModel must react in some way.
        /// </summary>
        private void AttachEvents()
        {
            // Detaching first means that calling this repeatedly on the same LoadedSettings
            // instance never subscribes a handler twice, so CanSave is not updated several times
            // per change.
            DetachEvents();
            if(LoadedSettings is not null)
            {
                LoadedSettings.IsChangedChanged += LoadedSettingsIsChangedChanged;
                LoadedSettings.DefaultRestoredEvent += LoadedSettingsDefaultRestored;
                LoadedSettings.BackupRestoredEvent += LoadedSettingsBackupRestored;
            }            
        }

        /// <summary>
        ///     Detaches all attached event listeners.
        /// </summary>
        private void DetachEvents()
        {
            if (LoadedSettings is not null)
            {
                LoadedSettings.IsChangedChanged -= LoadedSettingsIsChangedChanged;
                LoadedSettings.DefaultRestoredEvent -= LoadedSettingsDefaultRestored;
                LoadedSettings.BackupRestoredEvent -= LoadedSettingsBackupRestored;
            }
        }

        private void LoadDeviceList()
        {
            var devices = _deviceManager.GetConnectedDeviceInfoViewModels();
            if (devices is not null)
            {
                CurrentDevices = new ObservableCollection<DeviceInfoViewModel>(devices);
            }
            else
            {
                // Null from the device manager clears the list instead of keeping the devices from
                // an earlier scan.
                CurrentDevices = null;
            }

            UpdatePhCalibrationInfo();
        }

        /// <summary>
        ///     Retrieves the stored ph calibration results and saves the one of the connected pH probe.
        /// </summary>
        private void UpdatePhCalibrationInfo()
        {
            if(CurrentDevices is not null)
            {
                // Only the first connected pH probe is considered. Other device types never
                // select a calibration result.
                var phProbe = CurrentDevices.Where(x => x.DeviceType is CALLARELDeviceType.PhProbe).FirstOrDefault();
                if(phProbe is not null)
                {
                    var calibrationResults = _settingsService.GetSetting(Setting.PhCalibrationResults) as List<CalibrationInfo>;
                    // The cast yields null when the stored setting is missing or of another type,
                    // and in that case no result is chosen.
                    if(calibrationResults is not null)
                    {
                        // This sets null when no stored result matches the serial number. When
                        // there is no pH probe, or no stored list, the previous
                        // CurrentPhCalibrationResult is left unchanged.
                        CurrentPhCalibrationResult = calibrationResults.Where(x => x.DeviceSerialNumber.Equals(phProbe.SerialNumber)).FirstOrDefault();
                    }
                }
            }
        }

        /// <summary>
        ///     Shows a Dialog if there are unsaved settings. Returns <c>true</c> if there are no unsaved settings or if the settings were successfully stored. Otherwise returns <c>false</c>.
        /// </summary>
        /// <returns></returns>
        private async Task<bool> ShowCheckForSaveDialog()        
        {
            // Check if there are unsaved settings
            if (CanSave)
            {
                var values = new List<SelectionDialogItem>()
                {
                    new SelectionDialogItem(DialogSelection.Save),
                    new SelectionDialogItem(DialogSelection.ContinueWithoutSaving),
                    new SelectionDialogItem(DialogSelection.Cancel)
                };

                var parameters = new SelectionDialogVMParameters(values, StatusMessages.Text_UnsavedChanges, null, false, false, SelectionStructure.Stack);
                // A false result, meaning the dialog was dismissed, is treated like Cancel, and
                // the caller stays on this view.
                if (await _navigationService.Navigate<SelectionDialogViewModel, SelectionDialogVMParameters>(parameters))
                {
                    // If yes, show dialog.
                    if (parameters.SelectedItem is DialogSelection selection)
                    {
                        switch (selection)
                        {
                            // Continue if can be saved, otherwise cancel
                            case DialogSelection.ContinueWithoutSaving:
                                break;

                            case DialogSelection.Save:
                                // There is no reload after saving, because the caller is about to
                                // navigate away.
                                Save(false);
                                break;

                            default:
                                return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }

            }
            // When CanSave is false there is nothing unsaved, so the caller may leave without any
            // prompt.
            return true;
        }

        /// <summary>
        ///     Saves the currently loaded settings. If <paramref name="reLoadSettings"/> is <c>true</c>, also reloads the settings from the settings file and creates new ViewModels.
        /// </summary>
        /// <param name="reLoadSettings">Configures if the currently loaded settings or reloaded from file. (<c>True</c>: Reload, <c>False</c>: Don't reload)</param>
        private async void Save(bool reLoadSettings = false)
        {
            _dialogService.ShowBusyDialog(UIText.Label_Saving);
            // The busy dialog is closed only after the write completes, so the success
            // notification follows the save.
            await SettingsHelper.SaveApplicationSettingAsync(LoadedSettings.Settings);
            _dialogService.CloseBusyDialog();
            string successMessage = string.Format(StatusMessages.FormatText_SaveSuccess, UIText.Label_Settings);
            _notificationService.ShowNotification(NotificationSeverity.Info, successMessage, 5);

            if (reLoadSettings)
            {
                // Reloading after a save rebuilds BackupSettings and LoadedSettings from the file
                // just written, so Undo restores the saved state rather than the state loaded
                // earlier.
                LoadSettingsWithBusyDialog();
            }

        }
        #endregion

        #region Events

        /// <summary>
        ///     Event handler is invoked when the <see cref="LoadedSettings"/> <see cref="DeviceSettingsViewModel.IsChanged"/> property changed.
        /// </summary>
        private void LoadedSettingsIsChangedChanged(object? sender, EventArgs e)
        {
            // All three handlers derive CanSave from IsChanged, so edits, Undo and Reset keep the
            // Save button and the unsaved-changes prompt in step.
            CanSave = LoadedSettings.IsChanged;
        }

        /// <summary>
        ///     Event handler is invoked when the <see cref="LoadedSettings"/> <see cref="DeviceSettingsViewModel.BackupRestoredEvent"/> is fired.
        /// </summary>
        private void LoadedSettingsBackupRestored(object? sender, EventArgs e)
        {
            CanSave = LoadedSettings.IsChanged;
        }

        /// <summary>
        ///     Event handler is invoked when the <see cref="LoadedSettings"/> <see cref="DeviceSettingsViewModel.DefaultRestoredEvent"/> is fired.
        /// </summary>
        private void LoadedSettingsDefaultRestored(object? sender, EventArgs e)
        {
            CanSave = LoadedSettings.IsChanged;
        }
        #endregion


        public void ActivateLoadImage()
        {
            _deviceManager.ActivateLoadImage();
        }

        private void DeviceManagerStatusChanged(object sender, EventArgs e)
        {
            string message = EnumHelper.DeviceManagerStatusToString(_deviceManager.CurrentStatus);
            // The status text is upper-cased before it is shown as the busy dialog title.
            _dialogService.UpdateBusyDialogTitle(message.ToUpper());
        }

    }
}
