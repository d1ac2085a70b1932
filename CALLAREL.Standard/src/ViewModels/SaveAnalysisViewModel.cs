/*
 * Lets the user deal with a finished analysis: save the finalized sessions to a customer, discard
 * them, or post the prepared analyses to a configured REST endpoint. Prepare resolves the
 * inventory, dialog service, notification service and subject repository, and all the commands
 * rely on those fields. Saving to a new or selected customer first stores that subject, then sets
 * it on the inventory, then runs the shared save routine. That routine resets the inventory and
 * returns home only when saving succeeds. Export builds one container per prepared analysis and
 * posts them one after another while updating a progress dialog.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using JALDATIX.Standard;
using JALDATIX.Standard.Services;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.DataModel.Entities;
using CALLAREL.DataModel.Repositories;
using CALLAREL.DataModel.Serializables;
using CALLAREL.DataModel.Services;
using CALLAREL.Localization;
using CALLAREL.Standard.Definitions.Enums;
using CALLAREL.Standard.Inventories;
using CALLAREL.Standard.Managers;
using CALLAREL.Standard.REST;
using CALLAREL.Standard.Services;
using CALLAREL.Standard.ViewModels.Entities.Subject;

namespace CALLAREL.Standard.ViewModels;

public class SaveAnalysisViewModel : MvxViewModel
{
    #region Fields
    /// <summary>
    /// Assigned in Prepare, not in the constructor, so this and the other service fields stay null
    /// until Prepare has run.
    /// </summary>
    AnalysisSessionInventory _analysisSessionInventory;
    ISCSDialogService _callarelDialogService;
    INotificationService _notificationService;
    ISubjectRepository _subjectRepository;
    readonly IMvxNavigationService _navigationService;
    #endregion

    #region Properties
    public IMvxNavigationService NavigationService => _navigationService;

    public bool IsAnyCustomerInDatabase
    {
        get => _isAnyCustomerInDatabase;
        set => SetProperty(ref _isAnyCustomerInDatabase, value);
    }
    bool _isAnyCustomerInDatabase;

    public ESubjectViewModel CurrentCustomer
    {
        get => _currentCustomer;
        set => SetProperty(ref _currentCustomer, value);
    }
    ESubjectViewModel _currentCustomer;

    /// <summary>
    /// Copied once from the inventory's ContainsExistingCustomer in Prepare; later changes to the
    /// inventory do not update it.
    /// </summary>
    public bool CustomerExists
    {
        get => _customerExists;
        set => SetProperty(ref _customerExists, value);
    }
    bool _customerExists;

    /// <summary>
    /// Becomes true only when the IsRestApiConfigured setting is boolean true and the stored
    /// configuration is a RestApiConfiguration; ExportToApi returns at once while it is false.
    /// </summary>
    public bool IsApiExportAvailable
    {
        get => _isApiExportAvailable;
        set => SetProperty(ref _isApiExportAvailable, value);
    }
    bool _isApiExportAvailable;

    public RestApiConfiguration? ApiConfiguration
    {
        get => _apiConfiguration;
        set => SetProperty(ref _apiConfiguration, value);
    }
    RestApiConfiguration? _apiConfiguration;
    #endregion

    #region Commands
    public IMvxCommand SaveToCurrentCustomerCommand
    => new MvxCommand(() => SaveToCurrentCustomer());

    /// <summary>
    /// Reached from its own command and at the end of both customer-choosing paths, after the
    /// customer has been set on the inventory.
    /// </summary>
    async void SaveToCurrentCustomer()
    {
        _callarelDialogService.ShowBusyDialog(UIText.Label_Saving, null);

        // Save data.
        bool success = await _analysisSessionInventory.SaveAllFinalizedSessionsAsync();

        // Closed before branching, so the busy dialog is gone whether the success or the error
        // notification follows.
        _callarelDialogService.CloseBusyDialog();

        if (success)
        {
            // Notify success.
            string notificationMsg = string.Format(StatusMessages.FormatText_SaveSuccess, UIText.Label_Data);
            _notificationService.ShowNotification(NotificationSeverity.Success, notificationMsg, 5);

            // Reset Inventory and navigate back.
            _analysisSessionInventory.ResetSessionInventory();
            await NavigationService.Navigate<HomeViewModel>();
        }
        else
        {
            // Notify error.
            string error = string.Format(StatusMessages.FormatText_SaveError, UIText.Label_Data);
            _notificationService.ShowNotification(NotificationSeverity.Error, StatusMessages.Text_Error + " | " + error, 5);
        }
    }

    public IMvxCommand NavigateContinueWithoutSavingCommand
        => new MvxCommand(() => NavigateContinueWithoutSaving());

    async void NavigateContinueWithoutSaving()
    {
        // Reset inventory and navigate back.
        _analysisSessionInventory.ResetSessionInventory();
        await _navigationService.Navigate<HomeViewModel>();
    }

    public IMvxCommand SaveToNewCustomerCommand
        => new MvxCommand(() => SaveToNewCustomer());

    async void SaveToNewCustomer()
    {
        // The dialog is given this instance, and ResultCustomer is read back from the same object
        // once navigation completes.
        var customerDialogVMParameters = new CustomerFormDialogVMParameters();

        var parameterSetSuccessfully
           = await NavigationService.Navigate<CustomerFormDialogViewModel, CustomerFormDialogVMParameters>(customerDialogVMParameters);

        // Both the navigation result and a non-null customer are required; cancelling the dialog
        // leaves the repository and the inventory untouched.
        if (parameterSetSuccessfully && (customerDialogVMParameters.ResultCustomer != null))
        {
            // The new subject is stored before being set on the inventory, so the sessions are
            // saved against a customer that already exists.
            await _subjectRepository.SaveOrUpdateAsync(customerDialogVMParameters.ResultCustomer!.ESubject);

            _analysisSessionInventory.SetCustomer(customerDialogVMParameters.ResultCustomer!.ESubject);
            // Not awaited; the busy dialog and notifications of the save run on their own after
            // this method continues.
            SaveToCurrentCustomer();
        }
    }

    public IMvxCommand SaveToExistingCustomerCommand
         => new MvxCommand(() => SaveToExistingCustomer());

    async void SaveToExistingCustomer()
    {
        var customerSelectionDialogVMParameters = new CustomerSelectionDialogVMParameters();

        var parameterSetSuccessfully
           = await NavigationService.Navigate<CustomerSelectionDialogViewModel, CustomerSelectionDialogVMParameters>(customerSelectionDialogVMParameters);

        // The type pattern also rejects a null selection.
        if (parameterSetSuccessfully && customerSelectionDialogVMParameters.SelectedCustomer is ESubjectViewModel customer)
        {
            await _subjectRepository.SaveOrUpdateAsync(customer.ESubject);

            _analysisSessionInventory.SetCustomer(customer.ESubject);
            SaveToCurrentCustomer();
        }
    }

    public IMvxCommand ExportToApiCommand => new MvxCommand(() => ExportToApi());
    private async void ExportToApi()
    {
        if (!IsApiExportAvailable) return;

        // These are resolved here rather than taken from the fields, so this method uses its own
        // references.
        INotificationService notificationService = Mvx.IoCProvider!.Resolve<INotificationService>();
        DeviceManager deviceManager = Mvx.IoCProvider!.Resolve<DeviceManager>();
        ISCSDialogService callarelDialogService = Mvx.IoCProvider!.Resolve<ISCSDialogService>();

        // When no REST client is registered, a warning is shown and no containers are built.
        if (!Mvx.IoCProvider.TryResolve<ISCSRestClient>(out var restClient))
        {
            notificationService.ShowNotification(NotificationSeverity.Warning, StatusMessages.Text_ApiNotConfigured, 5);
            return;
        }

        List<RestContainer> restContainers = new List<RestContainer>();
        List<ETakeBase> eTakes = _analysisSessionInventory.GetAllPreparedAnalysis();

        foreach (var eTake in eTakes)
        {
            string containerGuid = Guid.NewGuid().ToString();

            // One container is built per prepared analysis, each carrying only that analysis
            // under its own containerGuid.
            var container = new RestContainer(containerGuid, PayloadType.ETakeList, eTake.GetType().Name, new List<ETakeBase> { eTake }, null, null, deviceManager.GetConnectedDeviceInfo());
            restContainers.Add(container);
        }

        // A null ApiConfiguration is formatted as an empty string in the title.
        string title = string.Format(StatusMessages.FormatText_SendingTo, ApiConfiguration?.RequestUrl);
        callarelDialogService.ShowBusyDialog(title, StatusMessages.Text_TakeAWhile, 0d);

        // Progress is the fraction of posts finished. With 4 containers, the pre-increment gives
        // 0.25 after the first post, then 0.5, 0.75 and 1.0. With no analyses, the loop never
        // runs, so the division is never reached.
        int loopCounter = 0;
        int loopMax = restContainers.Count;
        try
        {
        // Posts run one at a time. The first exception ends the loop; containers already posted
        // stay sent and the rest are skipped.
        foreach (RestContainer restContainer in restContainers)
        {
            await restClient.PostRestContainerAsync(restContainer);
            callarelDialogService.UpdateBusyDialogProgress((1d / loopMax) * ++loopCounter);
        }
        }
        catch (Exception ex)
        {
            notificationService.ShowNotification(NotificationSeverity.Error, StatusMessages.Text_Error + " | " + ex.Message, 5);
        }
        finally
        {
            // Runs after both success and failure, so the progress dialog always closes.
            callarelDialogService.CloseBusyDialog();
        }
    }
    #endregion

    #region Constructor
    /// <summary>
    /// Only the navigation service is injected; everything else is resolved from the IoC container
    /// in Prepare or ExportToApi.
    /// </summary>
    public SaveAnalysisViewModel(IMvxNavigationService navigationService)
    {
        _navigationService = navigationService ?? throw new ArgumentNullException(nameof(navigationService));
    }
    #endregion

    #region Lifecycle
    /// <summary>
    /// Declared async void, so the awaited database check and the API settings that follow may be
    /// applied after Prepare has returned; SetProperty raises change notifications so bindings pick
    /// them up.
    /// </summary>
    public override async void Prepare()
    {
        var settingService = Mvx.IoCProvider!.Resolve<ISettingsService>();

        // Resolve services.
        _analysisSessionInventory = Mvx.IoCProvider!.Resolve<AnalysisSessionInventory>();
        _notificationService = Mvx.IoCProvider!.Resolve<INotificationService>();
        _callarelDialogService = Mvx.IoCProvider!.Resolve<ISCSDialogService>();

        var dataBaseService = Mvx.IoCProvider!.Resolve<IMainDatabaseService>();
        _subjectRepository = dataBaseService.RepositoryFactory!.SubjectRepository;

        CurrentCustomer = _analysisSessionInventory.CurrentCustomer;

        CustomerExists = _analysisSessionInventory.ContainsExistingCustomer;
        // Asks the repository whether any subject is stored at all, independent of the inventory's
        // current customer.
        IsAnyCustomerInDatabase = await _subjectRepository.IsAnyAvailableAsync();

        // Check if Api Export is available
        object? obj = settingService.GetSetting(Setting.IsRestApiConfigured);
        if (obj is bool isConfigured && isConfigured == true)
        {
            if (settingService.GetSetting(Setting.RestApiConfiguration) is RestApiConfiguration config)
            {
                IsApiExportAvailable = true;
                ApiConfiguration = config;
            }
        }
    }

    /// <summary>
    /// Adds nothing to the base lifecycle; all setup happens in Prepare.
    /// </summary>
    public override Task Initialize()
    {
        return base.Initialize();
    }

    public override void ViewAppeared()
    {
        base.ViewAppeared();
    }
    #endregion
}
