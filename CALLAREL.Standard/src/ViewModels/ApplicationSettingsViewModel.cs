using CALLAREL.DataModel.Serializables.Settings.Base;
using System.Globalization;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using JALDATIX.Standard.Mvx.ViewModels;
using JALDATIX.Standard.Services;
using CALLAREL.Standard.Services;
using JALDATIX.Standard.Extensions;
using JALDATIX.Standard.Helpers;
using EnumHelper = JALDATIX.Standard.Helpers.EnumHelper;
using Newtonsoft.Json;
using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.DataModel.Serializables.Settings;
using CALLAREL.Localization;
using CALLAREL.Standard.Definitions.Constants;
using CALLAREL.Standard.Definitions.Enums;
using CALLAREL.Standard.Helpers;
using CALLAREL.Standard.ViewModels.Serializables.Settings;
using MvvmCross;

namespace CALLAREL.Standard.ViewModels;

public partial class ApplicationSettingsViewModel:MvxViewModel
{

    #region Private Fields

    /// <summary>
    /// The _settings service.
    /// </summary>
    private readonly ISettingsService _settingsService;

    /// <summary>
    /// The _notification service.
    /// </summary>
    private readonly INotificationService _notificationService;

    /// <summary>
    /// The _file dialog service.
    /// </summary>
    private readonly IFileDialogService _fileDialogService;

    /// <summary>
    /// The _ui service.
    /// </summary>
    private readonly IUIService _uiService;

    /// <summary>
    /// The _dialog service.
    /// </summary>
    private readonly ISCSDialogService _dialogService;

    /// <summary>
    /// The _system interface service.
    /// </summary>
    private readonly ISystemInterfaceService _systemInterfaceService;

    /// <summary>
    /// The _last backup folder.
    /// </summary>
    private string _lastBackupFolder;

    /// <summary>
    /// The _navigation service.
    /// </summary>
    private readonly IMvxNavigationService _navigationService;

    /// <summary>
    /// The _current language.
    /// </summary>
    private CultureInfo _currentLanguage;

    /// <summary>
    /// The _is advanced settings active.
    /// </summary>
    private bool _isAdvancedSettingsActive;

    /// <summary>
    /// The _can save.
    /// </summary>
    private bool _canSave;

    /// <summary>
    /// The _backup settings.
    /// </summary>
    private List<ApplicationSettingsBase> _backupSettings;

    /// <summary>
    /// The _loaded settings.
    /// </summary>
    private List<ApplicationSettingsViewModelBase> _loadedSettings;

    #endregion

    #region Properties

    /// <summary>
    /// Gets the navigation service.
    /// </summary>
    /// <value> The navigation service. </value>
    public IMvxNavigationService NavigationService
    {

        // Exposed so views and dialogs opened from this screen can navigate without resolving the
        // service themselves.
        get { return _navigationService; }

    }

    /// <summary>
    /// Gets or sets the current language.
    /// </summary>
    /// <value> The current language. </value>
    public CultureInfo CurrentLanguage
    {

        // Null until Prepare finds a stored language name; ChangeLanguageCommand and
        // OpenLicenseManagerCommand read it without a null check.
        get { return _currentLanguage; }

        set { SetProperty(ref _currentLanguage, value); }

    }

    /// <summary>
    /// Gets or sets a value indicating whether this instance is advanced settings active.
    /// </summary>
    /// <value><c>true</c> if this instance is advanced settings active; otherwise, <c>false</c>.</value>
    public bool IsAdvancedSettingsActive
    {

        get { return _isAdvancedSettingsActive; }

        set
        {

            // Skips equal values so reassigning the same flag writes nothing to the settings
            // service.
            if(value != _isAdvancedSettingsActive)
            {

                SetProperty(ref _isAdvancedSettingsActive, value);

                // Persisted at once through the settings service, outside the Save flow, so
                // toggling this flag never sets CanSave.
                _settingsService.SetSetting(Setting.IsAdvancedSettingsActive, value);

            }

        }

    }

    /// <summary>
    /// Gets or sets a value indicating whether this instance can save.
    /// </summary>
    /// <value><c>true</c> if this instance can save; otherwise, <c>false</c>.</value>
    public bool CanSave
    {

        get { return _canSave; }

        // True while any loaded settings view model reports IsChanged; reset to false after every
        // load.
        set { SetProperty(ref _canSave, value); }

    }

    /// <summary>
    /// Gets or sets the backup settings.
    /// </summary>
    /// <value> The backup settings. </value>
    public List<ApplicationSettingsBase> BackupSettings
    {

        // Holds a second, separately loaded copy of the settings, kept untouched while the user
        // edits LoadedSettings.
        get { return _backupSettings; }

        set { SetProperty(ref _backupSettings, value); }

    }

    /// <summary>
    /// Gets or sets the loaded settings.
    /// </summary>
    /// <value> The loaded settings. </value>
    public List<ApplicationSettingsViewModelBase> LoadedSettings
    {

        get { return _loadedSettings; }

        set
        {

            // The section properties are computed from this list, so each must be raised here or
            // bindings keep showing the old objects.
            SetProperty(ref _loadedSettings, value);

            RaisePropertyChanged(() => GeneralSettings);
            RaisePropertyChanged(() => ConcernSettings);
            RaisePropertyChanged(() => LayoutSettings);
            RaisePropertyChanged(() => DeviceSettings);
            RaisePropertyChanged(() => AnalysisSettings);
            RaisePropertyChanged(() => InterpretationSettings);
            RaisePropertyChanged(() => ProductSettings);
        }

    }

    /// <summary>
    /// Gets the general settings.
    /// </summary>
    /// <value> The general settings. </value>
    public GeneralSettingsViewModel GeneralSettings
    {

        // Looks the section up in LoadedSettings by type; before the first load the list is null.
        get { return Get<GeneralSettingsViewModel>(LoadedSettings); }

    }

