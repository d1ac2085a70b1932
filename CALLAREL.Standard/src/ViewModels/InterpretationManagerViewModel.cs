/*
 * Lets the user view and edit interpretation range configurations, filtered by category, parameter
 * and measure point. Each time the view appears, the settings are read from storage twice: once
 * into BackupSettings and once wrapped in an editable settings view model. Choosing a category
 * cascades down to the parameter list, the measure point list and the visible configurations, and
 * each visible configuration gets a row view model whose events this class subscribes to. CanSave
 * follows the settings view model's change check and is refreshed after edits, copies, imports,
 * undo and reset. Before navigating back, CanSave is checked to offer saving.
 */
using JALDATIX.Standard;
using JALDATIX.Standard.Extensions;
using JALDATIX.Standard.Helpers;
using JALDATIX.Standard.Mvx.ViewModels;
using JALDATIX.Standard.Services;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Newtonsoft.Json;
using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.DataModel.Serializables.Settings;
using CALLAREL.Localization;
using CALLAREL.Standard.Definitions.Enums;
using CALLAREL.Standard.Helpers;
using CALLAREL.Standard.Services;
using CALLAREL.Standard.ViewModels.Serializables.Settings;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using FileHelper = JALDATIX.Standard.Helpers.FileHelper;

namespace CALLAREL.Standard.ViewModels
{
    public partial class InterpretationManagerViewModel : MvxViewModel
    {
        #region Private Fields
        /// <summary>
        /// Glob pattern used both as the file dialog filter and inside its label, for import and
        /// export alike.
        /// </summary>
        private const string CachJsonFileExtension = "*.json";

        /// <summary>
        /// These services are resolved in Prepare and stay null until then, so every handler that
        /// uses them relies on Prepare having run.
        /// </summary>
        private ISettingsService _settingsService;
        private INotificationService _notificationService;
        private IFileDialogService _fileDialogService;
        private ISCSDialogService _dialogService;
        private readonly IMvxNavigationService _mvxNavigationService;

        /// <summary>
        /// Holds the last result of UpdateCanSave, which copies LoadedSettings.IsChanged after
        /// re-running its change check.
        /// </summary>
        private bool _canSave;
        private InterpretationSettings _backupSettings;
        private InterpretationSettingsViewModel _loadedSettings;
        private List<InterpretationCategory> _selectableCategories;
        private List<SkinTypeInterpretation> _selectableParameters;
        private List<PhysicalMeasurePoint> _selectableMeasurePoints;

        private InterpretationCategory? _selectedCategory;
        private SkinTypeInterpretation? _selectedParameter;
        private PhysicalMeasurePoint? _selectedMeasurePoint;
        /// <summary>
        /// The filtered subset shown on screen; each assignment through the property rebuilds the
        /// row view models.
        /// </summary>
        private List<InterpretationRangeConfiguration> _currentConfigurations;
        private ObservableCollection<InterpretationRangeConfigurationViewModel> _currentConfigurationViewModels;
        #endregion

        #region Public Properties
        /// <summary>
        /// NavigationService of ThsiApp instance (public only for XAML binding to this viewmodel).
        /// </summary>
        public IMvxNavigationService NavigationService => _mvxNavigationService;

        public bool CanSave
        {
            get => _canSave;
            set => SetProperty(ref _canSave, value);
        }

        public InterpretationSettings BackupSettings
        {
            get => _backupSettings;
            set => SetProperty(ref _backupSettings, value);
        }

        /// <summary>
        /// The old settings object is unsubscribed before the swap and the new one subscribed after
        /// it, so restore events from a replaced object no longer reach this screen. This setter is
        /// reached from LoadBackupAndLoadedSettings inside Task.Run, so its change notifications
        /// are raised on that worker thread.
        /// </summary>
        public InterpretationSettingsViewModel LoadedSettings
        {
            get => _loadedSettings;
            set
            {
                StopListeningToSettingsChanging();

                SetProperty(ref _loadedSettings, value);
                RaisePropertyChanged(() => AllRangeConfigurations);

                ObserveSettingChanging();
            }
        }

