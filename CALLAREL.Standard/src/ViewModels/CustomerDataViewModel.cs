using JALDATIX.Standard.Helpers;
using JALDATIX.Standard.Services;
using MvvmCross.Commands;
using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.DataModel.Entities;
using CALLAREL.DataModel.Factories;
using CALLAREL.DataModel.Services;
using CALLAREL.Localization;
using CALLAREL.Standard.Definitions.Constants;
using CALLAREL.Standard.Helpers;
using CALLAREL.Standard.Inventories;
using CALLAREL.Standard.ViewModels.Entities.Session;
using CALLAREL.Standard.ViewModels.Entities.Subject;

namespace CALLAREL.Standard.ViewModels;

/// <summary>
/// The per-customer screen: the customer's data and sessions, filtered by analysis type, and the
/// way to edit or delete the customer, start an analysis for it, or open its history, images and
/// session reports.
/// </summary>
public class CustomerDataViewModel : ViewModelBase<CustomerDataVMParameters>
{
    private readonly IMainRepositoryFactory _repositories;
    private readonly AnalysisSessionInventory _sessionInventory;
    private List<ESessionViewModel> _allSessions = new();

    #region Properties

    private ESubjectViewModel _customer;
    public ESubjectViewModel Customer { get => _customer; private set => SetProperty(ref _customer, value); }

    private List<AnalysisType> _analysisTypes;
    /// <summary>
    /// The analysis types the customer has sessions of.
    /// </summary>
    public List<AnalysisType> AnalysisTypes { get => _analysisTypes; private set => SetProperty(ref _analysisTypes, value); }

    private AnalysisType? _selectedAnalysisType;
    /// <summary>
    /// Filters <see cref="Sessions"/>; null shows all of them. History and images open for this type.
    /// </summary>
    public AnalysisType? SelectedAnalysisType
    {
        get => _selectedAnalysisType;
        set { SetProperty(ref _selectedAnalysisType, value); FilterSessions(); }
    }

    private List<ESessionViewModel> _sessions;
    /// <summary>
    /// The customer's sessions of the selected type, newest first.
    /// </summary>
    public List<ESessionViewModel> Sessions { get => _sessions; private set => SetProperty(ref _sessions, value); }

    #endregion

    #region Commands

    public IMvxCommand NavigateBackCommand => new MvxCommand(async () => await _navigation.Navigate<CustomerOverViewModel>());

    /// <summary>
    /// Starts a new analysis session for this customer, as the pre-analysis screen continues.
    /// </summary>
    public IMvxCommand StartAnalysisCommand => new MvxCommand(async () =>
    {
        if (!AnalysisSessionHelper.IsAnyAnalysisPossible)
        {
            await DialogHelper.PerformOkDialogAsync(StatusMessages.Text_NoAnalysisPossible);
            return;
        }
        _sessionInventory.ResetSessionInventory();
        _sessionInventory.SetCustomer(Customer.ESubject);
        if (AnalysisSessionHelper.IsOnlySingleAnalysisPossible)
            AnalysisSessionHelper.NavigateToSinglePossibleAnalysis(_navigation);
        else
            await _navigation.Navigate<AnalysisSelectionViewModel>();
    });

    public IMvxCommand EditCustomerCommand => new MvxCommand(EditCustomer);

    /// <summary>
    /// Edits a copy of the customer in the form dialog and stores it when accepted; a new profile
    /// image is moved from the temporary folder into the customer's profile folder.
    /// </summary>
    private async void EditCustomer()
    {
        var parameters = new CustomerFormDialogVMParameters(Customer);
        if (!await _navigation.Navigate<CustomerFormDialogViewModel, CustomerFormDialogVMParameters>(parameters) || parameters.ResultCustomer == null)
            return;

        ESubjectViewModel result = parameters.ResultCustomer;
        if (result.ProfileImagePath != null && result.ProfileImagePath != Customer.ProfileImagePath)
        {
            string profileFolder = FileStructureHelper.CombineIfNotCreate(FileStructureHelper.ImagesFolder, result.UniqueName, GlobalConstants.Folder_Profile);
            if (FileHelper.TryMoveFile(result.ProfileImagePath, profileFolder, out string newPath))
                result.ProfileImagePath = newPath;
        }

        await _repositories.SubjectRepository.SaveOrUpdateAsync(result.ESubject);
        Customer = result;
    }