    /// <summary>
    /// Gets the concern settings.
    /// </summary>
    /// <value> The concern settings. </value>
    public ConcernSettingsViewModel ConcernSettings
    {

        get { return Get<ConcernSettingsViewModel>(LoadedSettings); }

    }

    /// <summary>
    /// Gets the layout settings.
    /// </summary>
    /// <value> The layout settings. </value>
    public LayoutSettingsViewModel LayoutSettings
    {

        get { return Get<LayoutSettingsViewModel>(LoadedSettings); }

    }

    /// <summary>
    /// Gets the device settings.
    /// </summary>
    /// <value> The device settings. </value>
    public DeviceSettingsViewModel DeviceSettings
    {

        get { return Get<DeviceSettingsViewModel>(LoadedSettings); }

    }

    /// <summary>
    /// Gets the analysis settings.
    /// </summary>
    /// <value> The analysis settings. </value>
    public AnalysisSettingsViewModel AnalysisSettings
    {

        get { return Get<AnalysisSettingsViewModel>(LoadedSettings); }

    }

    /// <summary>
    /// Gets the interpretation settings.
    /// </summary>
    /// <value> The interpretation settings. </value>
    public InterpretationSettingsViewModel InterpretationSettings
    {

        get { return Get<InterpretationSettingsViewModel>(LoadedSettings); }

    }

    /// <summary>
    /// Gets the product settings.
    /// </summary>
    /// <value> The product settings. </value>
    public ProductSettingsViewModel ProductSettings
    {

        get { return Get<ProductSettingsViewModel>(LoadedSettings); }

    }

    public bool UseProducts
    {

        // Fixed to true, so product options are always shown.
        get { return true; }

    }

    #endregion

    #region Commands

    /// <summary>
    /// Gets the navigate back command.
    /// </summary>
    /// <value> The navigate back command. </value>
    public IMvxCommand NavigateBackCommand => new MvxCommand(async void () =>
    {

        // Check for unsaved changes
        if(await CloseWithoutSaving())
        {

            // Navigate back
            await _navigationService.Navigate<HomeViewModel>();

        }

    });

    /// <summary>
    /// Gets the save command.
    /// </summary>
    /// <value> The save command. </value>
    public IMvxCommand SaveCommand => new MvxCommand(() => Save(true));

    /// <summary>
    /// Gets the show information command.
    /// </summary>
    /// <value> The show information command. </value>
    public IMvxCommand ShowInformationCommand => new MvxCommand(async void () =>
    {

        // Build the dialog parameters
        ApplicationInfoDialogVMParameters applicationInfoParameters = new(ApplicationConstants.APPLICATION_NAME, ApplicationConstants.COPYRIGHTYEAR_CURRENT, UIText.Label_Database, UIText.Label_CheckForUpdates, UIText.Label_ServiceInYourCountry, UIText.Label_GetHelpOnline, UIText.Label_SystemInformation, UIText.FormatLabel_DriverNotFound, UIText.FormatLabel_Driver, ApplicationConstants.APPLICATION_VERSION, ApplicationConstants.DATABASE_VERSION, true);

        // Show dialog
        await _navigationService.Navigate<ApplicationInfoDialogViewModel, ApplicationInfoDialogVMParameters>(applicationInfoParameters).ConfigureAwait(false);

    });

    /// <summary>
    /// Gets the open license manager command.
    /// </summary>
    /// <value> The open license manager command. </value>
    public IMvxCommand OpenLicenseManagerCommand => new MvxCommand(() =>
    {

        // Resolved from the container on each use rather than injected; passes the current
        // language so the licence check shows in it.
        Mvx.IoCProvider!.Resolve<ILicensingService<AuthenticatedModules>>().CheckLicense(true, FileStructureHelper.LicenseFolder, FileStructureHelper.LogFolder, ApplicationConstants.LICENSE_PARAMETERS, ApplicationConstants.MUTEX_NAME, ApplicationConstants.PUBLIC_KEY, CurrentLanguage, false);

    });

    /// <summary>
    /// Gets the navigate configure rest api command.
    /// </summary>
    /// <value> The navigate configure rest api command. </value>
    public IMvxCommand NavigateConfigureRestApiCommand => new MvxCommand(() => { });

    /// <summary>
    /// Gets the navigate device manager command.
    /// </summary>
    /// <value> The navigate device manager command. </value>
    public IMvxCommand NavigateDeviceManagerCommand => new MvxCommand(async void () =>
    {

        // Check for unsaved changes
        if(await CloseWithoutSaving().ConfigureAwait(false))
            await _navigationService.Navigate<DeviceManagerViewModel>().ConfigureAwait(false);

    });

    /// <summary>
    /// Gets the navigate interpretation manager command.
    /// </summary>
    /// <value> The navigate interpretation manager command. </value>
    public IMvxCommand NavigateInterpretationManagerCommand => new MvxCommand(async void () =>
    {

        // Check for unsaved changes
        if(await CloseWithoutSaving().ConfigureAwait(false))
            await _navigationService.Navigate<InterpretationManagerViewModel>().ConfigureAwait(false);

    });

    /// <summary>
    /// Gets the navigate product manager command.
    /// </summary>
    /// <value> The navigate product manager command. </value>
    public IMvxCommand NavigateProductManagerCommand => new MvxCommand(async void () =>
    {

        // Check for unsaved changes
        if(await CloseWithoutSaving().ConfigureAwait(false))
            await _navigationService.Navigate<ProductManagerViewModel>().ConfigureAwait(false);

    });