        /// <summary>
        /// Reads through LoadedSettings, so it needs LoadedSettings to be set; before the first
        /// load completes it throws a NullReferenceException.
        /// </summary>
        public List<InterpretationRangeConfiguration> AllRangeConfigurations => LoadedSettings.InterpretationConfigurations;

        /// <summary>
        /// All categories of the current RangeConfigurations, e.g., for the filter selection.
        /// </summary>
        public List<InterpretationCategory> SelectableCategories
        {
            get => _selectableCategories;
            set => SetProperty(ref _selectableCategories, value);
        }

        /// <summary>
        /// All skin parameters of the current RangeConfigurations, e.g., for the filter selection.
        /// </summary>
        public List<SkinTypeInterpretation> SelectableParameters
        {
            get => _selectableParameters;
            set => SetProperty(ref _selectableParameters, value);
        }

        /// <summary>
        /// All physcial measure points of the current RangeConfigurations, e.g., for the filter selection.
        /// </summary>
        public List<PhysicalMeasurePoint> SelectableMeasurePoints
        {
            get => _selectableMeasurePoints;
            set => SetProperty(ref _selectableMeasurePoints, value);
        }

        public InterpretationCategory? SelectedCategory
        {
            get => _selectedCategory;
            set
            {
                // The equality guard keeps a repeated selection from re-running the whole cascade
                // and rebuilding every row view model.
                if(_selectedCategory != value)
                {
                    SetProperty(ref _selectedCategory, value);
                    // Example: picking a new category rebuilds the parameters of that category,
                    // then the measure points of the resulting parameter, then the visible
                    // configurations.
                    UpdateCurrentCategoryDependentSelectables();
                }
            }
        }

        public SkinTypeInterpretation? SelectedParameter
        {
            get => _selectedParameter;
            set
            {
                // Unlike a category change, this leaves SelectableParameters untouched and only
                // recomputes measure points and configurations.
                if(_selectedParameter != value)
                {
                    SetProperty(ref _selectedParameter, value);
                    UpdateCurrentParameterDependentSelectables();
                }
            }
        }

        public PhysicalMeasurePoint? SelectedMeasurePoint
        {
            get => _selectedMeasurePoint;
            set
            {
                if(_selectedMeasurePoint != value)
                {
                    SetProperty(ref _selectedMeasurePoint, value);
                    UpdateCurrentMeasurePointDependentSelectables();
                }
            }
        }

        public List<InterpretationRangeConfiguration> CurrentConfigurations
        {
            get => _currentConfigurations;
            // Every assignment creates fresh row view models, even when the new list holds the
            // same configurations.
            set
            {
                SetProperty(ref _currentConfigurations, value);
                UpdateCorrespondingConfigurationViewModels();
            }
        }

        public ObservableCollection<InterpretationRangeConfigurationViewModel> CurrentConfigurationViewModels
        {
            get => _currentConfigurationViewModels;
            set
            {
                // Handlers are removed from the outgoing rows before the swap and attached to the
                // incoming rows after it, so old rows can no longer change CanSave or trigger
                // copies.
                StopListeningToConfigurationViewModelsRangeChanged();
                SetProperty(ref _currentConfigurationViewModels, value);
                ObserveConfigurationViewModelsRangeChanged();
            }
        }

        /// <summary>
        /// Each read of a command property builds a new MvxCommand instance.
        /// </summary>
        public IMvxCommand NavigateBackCommand => new MvxCommand(OnNavigateBackCommand);

        /// <summary>
        /// The toolbar save passes true so the saved state becomes the new backup and CanSave is
        /// recomputed.
        /// </summary>
        public IMvxCommand SaveCommand => new MvxCommand(() => OnSaveCommand(true));

        public IMvxCommand CopyToAllMeasurePointsCommand => new MvxCommand(async () => await CopyToAllMeasurePointsAsync());

        public IMvxCommand UndoChangesCommand => new MvxCommand(() => OnUndoChangesCommand());

        public IMvxCommand ResetToDefaultCommand => new MvxCommand(() => OnResetToDefaultCommand());

        public IMvxCommand ImportCommand => new MvxCommand(() => OnImportCommand());

        public IMvxCommand ExportCommand => new MvxCommand(() => OnExportCommand());
        #endregion