    public IMvxCommand DeleteCustomerCommand => new MvxCommand(DeleteCustomer);

    /// <summary>
    /// After confirmation deletes the customer with its sessions, takes and images, then returns
    /// to the customer overview.
    /// </summary>
    private async void DeleteCustomer()
    {
        string name = Customer.ESubject.FullNameSingleLine;
        if (!await DialogHelper.PerformYesNoDialogAsync(string.Format(StatusMessages.FormatText_DeleteQuestion, name), StatusMessages.Text_CannotBeUndone))
            return;

        List<ISession> sessions = _repositories.SessionRepository.GetSessionsFromSubject(Customer.ESubject);
        await _repositories.TakeRepository.DeleteBySessionAsync(sessions);
        await _repositories.SessionRepository.DeleteMultipleAsync(sessions);
        await _repositories.SubjectRepository.DeleteAsync(Customer.ESubject);

        string imageFolder = Path.Combine(FileStructureHelper.ImagesFolder, Customer.UniqueName);
        if (Directory.Exists(imageFolder))
            Directory.Delete(imageFolder, true);

        _notification.ShowNotification(NotificationSeverity.Success, string.Format(StatusMessages.FormatText_DeleteSuccess, name), 5);
        await _navigation.Navigate<CustomerOverViewModel>();
    }

    public IMvxCommand ShowHistoryCommand => new MvxCommand(async () =>
    {
        if (SelectedAnalysisType is AnalysisType analysisType)
            await _navigation.Navigate<AnalysisHistoryViewModel, AnalysisHistoryVMParameters>(new(Customer.ESubject, analysisType));
    });

    public IMvxCommand ShowImagesCommand => new MvxCommand(async () =>
    {
        if (SelectedAnalysisType is AnalysisType analysisType)
            await _navigation.Navigate<AnalysisImageViewModel, AnalysisImageVMParameters>(new(Customer.ESubject, analysisType));
    });

    /// <summary>
    /// Opens the report of the given session.
    /// </summary>
    public IMvxCommand ShowReportCommand => new MvxCommand<ESessionViewModel>(async session =>
    {
        if (session?.AnalysisType is AnalysisType analysisType)
            await _navigation.Navigate<AnalysisReportDialogViewModel, AnalysisReportDialogVMParameters>(new(analysisType, session.ESession, Customer.ESubject));
    });

    #endregion

    public CustomerDataViewModel(IViewModelServices services, IMainDatabaseService dbServices, AnalysisSessionInventory sessionInventory) : base(services)
    {
        _repositories = (dbServices ?? throw new ArgumentNullException(nameof(dbServices))).RepositoryFactory;
        _sessionInventory = sessionInventory ?? throw new ArgumentNullException(nameof(sessionInventory));
    }

    protected override void OnParametersPrepared()
    {
        base.OnParametersPrepared();
        Customer = new ESubjectViewModel(Parameters.Customer);
        _selectedAnalysisType = Parameters.InitialAnalysisFilter;
    }

    public override void ViewAppeared()
    {
        base.ViewAppeared();
        LoadSessions();
    }

    /// <summary>
    /// Reads the customer's sessions again, so sessions saved meanwhile show up.
    /// </summary>
    private void LoadSessions()
    {
        _allSessions = _repositories.SessionRepository.GetSessionsFromSubject(Customer.ESubject)
            .Cast<ESession>()
            .OrderByDescending(s => s.CreationTime)
            .Select(s => new ESessionViewModel(s))
            .ToList();
        AnalysisTypes = _allSessions.Where(s => s.AnalysisType.HasValue).Select(s => s.AnalysisType.Value).Distinct().ToList();
        FilterSessions();
    }

    private void FilterSessions()
    {
        Sessions = _allSessions.Where(s => SelectedAnalysisType == null || s.AnalysisType == SelectedAnalysisType).ToList();
    }
}