    /// <summary>
    /// Gets the change language command.
    /// </summary>
    /// <value> The change language command. </value>
    public IMvxCommand ChangeLanguageCommand => new MvxCommand(async void () =>
    {

        #region Language Selection

        // Rebuilt on every open from the compatible culture names; an invalid name throws
        // CultureNotFoundException inside an async void handler.
        List<CultureInfo> cultures = new();

        // Convert culture id to culture
        foreach(string cultureName in ApplicationConstants.COMPATIBLE_CULTURES)
        {

            cultures.Add(new CultureInfo(cultureName));

        }

        // Show Dialog
        SelectLanguageDialogVMParameters selectLanguageDialogVMParameters = new(cultures);
        // The dialog writes its choice back into the parameters object, so it is read from there
        // once the dialog returns.
        bool languageSelected = await _navigationService.Navigate<SelectLanguageDialogViewModel, SelectLanguageDialogVMParameters>(selectLanguageDialogVMParameters).ConfigureAwait(false);

        if(languageSelected)
        {
            // Compares NativeName so picking the active language again changes nothing and shows
            // no restart notice; CurrentLanguage must not be null here.
            if((selectLanguageDialogVMParameters.SelectedLanguage != null)
                && (CurrentLanguage.NativeName != selectLanguageDialogVMParameters.SelectedLanguage.NativeName))
            {

                // Update selected language
                CurrentLanguage = selectLanguageDialogVMParameters.SelectedLanguage;

                // Notify the culture service
                Mvx.IoCProvider!.Resolve<ICultureService>().ChangeUICulture(selectLanguageDialogVMParameters.SelectedLanguage);

                // Save Change
                SaveChangedLanguageToSettings();

                // Add selection items for dialog
                List<SelectionDialogItem> selectionItems = new()
                {

                    new SelectionDialogItem(DialogSelection.Ok)

                };

                // Build the dialog parameters
                SelectionDialogVMParameters selectionDialogVMParameters = new(selectionItems, StatusMessages.Text_LanguageChangeRestart);

                // Show dialog
                await _navigationService.Navigate<SelectionDialogViewModel, SelectionDialogVMParameters>(selectionDialogVMParameters).ConfigureAwait(false);

            }
        }

        #endregion

    });

    /// <summary>
    /// Gets the change privacy policy command.
    /// </summary>
    /// <value> The change privacy policy command. </value>
    public IMvxCommand ChangePrivacyPolicyCommand => new MvxCommand(async void () =>
    {

        // Add selection items for dialog
        List<SelectionDialogItem> selectionItems = new()
        {

            new SelectionDialogItem(DialogSelection.InputUrl),
            new SelectionDialogItem(DialogSelection.SelectFile),
            new SelectionDialogItem(DialogSelection.Cancel)

        };

        // SelectedItem is filled in by the dialog; Cancel and any non-DialogSelection result fall
        // through with no change.
        SelectionDialogVMParameters selectionDialogVMParameters = new(selectionItems);
        bool isSelected = await _navigationService.Navigate<SelectionDialogViewModel, SelectionDialogVMParameters>(selectionDialogVMParameters).ConfigureAwait(false);

        if(isSelected)
        {

            if(selectionDialogVMParameters.SelectedItem is DialogSelection)
            {

                switch((DialogSelection)selectionDialogVMParameters.SelectedItem)
                {

                    case DialogSelection.InputUrl:
                        // Edited on one line here; the title and the institute info use
                        // several lines.
                        var dialogParameters = new TextEditorDialogVMParameters(GeneralSettings.PrivacyPolicyUrl);
                        if(await _navigationService.Navigate<TextEditorDialogViewModel, TextEditorDialogVMParameters>(dialogParameters).ConfigureAwait(false))
                        {
                            // A null ResultText keeps the previous URL; an empty string is still
                            // stored.
                            if(dialogParameters.ResultText != null)
                                GeneralSettings.PrivacyPolicyUrl = dialogParameters.ResultText;
                        }
                        break;

                    case DialogSelection.SelectFile:
                        FileDialogFilter filter = new(CALLAREL.Localization.UIText.Label_Document, new List<string>() { FileExtensions.EXTENSION_DOCUMENT_DOC, FileExtensions.EXTENSION_DOCUMENT_DOCX, FileExtensions.EXTENSION_DOCUMENT_RTF, FileExtensions.EXTENSION_DOCUMENT_PDF });
                        // A selected local document path is stored in the same field as a URL, so
                        // PrivacyPolicyUrl can hold either.
                        FileDialogPath? fileDialogPath = _fileDialogService.OpenFileDialog(UIText.Label_PrivacyPolicy, null, new List<FileDialogFilter> { filter });

                        if(fileDialogPath != null)
                        {

                            FileDialogPath path = fileDialogPath;
                            if(path.FullPath != null)
                                GeneralSettings.PrivacyPolicyUrl = path.FullPath;

                        }

                        break;

                }

            }

        }

    });

    /// <summary>
    /// Gets the test privacy policy command.
    /// </summary>
    /// <value> The test privacy policy command. </value>
    public IMvxCommand TestPrivacyPolicyCommand => new MvxCommand(() => _systemInterfaceService.OpenUrl(GeneralSettings.PrivacyPolicyUrl));

    /// <summary>
    /// Gets the change accent color command.
    /// </summary>
    /// <value> The change accent color command. </value>
    public IMvxCommand ChangeAccentColorCommand => new MvxCommand(async void () =>
    {

        // FromHtml needs a colour string it can parse; an invalid AccentColorCode throws before
        // the dialog opens.
        ColorPickerDialogVMParameters colorDialog = new(null, System.Drawing.ColorTranslator.FromHtml(LayoutSettings.AccentColorCode), CALLAREL.Localization.UIText.Label_Accept, UIText.Label_Cancel);

        if(await _navigationService.Navigate<ColorPickerDialogViewModel, ColorPickerDialogVMParameters>(colorDialog).ConfigureAwait(false))
        {

            if(colorDialog.SelectedColor != null)
            {

                // Save selected color
                LayoutSettings.AccentColorCode = System.Drawing.ColorTranslator.ToHtml(colorDialog.SelectedColor.Value);

                // Add selection items for dialog
                List<SelectionDialogItem> selectionItems = new()
                {

                    new SelectionDialogItem(DialogSelection.Ok)

                };

                // Build the dialog parameters
                SelectionDialogVMParameters selectionDialogVMParameters = new(selectionItems, StatusMessages.Text_ColorChangeRestart);

                // Show dialog
                await _navigationService.Navigate<SelectionDialogViewModel, SelectionDialogVMParameters>(selectionDialogVMParameters).ConfigureAwait(false);

            }

        }

    });