        #region Constructor
        public InterpretationManagerViewModel(IMvxNavigationService navigationService)
        {
            // Only the navigation service is injected; the other services come from the IoC
            // container in Prepare.
            _mvxNavigationService = navigationService ?? throw new ArgumentNullException();
        }
        #endregion

        #region MvxViewModel
        /// <summary>
        /// MvvmCross calls Prepare before Initialize, so the services are in place before the view
        /// can appear.
        /// </summary>
        public override void Prepare()
        {
            _settingsService = Mvx.IoCProvider.Resolve<ISettingsService>();
            _notificationService = Mvx.IoCProvider.Resolve<INotificationService>();
            _fileDialogService = Mvx.IoCProvider.Resolve<IFileDialogService>();
            _dialogService = Mvx.IoCProvider.Resolve<ISCSDialogService>();
        }

        public override Task Initialize()
        {
            return base.Initialize();
        }

        public override void ViewAppeared()
        {
            base.ViewAppeared();
            // Runs on every appearance, so returning to this view reloads the settings from
            // storage and replaces any in-memory state.
            OnViewAppearedAsync();
        }
        #endregion

        private async void OnViewAppearedAsync()
        {
            _dialogService.ShowBusyDialog(UIText.Label_PleaseWait);

            // Loading runs on a thread pool thread while the busy dialog is shown; the dialog
            // closes once it finishes.
            await Task.Run(LoadBackupAndLoadedSettings);

            _dialogService.CloseBusyDialog();

            // The selectables are filled only after the busy dialog closes. Setting
            // SelectedCategory starts the cascade that fills parameters, measure points and the
            // visible configurations. If the list is empty, the first element is null, the value
            // does not change, and nothing is loaded. The backing field is cleared first so the
            // cascade also runs when the same category is selected again after reloading.
            SelectableCategories = AllRangeConfigurations.Select(x => x.Category).Distinct().ToList();
            _selectedCategory = null;
            SelectedCategory = SelectableCategories.FirstOrDefault();
        }

        private async void OnNavigateBackCommand()
        {
            // Leaves for the application settings only when TryBackNavigationAsync reports that
            // leaving may proceed.
            if (await TryBackNavigationAsync())
            {
                await NavigationService.Navigate<ApplicationSettingsViewModel>();
            }
        }