    /// <summary>
    /// Gets the change application title command.
    /// </summary>
    /// <value> The change application title command. </value>
    public IMvxCommand ChangeApplicationTitleCommand => new MvxCommand(async void () =>
    {

        // Show Dialog
        var dialogParameters = new TextEditorDialogVMParameters(LayoutSettings.ApplicationTitle, true);
        // Unlike the other text editors, this await has no ConfigureAwait(false), so the title is
        // set back on the captured context.
        if(await _navigationService.Navigate<TextEditorDialogViewModel, TextEditorDialogVMParameters>(dialogParameters))
        {
            if(dialogParameters.ResultText != null)
                LayoutSettings.ApplicationTitle = dialogParameters.ResultText;
        }

    });

    /// <summary>
    /// Gets the change eyecatcher video command.
    /// </summary>
    /// <value> The change eyecatcher video command. </value>
    public IMvxCommand ChangeEyecatcherVideoCommand => new MvxCommand(() =>
    {

        string videoDescription = string.Format(CALLAREL.Localization.UIText.FormatLabel_File, CALLAREL.Localization.UIText.Label_Video);
        string title = string.Format(CALLAREL.Localization.UIText.FormatLabel_Select, videoDescription);
        FileDialogFilter filter = new(videoDescription, new List<string>{FileExtensions.VIDEO_FILE_EXTENSION_MP4});
        FileDialogPath? selectedFile = _fileDialogService.OpenFileDialog(title, null, new List<FileDialogFilter> { filter });

        if(selectedFile != null)
        {

            FileDialogPath path = selectedFile;
            if(path.FullPath != null)
            {

                // The helper decides the stored path; the setting only changes when it reports
                // success.
                if(LayoutSettingsHelper.TrySetNewEyecatcherVideo(path.FullPath, out string? newEyecatcherVideoPath))
                {

                    LayoutSettings.EyecatcherVideoPath = newEyecatcherVideoPath;

                }

            }

        }

    });

    /// <summary>
    /// Gets the change logo command.
    /// </summary>
    /// <value> The change logo command. </value>
    public IMvxCommand ChangeLogoCommand => new MvxCommand(() =>
    {

        string imageDescription = string.Format(CALLAREL.Localization.UIText.FormatLabel_File, CALLAREL.Localization.UIText.Label_Image);
        string title = string.Format(CALLAREL.Localization.UIText.FormatLabel_Select, imageDescription);
        FileDialogFilter filter = new(imageDescription, new List<string>{FileExtensions.EXTENSION_IMAGE_BMP, FileExtensions.EXTENSION_IMAGE_PNG, FileExtensions.EXTENSION_IMAGE_JPG, FileExtensions.EXTENSION_IMAGE_JPEG, FileExtensions.EXTENSION_IMAGE_GIF});
        FileDialogPath? selectedFile = _fileDialogService.OpenFileDialog(title, null, new List<FileDialogFilter> { filter });

        if(selectedFile != null)
        {

            FileDialogPath path = selectedFile;
            if(path.FullPath != null)
            {

                // Only the path returned by the helper is stored, not the file the user picked.
                if(LayoutSettingsHelper.TrySetNewLogo(path.FullPath, out string? newLogoPath))
                {

                    LayoutSettings.LogoPath = newLogoPath;

                }

            }

        }

    });

    /// <summary>
    /// Gets the change institute info command.
    /// </summary>
    /// <value> The change institute info command. </value>
    public IMvxCommand ChangeInstituteInfoCommand => new MvxCommand(async void () =>
    {

        // Show Dialog
        var dialogParameters = new TextEditorDialogVMParameters(LayoutSettings.InstituteInfo, true);
        if(await _navigationService.Navigate<TextEditorDialogViewModel, TextEditorDialogVMParameters>(dialogParameters).ConfigureAwait(false))
        {
            if(dialogParameters.ResultText != null)
                LayoutSettings.InstituteInfo = dialogParameters.ResultText;
        }

    });

    /// <summary>
    /// Gets the change eyecatcher images command.
    /// </summary>
    /// <value> The change eyecatcher images command. </value>
    public IMvxCommand ChangeEyecatcherImagesCommand => new MvxCommand(() =>
    {

        string imageDescription = string.Format(CALLAREL.Localization.UIText.FormatLabel_FilesMultiple, CALLAREL.Localization.UIText.Label_Image);
        string title = string.Format(CALLAREL.Localization.UIText.FormatLabel_Select, imageDescription);
        FileDialogFilter filter = new(CALLAREL.Localization.UIText.Label_Images, new List<string>{FileExtensions.EXTENSION_IMAGE_BMP, FileExtensions.EXTENSION_IMAGE_PNG, FileExtensions.EXTENSION_IMAGE_JPG, FileExtensions.EXTENSION_IMAGE_JPEG, FileExtensions.EXTENSION_IMAGE_GIF});
        List<FileDialogPath>? selectedFiles = _fileDialogService.OpenMultiFileDialog(title, null, new List<FileDialogFilter> { filter });

        if(selectedFiles != null)
        {

            // An empty selection leaves the current image list as it is.
            if(selectedFiles.Count > 0)
            {

                List<string> warningMessages = new();
                List<string> newPictures = selectedFiles.Select(r => r.FullPath).ToList();

                // Any failure leaves the old list untouched; the warnings are collected but not
                // shown here.
                if(LayoutSettingsHelper.TrySetNewEyecatcherImages(newPictures, out warningMessages))
                {

                    // Stores the picked paths themselves, not paths returned by the helper.
                    LayoutSettings.EyecatcherImagePaths = newPictures;

                }

            }

        }

    });

    /// <summary>
    /// Gets the preview layout command.
    /// </summary>
    /// <value> The preview layout command. </value>
    public IMvxCommand PreviewLayoutCommand => new MvxCommand(() =>
    {

        LayoutPreviewDialogVMParameters layoutSettingsPreviewVMParameters = new(LayoutSettings);
        // Not awaited, so the command returns while the preview is still open; it gets the live
        // LayoutSettings, edits included.
        _navigationService.Navigate<LayoutPreviewDialogViewModel, LayoutPreviewDialogVMParameters>(layoutSettingsPreviewVMParameters);

    });

    /// <summary>
    /// Gets the change active skin concerns command.
    /// </summary>
    /// <value> The change active skin concerns command. </value>
    public IMvxCommand ChangeActiveSkinConcernsCommand => new MvxCommand(async void () =>
    {

        List<SkinConcern>? allSkinConcerns = EnumHelper.GetAllValues<SkinConcern>().ToList();
        List<SkinConcern>? selectedSkinConcerns = ConcernSettings.ShownConcerns;
        // A null result means the dialog was cancelled and the current selection is kept; the
        // argument 1 is passed the same way in every multi-selection command below.
        IEnumerable<SkinConcern>? result = await DialogHelper.PerformMultiSelectionDialogAsync(allSkinConcerns, selectedSkinConcerns, 1, null, Localization.UIText.Label_SkinConcerns).ConfigureAwait(false);
        if(result != null)
        {

            // Assigns a new list so the property setter runs and the section is marked changed.
            ConcernSettings.ShownConcerns = result.ToList();

        }

    });

    /// <summary>
    /// Gets the change active facial skin tour measurements command.
    /// </summary>
    /// <value> The change active facial skin tour measurements command. </value>
    public IMvxCommand ChangeActiveFacialSkinTourMeasurementsCommand => new MvxCommand(async void () =>
    {

        // Choices come from a fixed set of compatible analyses; stored values outside that set are
        // not offered.
        List<SkinAnalysisType>? allActiveFacialSkinTourMeasurements = ApplicationConstants.FACIALSKINTOUR_COMPATIBLE_ANALYSES.ToList();
        List<SkinAnalysisType>? selectedFacialSkinMeasurements = AnalysisSettings.UsedFacialSkinTourMeasurements;
        IEnumerable<SkinAnalysisType>? result = await DialogHelper.PerformMultiSelectionDialogAsync(allActiveFacialSkinTourMeasurements, selectedFacialSkinMeasurements, 1, null, Localization.UIText.Label_FacialSkinTour).ConfigureAwait(false);
        if(result != null)
        {

            AnalysisSettings.UsedFacialSkinTourMeasurements = result.ToList();

        }

    });

    /// <summary>
    /// Gets the change active face body measurement measurements command.
    /// </summary>
    /// <value> The change active face body measurement measurements command. </value>
    public IMvxCommand ChangeActiveFaceBodyMeasurementMeasurementsCommand => new MvxCommand(async void () =>
    {

        List<SkinAnalysisType>? allActiveFaceBodyMeasurementMeasurements = ApplicationConstants.FACEBODYMEASUREMENTS_COMPATIBLE_ANALYSES.ToList();
        List<SkinAnalysisType>? selectedFaceBodyMeasurementMeasurements = AnalysisSettings.UsedFaceBodyMeasurementMeasurements;
        IEnumerable<SkinAnalysisType>? result = await DialogHelper.PerformMultiSelectionDialogAsync(allActiveFaceBodyMeasurementMeasurements, selectedFaceBodyMeasurementMeasurements, 1, null, Localization.UIText.Label_FaceBodyMeasurements).ConfigureAwait(false);
        if(result != null)
        {

            AnalysisSettings.UsedFaceBodyMeasurementMeasurements = result.ToList();

        }

    });

    /// <summary>
    /// Gets the change active visioface measurements command.
    /// </summary>
    /// <value> The change active visioface measurements command. </value>
    public IMvxCommand ChangeActiveVisiofaceMeasurementsCommand => new MvxCommand(async void () =>
    {

        List<SkinAnalysisType>? allActiveVisiofaceMeasurements = ApplicationConstants.VISIOFACE_COMPATIBLE_ANALYSES.ToList();
        List<SkinAnalysisType>? selectedVisiofaceMeasurements = AnalysisSettings.UsedVisiofaceMeasurements;
        IEnumerable<SkinAnalysisType>? result = await DialogHelper.PerformMultiSelectionDialogAsync(allActiveVisiofaceMeasurements, selectedVisiofaceMeasurements, 1, null, Localization.UIText.Label_ActiveMeasurements).ConfigureAwait(false);
        if(result != null)
        {

            AnalysisSettings.UsedVisiofaceMeasurements = result.ToList();

        }

    });

    /// <summary>
    /// Gets the change active analysis explanations command.
    /// </summary>
    /// <value> The change active analysis explanations command. </value>
    public IMvxCommand ChangeActiveAnalysisExplanationsCommand => new MvxCommand(async void () =>
    {

        // Choices are built at run time from the distinct analysis explanations.
        List<SkinAnalysisType>? allExplanations = SettingsHelper.GetAllDistinctAnalysisExplanations();
        List<SkinAnalysisType>? selectedExplanations = AnalysisSettings.ShownAnalysisExplanations;
        IEnumerable<SkinAnalysisType>? result = await DialogHelper.PerformMultiSelectionDialogAsync(allExplanations, selectedExplanations, 1, null, Localization.UIText.Label_AnalysisExplanations).ConfigureAwait(false);
        if(result != null)
        {

            AnalysisSettings.ShownAnalysisExplanations = result.ToList();

        }

    });