        /// <returns> true if navigating away may proceed</returns>
        private async Task<bool> TryBackNavigationAsync()
        {
            // Without unsaved changes the user is not asked and leaving is always allowed.
            if (CanSave)
            {
                var selectableDialogItems = new List<SelectionDialogItem>
                {
                    new SelectionDialogItem(DialogSelection.Save),
                    new SelectionDialogItem(DialogSelection.ContinueWithoutSaving),
                    new SelectionDialogItem(DialogSelection.Cancel)
                };
                var vmParameters = new SelectionDialogVMParameters(selectableDialogItems, StatusMessages.Text_UnsavedChanges);
                // A false result from the dialog navigation also keeps the user on this screen.
                if (await NavigationService.Navigate<SelectionDialogViewModel, SelectionDialogVMParameters>(vmParameters))
                {
                    switch (vmParameters.SelectedItem)
                    {
                        case DialogSelection.ContinueWithoutSaving:
                            break;
                        case DialogSelection.Save:
                            // Passing false skips updating the backup and CanSave, since the
                            // screen is being left.
                            OnSaveCommand(false);
                            break;
                        case DialogSelection.Cancel:
                            return false;
                        default:
                            return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            return true;
        }

        private async Task CopyToAllMeasurePointsAsync()
        {
            // Nothing is copied unless the user confirms.
            bool confirmed = await DialogHelper.PerformYesNoDialogAsync(StatusMessages.Text_CopyParametersSkinAreasQuestion);
            if (!confirmed) return;
            
            // The query is lazy and is re-evaluated for each age group below. It keeps only
            // configurations of the selected parameter whose measure point is among
            // SelectableMeasurePoints, which holds every measure point of that parameter, so the
            // current point is included and is skipped below, keeping its own ranges.
            var configurationsSameParameter = AllRangeConfigurations.Where(FilterConfigsByParameterAndMeasurePoint);
            // Example: with parameter P and measure point A selected, and A showing age groups 1
            // and 2, every P configuration at another measure point with age group 1 receives A's
            // age-1 ranges, and likewise for age group 2. Category is not part of the filter.
            foreach (var newConfiguration in CurrentConfigurations)
            {
                var sameAgeGroupConfigurations = configurationsSameParameter.Where(item => item.AgeGroup.Equals(newConfiguration.AgeGroup));
                foreach (var oldConfiguration in sameAgeGroupConfigurations)
                {
                    // Each matching measure point of that age group receives its own copy of the
                    // Ranges, so a later edit to one of them does not show up in the others.
                    if (!ReferenceEquals(oldConfiguration, newConfiguration))
                    {
                        oldConfiguration.Ranges = newConfiguration.Ranges.DeepCopy();
                    }
                }
            }
            // Copies change configurations that are not visible, so CanSave is recomputed here,
            // since no row event fires for them.
            UpdateCanSave();
        }

        private void LoadBackupAndLoadedSettings()
        {
            // BackupSettings and the settings wrapped below come from two separate load calls.
            BackupSettings = SettingsHelper.LoadApplicationSetting<InterpretationSettings>();

            var settingsVM = ApplicationSettingsViewModelFactory.GetViewModel(SettingsHelper.LoadApplicationSetting<InterpretationSettings>()) as InterpretationSettingsViewModel;
            // If the factory does not return an InterpretationSettingsViewModel, LoadedSettings
            // keeps its previous value.
            if (settingsVM != null)
            {
                LoadedSettings = settingsVM;
            }
        }

        /// <summary>
        /// Top of the cascade: each level is refreshed before the levels that depend on it, so
        /// later filters see the updated selections.
        /// </summary>
        private void UpdateCurrentCategoryDependentSelectables()
        {
            UpdateSelectableParameters();
            UpdateSelectableMeasurePoints();
            UpdateCurrentConfigurations();
        }

        private void UpdateCurrentParameterDependentSelectables()
        {
            // The measure points depend on the parameter, so they are refreshed before the
            // configurations are filtered.
            UpdateSelectableMeasurePoints();
            UpdateCurrentConfigurations();
        }

        private void UpdateCurrentMeasurePointDependentSelectables()
        {
            UpdateCurrentConfigurations();
        }

        private void UpdateSelectableParameters()
        {
            var selectableParameters = AllRangeConfigurations.Where(item => item.Category.Equals(SelectedCategory))
                                                             .Select(item => item.Parameter)
                                                             .Distinct();
            SelectableParameters = selectableParameters.ToList();
            // The current parameter is kept if the new category still offers it; otherwise the
            // first one is taken. The field is set directly and the change raised by hand, which
            // skips the setter's cascade because the caller refreshes measure points and
            // configurations itself.
            if (!SelectableParameters.Any(item => item.Equals(SelectedParameter)))
            {
                _selectedParameter = SelectableParameters.FirstOrDefault();
                RaisePropertyChanged(() => SelectedParameter);
            }
        }

        private void UpdateSelectableMeasurePoints()
        {
            // Measure points are filtered by parameter alone, so points that exist only under
            // another category with the same parameter are also offered.
            var selectableMeasurePoints = AllRangeConfigurations.Where(item => item.Parameter.Equals(SelectedParameter))
                                                                .Select(item => item.PhysicalMeasurePoint)
                                                                .Distinct();
            SelectableMeasurePoints = selectableMeasurePoints.ToList();
            // Same pattern as the parameters: keep the current measure point if it is still
            // offered, otherwise take the first, without triggering the setter's cascade.
            if (!SelectableMeasurePoints.Any(item => item.Equals(SelectedMeasurePoint)))
            {
                _selectedMeasurePoint = SelectableMeasurePoints.FirstOrDefault();
                RaisePropertyChanged(() => SelectedMeasurePoint);
            }
        }

        private void UpdateCurrentConfigurations()
        {
            // All three selections must match; the result is ordered by age group, which sets the
            // row order on screen.
            var selectedConfigurations = AllRangeConfigurations.Where(item => item.Category.Equals(SelectedCategory))
                                                           .Where(item => item.Parameter.Equals(SelectedParameter))
                                                           .Where(item => item.PhysicalMeasurePoint.Equals(SelectedMeasurePoint))
                                                           .OrderBy(item => item.AgeGroup);
            // Assigning through the property rebuilds the row view models and their event
            // subscriptions.
            CurrentConfigurations = selectedConfigurations.ToList();
        }

        private void UpdateCorrespondingConfigurationViewModels()
        {
            if (CurrentConfigurationViewModels != null)
            {
                foreach (var viewModel in CurrentConfigurationViewModels)
                {
                    // The copy handlers are removed here and again in
                    // StopListeningToConfigurationViewModelsRangeChanged when the collection is
                    // replaced. Removing an unattached handler has no effect, so doing it twice is
                    // harmless.
                    viewModel.CopyValuesRequest -= OnCopyConfigurationRange;
                }
            }
            // When the filter matches nothing, the previous view models are replaced by an empty
            // collection.
            if (CurrentConfigurations != null)
            {
                var configurationViewModels = CurrentConfigurations.Select(x => new InterpretationRangeConfigurationViewModel(x));
                CurrentConfigurationViewModels = new ObservableCollection<InterpretationRangeConfigurationViewModel>(configurationViewModels);
            }
        }

        private void ObserveSettingChanging()
        {
            // Unsubscribing first means repeated calls never attach the same handler twice.
            StopListeningToSettingsChanging();
            if (LoadedSettings != null)
            {
                LoadedSettings.BackupRestoredEvent += OnSettingsBackupRestored;
                LoadedSettings.DefaultRestoredEvent += OnSettingsDefaultRestored;
            }
        }

        private void StopListeningToSettingsChanging()
        {
            if (LoadedSettings != null)
            {
                LoadedSettings.BackupRestoredEvent -= OnSettingsBackupRestored;
                LoadedSettings.DefaultRestoredEvent -= OnSettingsDefaultRestored;
            }
        }

        private void ObserveConfigurationViewModelsRangeChanged()
        {
            // With no collection yet there is nothing to attach to.
            if (CurrentConfigurationViewModels == null) return;

            // Removing before adding keeps each row with exactly one of each handler even if this
            // runs twice for the same collection.
            StopListeningToConfigurationViewModelsRangeChanged();
            foreach (var viewModel in CurrentConfigurationViewModels)
            {
                // RangeChanged refreshes CanSave, and CopyValuesRequest spreads one row's values
                // to all visible rows.
                viewModel.RangeChanged += OnConfigurationRangeChanged;
                viewModel.CopyValuesRequest += OnCopyConfigurationRange;
            }
        }

        private void StopListeningToConfigurationViewModelsRangeChanged()
        {
            if (CurrentConfigurationViewModels == null) return;

            foreach (var viewModel in CurrentConfigurationViewModels)
            {
                viewModel.RangeChanged -= OnConfigurationRangeChanged;
                viewModel.CopyValuesRequest -= OnCopyConfigurationRange;
            }
        }

        private void OnResetToDefaultCommand()
        {
            // The screen is refreshed by the DefaultRestoredEvent handler, not here.
            LoadedSettings.ResetToDefault();
        }

        private void OnSettingsDefaultRestored(object s, EventArgs e)
        {
            OnSettingsChanged();
        }

        private void OnUndoChangesCommand()
        {
            // The refresh again arrives through BackupRestoredEvent and OnSettingsBackupRestored.
            LoadedSettings.RestoreBackup(true);
        }

        private void OnSettingsBackupRestored(object s, EventArgs e)
        {
            OnSettingsChanged();
        }

        /// <summary>
        /// Only the visible configurations are refiltered; the selectable lists keep their previous
        /// contents.
        /// </summary>
        private void OnSettingsChanged()
        {
            UpdateCurrentConfigurations();
            UpdateCanSave();
        }

        private async void OnSaveCommand(bool updateBackup = true)
        {
            // The busy dialog covers the asynchronous save and closes once it completes.
            _dialogService.ShowBusyDialog(UIText.Label_Saving);

            // trigger serialization and saving
            await SettingsHelper.SaveApplicationSettingAsync(LoadedSettings.Settings);

            _dialogService.CloseBusyDialog();

            var message = string.Format(StatusMessages.FormatText_SaveSuccess, UIText.Label_Settings);
            _notificationService.ShowNotification(NotificationSeverity.Success, message);
            // Only when updateBackup is set does the saved state become the new backup and CanSave
            // get recomputed.
            if (updateBackup)
            {
                LoadedSettings.UpdateBackup();
                UpdateCanSave();
            }
        }

        private void OnConfigurationRangeChanged(object sender, EventArgs e)
        {
            UpdateCanSave();
        }

        private void OnCopyConfigurationRange(object sender, EventArgs e)
        {
            // Events raised by anything other than a row view model are ignored.
            var configVM = sender as InterpretationRangeConfigurationViewModel;
            if (configVM != null)
            {
                // Every visible row copies from the sender, including the sender itself.
                foreach (InterpretationRangeConfigurationViewModel viewModel in CurrentConfigurationViewModels)
                {
                    viewModel.CopyValuesFrom(configVM);
                }

            }
        }

        private void UpdateCanSave()
        {
            // CheckIsChanged has to run first; IsChanged is read right after it.
            LoadedSettings.CheckIsChanged();
            CanSave = LoadedSettings.IsChanged;
        }

        private void OnImportCommand()
        {
            string filterString = string.Format(UIText.FormatLabel_File, CachJsonFileExtension);
            var filters = new List<FileDialogFilter>
            {
                new FileDialogFilter(filterString, CachJsonFileExtension)
            };

            // A null path means the dialog was cancelled, and nothing happens.
            var path = _fileDialogService.OpenFileDialog(UIText.Label_Import, filters: filters);
            if (path != null)
            {
                try
                {
                    // Any failure in reading or parsing lands in the catch below and is reported
                    // as an invalid file.
                    var settings = JsonConvert.DeserializeObject<InterpretationSettings>(File.ReadAllText(path.FullPath));
                    if (settings != null)
                    {
                        // Only the configurations are taken from the file; other members of the
                        // imported settings are ignored, and the selectable lists are not rebuilt.
                        LoadedSettings.InterpretationConfigurations = settings.InterpretationConfigurations;
                        UpdateCurrentConfigurations();
                        UpdateCanSave();

                        var importMessage = string.Format(StatusMessages.FormatText_ImportSuccess, UIText.Label_Settings);
                        // The success message names only the file name, not the full path.
                        _notificationService.ShowNotification(NotificationSeverity.Success, importMessage + ": " + path.FileName);
                    }
                    else
                    {
                        _notificationService.ShowNotification(NotificationSeverity.Error, StatusMessages.Text_ErrorInvalidFile);
                    }
                }
                catch (Exception)
                {
                    _notificationService.ShowNotification(NotificationSeverity.Error, StatusMessages.Text_ErrorInvalidFile);
                }
            }
        }

        private void OnExportCommand()
        {
            string filterString = string.Format(UIText.FormatLabel_File, CachJsonFileExtension);
            var filters = new List<FileDialogFilter>
            {
                new FileDialogFilter(filterString, CachJsonFileExtension)
            };

            // A null path means the dialog was cancelled, and nothing is written.
            var path = _fileDialogService.SaveFileDialog(UIText.Label_Export, filters: filters);
            if (path != null)
            {

                // Exports the current in-memory settings, including edits that have not been
                // saved.
                var settings = LoadedSettings.Settings;
                var text = JsonConvert.SerializeObject(settings);
                // Writing happens without a try block here, so any write failure propagates out of
                // the command handler.
                FileHelper.SaveStringToFile(text, path.FullPath);

                var exportMessage = string.Format(StatusMessages.FormatText_ExportSuccess, UIText.Label_Settings);
                _notificationService.ShowNotification(NotificationSeverity.Success, exportMessage + ": " + path.FullPath);
            }
        }

        private bool FilterConfigsByParameterAndMeasurePoint(InterpretationRangeConfiguration item)
        {
            // Keeps configurations of the selected parameter whose measure point is currently
            // offered; category is not checked.
            return item.Parameter.Equals(SelectedParameter) &&
                   SelectableMeasurePoints.Contains(item.PhysicalMeasurePoint);
        }
    }
}