    /// <summary>
    /// Gets the change active interpretations command.
    /// </summary>
    /// <value> The change active interpretations command. </value>
    public IMvxCommand ChangeActiveInterpretationsCommand => new MvxCommand(async void () =>
    {

        List<SkinTypeInterpretation>? allInterpretations = SettingsHelper.GetAllDistinctInterpretations();
        List<SkinTypeInterpretation>? selectedInterpretations = AnalysisSettings.ShownInterpretations;
        IEnumerable<SkinTypeInterpretation>? result = await DialogHelper.PerformMultiSelectionDialogAsync(allInterpretations, selectedInterpretations, 1, null, Localization.UIText.Label_Interpretations).ConfigureAwait(false);
        if(result != null)
        {

            AnalysisSettings.ShownInterpretations = result.ToList();

        }

    });

    /// <summary>
    /// Gets the general settings to default command.
    /// </summary>
    /// <value> The general settings to default command. </value>
    public IMvxCommand GeneralSettingsToDefaultCommand => new MvxCommand(() =>
    {

        GeneralSettings.ResetToDefault();

    });

    /// <summary>
    /// Gets the export layout settings command.
    /// </summary>
    /// <value> The export layout settings command. </value>
    public IMvxCommand ExportLayoutSettingsCommand => new MvxCommand(() =>
    {

        // Show dialog 
        string title = string.Format(CALLAREL.Localization.UIText.FormatLabel_Export, CALLAREL.Localization.UIText.Label_Layout);
        FileDialogFilter filter = new(CALLAREL.Localization.UIText.Label_Archive, new List<string>() { FileExtensions.FILE_EXTENSION_ZIP });
        // A null FullPath reaches the export unchecked.
        FileDialogPath? selectedFile = _fileDialogService.SaveFileDialog(title, null, null, new List<FileDialogFilter> { filter });

        if(selectedFile != null)
        {

            FileDialogPath path = selectedFile;
            // Works from the current in-memory layout, so unsaved edits are exported too.
            if(ExportLayoutSettings(path.FullPath))
                _notificationService.ShowNotification(NotificationSeverity.Success, CALLAREL.Localization.StatusMessages.Text_ExportSuccess, 5);
            else
                _notificationService.ShowNotification(NotificationSeverity.Warning, CALLAREL.Localization.StatusMessages.Text_ExportError, 5);

        }

    });

    /// <summary>
    /// Gets the import layout settings command.
    /// </summary>
    /// <value> The import layout settings command. </value>
    public IMvxCommand ImportLayoutSettingsCommand => new MvxCommand(() =>
    {

        // Show dialog 
        string title = string.Format(CALLAREL.Localization.UIText.FormatLabel_Import, CALLAREL.Localization.UIText.Label_Layout);
        FileDialogFilter filter = new(CALLAREL.Localization.UIText.Label_Archive, new List<string>() { FileExtensions.FILE_EXTENSION_ZIP });
        FileDialogPath? selectedFile = _fileDialogService.OpenFileDialog(title, null, new List<FileDialogFilter> { filter });

        if(selectedFile != null)
        {

            FileDialogPath path = selectedFile;
            // Null means the archive could not be read as layout settings; the user gets a warning
            // and nothing changes.
            LayoutSettings? importedLayoutSettings = LayoutSettingsHelper.TryImportFromArchive(path.FullPath);
            if(importedLayoutSettings != null)
            {

                // Replaces the values in the existing view model so bindings and change handlers
                // stay in place; the result still needs saving.
                LayoutSettings.ReplaceSettings(importedLayoutSettings);
                _notificationService.ShowNotification(NotificationSeverity.Success, CALLAREL.Localization.StatusMessages.Text_ImportSuccess, 5);

            }
            else
                _notificationService.ShowNotification(NotificationSeverity.Warning, CALLAREL.Localization.StatusMessages.Text_ImportError, 5);

        }

    });

    /// <summary>
    /// Gets the change product server access code command.
    /// </summary>
    /// <value> The change product server access code command. </value>
    public IMvxCommand ChangeProductServerAccessCodeCommand => new MvxCommand(async void () =>
    {

        // Show Dialog
        var dialogParameters = new TextEditorDialogVMParameters(ProductSettings.OnlineUpdateAccessCode);
        // The access code is stored as entered; a null ResultText keeps the old one.
        if(await _navigationService.Navigate<TextEditorDialogViewModel, TextEditorDialogVMParameters>(dialogParameters).ConfigureAwait(false))
        {
            if(dialogParameters.ResultText != null)
                ProductSettings.OnlineUpdateAccessCode = dialogParameters.ResultText;
        }

    });

    /// <summary>
    /// Gets the update products command.
    /// </summary>
    /// <value> The update products command. </value>
    public IMvxCommand UpdateProductsCommand => new MvxCommand(async void () => await Mvx.IoCProvider!.Resolve<IProductUpdateService>().PerformProductUpdatesAsync(true).ConfigureAwait(false));

    /// <summary>
    /// Gets the export settings command.
    /// </summary>
    /// <value> The export settings command. </value>
    public IMvxCommand ExportSettingsCommand => new MvxCommand<ApplicationSettingsViewModelBase>(settingsSection =>
    {

        // Show dialog 
        string title = string.Format(CALLAREL.Localization.UIText.FormatLabel_Export, CALLAREL.Localization.UIText.Label_ApplicationSettings);
        FileDialogFilter filter = new(CALLAREL.Localization.UIText.Label_ApplicationSettings, new List<string>() { FileExtensions.FILE_EXTENSION_JSON });
        FileDialogPath? selectedFile = _fileDialogService.SaveFileDialog(title, null, null, new List<FileDialogFilter> { filter });

        if(selectedFile != null)
        {

            FileDialogPath path = selectedFile;

            // Serializes only the passed section's Settings; the command parameter must not be
            // null.
            string jsonSettings = JsonConvert.SerializeObject(settingsSection.Settings);

            // Overwrites any file at the chosen path; IO errors are not caught here.
            File.WriteAllText(path.FullPath, jsonSettings);

        }

    });

    #endregion

    #region Constructor

    /// <summary>
    /// Initializes a new instance of the <see cref="ApplicationSettingsViewModel"/> class.
    /// </summary>
    /// <param name="navigationService"> The navigation service.</param>
    /// <param name="settingsService"> The settings service. </param>
    /// <param name="notificationService"> The notification service. </param>
    /// <param name="dialogService"> The dialog service. </param>
    /// <param name="fileDialogService"> The file dialog service. </param>
    /// <param name="uiService"> The UI Service. </param>
    /// <param name="systemInterfaceService"> The System Interface Service. </param>
    public ApplicationSettingsViewModel(IMvxNavigationService navigationService, ISettingsService settingsService, INotificationService notificationService, ISCSDialogService dialogService, IFileDialogService fileDialogService, IUIService uiService, ISystemInterfaceService systemInterfaceService)
    {

        // Every dependency is checked at construction so a missing registration fails here, not
        // later in a command.
        _navigationService = navigationService ?? throw new ArgumentNullException(nameof(navigationService));
        _settingsService = settingsService ?? throw new ArgumentNullException(nameof(settingsService));
        _notificationService = notificationService ?? throw new ArgumentNullException(nameof(notificationService));
        _dialogService = dialogService ?? throw new ArgumentNullException(nameof(dialogService));
        _fileDialogService = fileDialogService ?? throw new ArgumentNullException(nameof(fileDialogService));
        _uiService = uiService ?? throw new ArgumentNullException(nameof(uiService));
        _systemInterfaceService = systemInterfaceService ?? throw new ArgumentNullException(nameof(systemInterfaceService));

    }

    #endregion

    #region Override

    /// <summary>
    /// Prepares this instance.
    /// </summary>
    public override void Prepare()
    {

        // Get culture by stored name 
        if(_settingsService.GetSetting(Setting.Language) is string name)
        {

            // The stored name must be a valid culture name or the constructor throws; any other
            // stored type leaves CurrentLanguage unset.
            CultureInfo cultureInfo = new(name);
            CurrentLanguage = cultureInfo;

        }

        // Get is advanced settings active
        if(_settingsService.GetSetting(Setting.IsAdvancedSettingsActive) is bool isAdvancedSettingsActive)
        {

            // Runs through the setter, which writes the same value back only if it differs from
            // the default false.
            IsAdvancedSettingsActive = isAdvancedSettingsActive;

        }

    }

    /// <summary>
    /// Initializes this instance.
    /// </summary>
    /// <returns></returns>
    public override Task Initialize()
    {

        return base.Initialize();

    }

    /// <summary>
    /// Views the appeared.
    /// </summary>
    public override void ViewAppeared()
    {

        // Settings are reloaded every time the view appears, so returning from a manager screen
        // shows fresh values and drops unsaved edits.
        base.ViewAppeared();

        // Load the settings
        LoadSettings();

        // Load the last backup folder
        LoadBackupFolder();

    }

    #endregion

    #region Event Handler

    /// <summary>
    /// Handles the changes in Settings
    /// </summary>
    private void SettingIsChangedHandler(object sender, EventArgs e)
    {
        // Recomputed over all sections, so CanSave stays true while any one section still has
        // changes.
        CanSave = LoadedSettings.Any(r => r.IsChanged);
    }

    /// <summary>
    /// Handles the error in settings
    /// </summary>
    private void SettingHasErrorHandler(object sender, SettingsErrorEventArgs args)
    {

        // Only known error types get a message; others leave it null and show nothing.
        string message = null;

        // Check all possible cases:
        switch(args.Error)
        {

            case SettingsError.CannotDeactivateLastAnalysis:

                // Reads, for example, that at least 1 analysis must be activated.
                message = string.Format(Localization.StatusMessages.FormatText_AtLeastNumberActivated, 1, Localization.UIText.Label_Analysis);
                break;

            default:
                break;

        }

        if(!String.IsNullOrWhiteSpace(message))
        {

            _notificationService.ShowNotification(NotificationSeverity.Warning, message, 5);

        }
    }

    #endregion

    #region Helper

    /// <summary>
    /// Saves the loaded settings.
    /// </summary>
    /// <param name="reloadSettings"> If set to <c>true</c> the settings are loaded again after saving. </param>
    private async void Save(bool reloadSettings)
    {

        // async void: callers cannot await it, so the save is still running when they move on.
        _dialogService.ShowBusyDialog(UIText.Label_Saving);

        // Save all settings
        await SettingsHelper.SaveApplicationSettingsAsync(LoadedSettings.Select(r => r.Settings));

        _dialogService.CloseBusyDialog();

        // Notify the user
        string message = string.Format(StatusMessages.FormatText_SaveSuccess, UIText.Label_Settings);
        _notificationService.ShowNotification(NotificationSeverity.Success, message, 5);

        // Reloading gives fresh view models with IsChanged cleared, which also resets CanSave.
        if(reloadSettings)
            LoadSettings();

    }

    /// <summary>
    /// Loads the settings and registers the change handlers.
    /// </summary>
    private async void LoadSettings()
    {

        // Unregister from the previous settings
        if(LoadedSettings != null)
        {

            // Handlers are removed first so old view models no longer update CanSave or raise
            // warnings.
            foreach(ApplicationSettingsViewModelBase settings in LoadedSettings)
            {

                settings.IsChangedChanged -= SettingIsChangedHandler;
                settings.ErrorEvent -= SettingHasErrorHandler;

            }

        }

        _dialogService.ShowBusyDialog(UIText.Label_PleaseWait);

        // Keep an unchanged copy of the settings
        BackupSettings = await SettingsHelper.LoadAllApplicationSettingsAsync().ConfigureAwait(false);

        // Load the settings to edit
        List<ApplicationSettingsBase> applicationSettings = await SettingsHelper.LoadAllApplicationSettingsAsync();
        // The setter raises change notifications for every section property.
        LoadedSettings = ApplicationSettingsViewModelFactory.GetViewModels(applicationSettings);

        _dialogService.CloseBusyDialog();

        // Register to the loaded settings
        foreach(ApplicationSettingsViewModelBase settings in LoadedSettings)
        {

            // Handlers are attached only after loading, so events raised while building the view
            // models are not handled here.
            settings.IsChangedChanged += SettingIsChangedHandler;
            settings.ErrorEvent += SettingHasErrorHandler;

        }

        // Set last, after handlers exist, so a freshly loaded screen never offers to save.
        CanSave = false;

    }

    /// <summary>
    /// Backs up the eyecatcher video and stores the backup path.
    /// </summary>
    private void LoadBackupFolder()
    {

        string eyecatcherVideoPath = FileStructureHelper.EyecatcherVideoFileNamePath;
        if(File.Exists(eyecatcherVideoPath))
        {

            // Overwrites an existing backup; only the backup path is kept.
            FileHelper.TryCopyFile(eyecatcherVideoPath, FileStructureHelper.BackupFolder, out string backupPath, null, true);
            _lastBackupFolder = backupPath;

        }

    }

    /// <summary>
    /// Exports the layout settings with their files into an archive.
    /// </summary>
    /// <param name="archivePath"> The archive path. </param>
    /// <returns><c>true</c> if the archive was written; otherwise, <c>false</c>.</returns>
    private bool ExportLayoutSettings(string archivePath)
    {

        // Work on a copy, the file paths get replaced by file names
        LayoutSettings exportSettings = DeepCopyByExpressionTrees.DeepCopy(LayoutSettings.Settings, null);
        // A unique subfolder in the temp folder keeps exports from mixing files.
        string exportFolder = FileStructureHelper.CombineIfNotCreate(FileStructureHelper.TempFolder, FileHelper.GetUniquePathsafeShortName(false, null, null, null));
        string settingsFilePath = Path.Combine(exportFolder, FileSystemConstants.LAYOUT_SETTINGS_FILENAME);

        // Logo
        if(File.Exists(exportSettings.LogoPath))
        {

            string logoFileName = Path.GetFileName(exportSettings.LogoPath);
            File.Copy(exportSettings.LogoPath, Path.Combine(exportFolder, logoFileName), true);
            // Stored as a bare name relative to the archive root; a missing file becomes null.
            exportSettings.LogoPath = logoFileName;

        }
        else
            exportSettings.LogoPath = null;

        // Eyecatcher video
        if(File.Exists(exportSettings.EyecatcherVideoPath))
        {

            string videoFileName = Path.GetFileName(exportSettings.EyecatcherVideoPath);
            File.Copy(exportSettings.EyecatcherVideoPath, Path.Combine(exportFolder, videoFileName), true);
            exportSettings.EyecatcherVideoPath = videoFileName;

        }
        else
            exportSettings.EyecatcherVideoPath = null;

        // Eyecatcher images
        if(exportSettings.EyecatcherImagePaths != null && exportSettings.EyecatcherImagePaths.Any())
        {

            List<string> imageFileNames = new();
            foreach(string imagePath in exportSettings.EyecatcherImagePaths)
            {

                if(File.Exists(imagePath))
                {

                    // Two images with the same file name overwrite each other in the folder, yet
                    // both names stay in the list.
                    string imageFileName = Path.GetFileName(imagePath);
                    File.Copy(imagePath, Path.Combine(exportFolder, imageFileName), true);
                    imageFileNames.Add(imageFileName);

                }

            }

            // Missing images are dropped; if none remain the list becomes null, not empty.
            exportSettings.EyecatcherImagePaths = imageFileNames.Any() ? imageFileNames : null;

        }
        else
            exportSettings.EyecatcherImagePaths = null;

        // Write the settings and pack the folder
        string jsonSettings = JsonConvert.SerializeObject(exportSettings);
        File.WriteAllText(settingsFilePath, jsonSettings);

        // The result of the archive service is the method's result; the temp folder stays in
        // place.
        return Mvx.IoCProvider!.Resolve<IArchiveService>().SaveFilesInArchive(exportFolder, archivePath);

    }

    /// <summary>
    /// Save changed language
    /// </summary>
    private void SaveChangedLanguageToSettings()
    {
        // Stores the culture name, e.g. "de-DE", the form Prepare reads back.
        _settingsService.SetSetting(Setting.Language, _currentLanguage.Name);
    }

    /// <summary>
    /// Closes the without saving.
    /// </summary>
    /// <returns></returns>
    private async Task<bool> CloseWithoutSaving()
    {

        // Without unsaved changes there is nothing to ask, and navigation goes ahead.
        if(CanSave)
        {

            // Create dialog selectable items
            List<SelectionDialogItem> selectionDialogItems = new()
                                                             {

                                                                 new SelectionDialogItem(DialogSelection.Save), new SelectionDialogItem(DialogSelection.ContinueWithoutSaving), new SelectionDialogItem(DialogSelection.Cancel)

                                                             };

            //Build the dialog parameters
            SelectionDialogVMParameters selectionDialogVMParameters = new(selectionDialogItems, StatusMessages.Text_UnsavedChanges);

            // Show dialog
            if(await _navigationService.Navigate<SelectionDialogViewModel, SelectionDialogVMParameters>(selectionDialogVMParameters).ConfigureAwait(false))
            {

                object? selectedItem = selectionDialogVMParameters.SelectedItem;
                if(selectedItem is DialogSelection)
                {
                    switch((DialogSelection)selectedItem)
                    {

                        case DialogSelection.Save:
                            // Not awaited, so navigation goes ahead while saving runs; false skips
                            // the reload.
                            Save(false);
                            break;

                        case DialogSelection.ContinueWithoutSaving:
                            // Navigation goes ahead; the next ViewAppeared reloads from storage.
                            DiscardSettingsChanges();
                            break;

                        case DialogSelection.Cancel:
                            return false;

                        default:
                            return false;

                    }

                }
                else return false;
            }
            else return false;

        }

        // True means the caller may leave this screen.
        return true;

    }

    /// <summary>
    /// Discards the settings changes.
    /// </summary>
    private void DiscardSettingsChanges()
    {
    }

    #endregion

}
