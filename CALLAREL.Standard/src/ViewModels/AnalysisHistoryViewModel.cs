/*
 * Loads one subject's takes for one analysis type, turns them into value histories keyed by
 * parameter and measure point, and tracks which history is shown. When the view appears, LoadTakes
 * runs on a background task and assigns AllTakes, whose setter runs CalculateHistory.
 * CalculateHistory condenses each session through ConvertTakeToGroupedHistoryValue, regroups the
 * results across sessions and assigns AllHistories. That setter fills the parameter list and picks
 * the first parameter, whose setter narrows the measure points and sets CurrentHistory. Because
 * the setters call each other, changing the order of assignments changes what is shown.
 */
using JALDATIX.Standard.Helpers;
using MvvmCross.Commands;
using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.DataModel.Entities;
using CALLAREL.DataModel.Repositories;
using CALLAREL.DataModel.Serializables.MeasurementInterpretation;
using CALLAREL.DataModel.Services;
using CALLAREL.Localization;
using CALLAREL.Standard.Containers;
using CALLAREL.Standard.Extensions;
using CALLAREL.Standard.Helpers;
using CALLAREL.Standard.ViewModels.Container;
using CALLAREL.Standard.ViewModels.Entities.Subject;
using CALLAREL.Standard.ViewModels.Entities.Take;
using CALLAREL.Standard.ViewModels.Serializables.MeasurementInterpretation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CALLAREL.Standard.ViewModels;

public class AnalysisHistoryViewModel : ViewModelBase<AnalysisHistoryVMParameters>
{
    /// <summary>
    /// Both repositories come from this service's RepositoryFactory in the constructor and are not
    /// replaced afterwards.
    /// </summary>
    private readonly IMainDatabaseService _mainDatabaseService;
    private readonly ISessionRepository _sessionRepository;
    private readonly ITakeRepository _takeRepository;

    #region Properties

    #region Customer

    /// <summary>
    /// Defines the <see cref="Customer"/> customer attribute property.
    /// </summary>
    private ESubjectViewModel _customer;

    /// <summary> 
    /// Gets the <see cref="Customer"/> customer attribute.
    /// </summary>
    public ESubjectViewModel Customer
    {
        get
        {
            return _customer;
        }
        private set
        {
            SetProperty(ref _customer, value);
        }
    }

    #endregion

    #region AllTakes

    /// <summary>
    /// Defines the <see cref="AllTakes"/> customer attribute property.
    /// </summary>
    private List<SkinAnalysisETakeViewModelBase> _allTakes;

    /// <summary> 
    /// Gets the <see cref="AllTakes"/> customer attribute.
    /// </summary>
    public List<SkinAnalysisETakeViewModelBase> AllTakes
    {
        get
        {
            return _allTakes;
        }
        private set
        {
            SetProperty(ref _allTakes, value);
            // CalculateHistory runs synchronously on every assignment, so when LoadTakes assigns
            // from its Task.Run delegate, the whole history and selection chain runs on that
            // worker thread.
            CalculateHistory();
        }
    }

    #endregion

    #region SelectableParameters

    /// <summary>
    /// Defines the <see cref="SelectableParameters"/> customer attribute property.
    /// </summary>
    private List<SkinTypeInterpretation> _selectableParameters;

    /// <summary> 
    /// Gets the <see cref="SelectableParameters"/> customer attribute.
    /// </summary>
    public List<SkinTypeInterpretation> SelectableParameters
    {
        get
        {
            return _selectableParameters;
        }
        private set
        {
            SetProperty(ref _selectableParameters, value);
            OnSelectableParametersChanged();
        }
    }

    #endregion

    #region SelectableMeasurePoints

    /// <summary>
    /// Defines the <see cref="SelectableMeasurePoints"/> customer attribute property.
    /// </summary>
    private List<PhysicalMeasurePoint> _selectableMeasurePoints;

    /// <summary> 
    /// Gets the <see cref="SelectableMeasurePoints"/> customer attribute.
    /// </summary>
    public List<PhysicalMeasurePoint> SelectableMeasurePoints
    {
        get
        {
            return _selectableMeasurePoints;
        }
        private set
        {
            SetProperty(ref _selectableMeasurePoints, value);
            OnSelectableMeasurePointsChanged();
        }
    }

    #endregion

    #region SelectedParameter

    /// <summary>
    /// Defines the <see cref="SelectedParameter"/> customer attribute property.
    /// </summary>
    private SkinTypeInterpretation? _selectedParameter;

    /// <summary> 
    /// Gets the <see cref="SelectedParameter"/> customer attribute.
    /// </summary>
    public SkinTypeInterpretation? SelectedParameter
    {
        get
        {
            return _selectedParameter;
        }
        set
        {
            // The hook runs only on a real change, so selecting the parameter that is already
            // selected does not refresh SelectableMeasurePoints or CurrentHistory.
            if (_selectedParameter != value)
            {
                SetProperty(ref _selectedParameter, value);
                OnSelectedParameterChanged();
            }
        }
    }

    #endregion

    #region SelectedMeasurePoint

    /// <summary>
    /// Defines the <see cref="SelectedMeasurePoint"/> customer attribute property.
    /// </summary>
    private PhysicalMeasurePoint? _selectedMeasurePoint;

    /// <summary> 
    /// Gets the <see cref="SelectedMeasurePoint"/> customer attribute.
    /// </summary>
    public PhysicalMeasurePoint? SelectedMeasurePoint
    {
        get
        {
            return _selectedMeasurePoint;
        }
        set
        {
            // As with SelectedParameter, CurrentHistory is recomputed here only when the point
            // actually differs from the previous one.
            if (_selectedMeasurePoint != value)
            {
                SetProperty(ref _selectedMeasurePoint, value);
                OnSelectedMeasurePointChanged();
            }
        }
    }

    #endregion

    #region AllHistories

    /// <summary>
    /// Defines the <see cref="AllHistories"/> customer attribute property.
    /// </summary>
    private List<AnalysisHistoryContainerBase> _allHistories;

    /// <summary> 
    /// Gets the <see cref="AllHistories"/> customer attribute.
    /// </summary>
    public List<AnalysisHistoryContainerBase> AllHistories
    {
        get
        {
            return _allHistories;
        }
        private set
        {
            SetProperty(ref _allHistories, value);
            // Starts the selection chain: parameters, then the selected parameter, then its
            // measure points and CurrentHistory.
            OnAllHistoriesChanged();
        }
    }

    #endregion

    #region CurrentHistory

    /// <summary>
    /// Defines the <see cref="CurrentHistory"/> customer attribute property.
    /// </summary>
    private AnalysisHistoryContainerBase _currentHistory;

    /// <summary> 
    /// Gets the <see cref="CurrentHistory"/> customer attribute.
    /// </summary>
    public AnalysisHistoryContainerBase CurrentHistory
    {
        get
        {
            return _currentHistory;
        }
        private set
        {
            SetProperty(ref _currentHistory, value);
        }
    }

    #endregion

    #region Commands

    #region NavigateBackCommand

    /// <summary> 
    /// Gets the <see cref="IMvxCommand"/> NavigateBackCommand that navigates back to the customer data.
    /// </summary>
    public IMvxCommand NavigateBackCommand => new MvxCommand(NavigateBack);

    /// <summary>
    /// Returns to the customer data view with the same customer and analysis type that opened this
    /// view. The method is async void, so callers continue before navigation completes.
    /// </summary>
    private async void NavigateBack()
    {
        CustomerDataVMParameters parameters = new CustomerDataVMParameters(Parameters.Customer, Parameters.AnalysisType);
        await _navigation.Navigate<CustomerDataViewModel, CustomerDataVMParameters>(parameters);
    }

    #endregion

    #endregion

    #endregion

    #region Constructor

    /// <summary>
    /// Throws ArgumentNullException when dbServices is null, before either repository is resolved.
    /// </summary>
    public AnalysisHistoryViewModel(IViewModelServices services, IMainDatabaseService dbServices) : base(services)
    {
        _mainDatabaseService = dbServices ?? throw new ArgumentNullException(nameof(dbServices));
        _sessionRepository = _mainDatabaseService.RepositoryFactory.SessionRepository;
        _takeRepository = _mainDatabaseService.RepositoryFactory.TakeRepository;
    }

    #endregion

    #region Management

    protected override void OnParametersPrepared()
    {
        base.OnParametersPrepared();
        // Customer is set only when the parameters carry one. LoadTakes and CalculateHistory read
        // Customer.AgeGroup, so they depend on this having happened.
        if (Parameters?.Customer != null)
        {
            Customer = new ESubjectViewModel(Parameters.Customer);
        }
    }

    public override async void ViewAppeared()
    {
        base.ViewAppeared();
        // The takes are reloaded each time the view appears, and each reload recomputes every
        // history and resets the selection.
        await LoadTakes();
    }

    #endregion

    #region Private Taks

    /// <summary>
    /// If the subject has no sessions, or the sessions of this analysis type have no takes,
    /// AllTakes is left untouched, so no history is built and no dialog is shown.
    /// </summary>
    private Task LoadTakes()
    {
        return Task.Run(() =>
        {
            List<ISession> sessions = _sessionRepository.GetSessionsFromSubject(Parameters.Customer);
            if (sessions != null && sessions.Count > 0)
            {
                // Sessions of other analysis types are dropped before their takes are queried.
                IEnumerable<ISession> relevantSessions = sessions.Where(x => x.AnalysisType.Equals(Parameters.AnalysisType));
                List<ITake> takes = _takeRepository.GetTakesFromSessions(relevantSessions);

                if (takes != null && takes.Count > 0)
                {
                    // Each analysis type uses its own conversion, and the Visioface list is cast
                    // to the shared base type. Any other analysis type throws
                    // NotImplementedException inside the task.
                    AllTakes = Parameters.AnalysisType switch
                    {
                        AnalysisType.FacialSkinTour => takes.ToSkinTypeAnalysisETakeViewModelList(Customer.AgeGroup),
                        AnalysisType.FaceBodyMeasurements => takes.ToSkinAnalysisETakeViewModelList(Customer.AgeGroup),
                        AnalysisType.Porphyrine => takes.ToSkinAnalysisETakeViewModelList(Customer.AgeGroup),
                        AnalysisType.Visioface => takes.ToVisiofaceSkinAnalysisETakeViewModelList(Customer.AgeGroup).Cast<SkinAnalysisETakeViewModelBase>().ToList(),
                        _ => throw new NotImplementedException()
                    };
                }
            }
        });
    }

    /// <summary>
    /// Each session's takes are condensed to at most one entry per identifier and measure point.
    /// Those entries are then regrouped across sessions so that each group holds one entry per
    /// session.
    /// </summary>
    private void CalculateHistory()
    {
        // A null or empty AllTakes leaves AllHistories unchanged.
        if (AllTakes != null && AllTakes.Any())
        {
            List<HistoryValueTimeStamp<List<InterpretationRemarkContainer>>> totalvalues = new List<HistoryValueTimeStamp<List<InterpretationRemarkContainer>>>();
            List<AnalysisHistoryContainerBase> allHistories = new List<AnalysisHistoryContainerBase>();

            // When true, ConvertTakeToGroupedHistoryValue keeps only the lowest-evaluated value
            // per identifier in each session. FaceBodyMeasurements and any unlisted type keep all
            // values.
            bool useRatios = Parameters.AnalysisType switch
            {
                AnalysisType.FacialSkinTour => true,
                AnalysisType.Porphyrine => true,
                AnalysisType.Visioface => true,
                _ => false,
            };

            // Group by session
            foreach (var sessionTakes in AllTakes.GroupBy(x => x.ETake.Session.Id))
            {
                // The grouping key, the session Id, is stamped onto every entry produced for that
                // session.
                totalvalues.AddRange(ConvertTakeToGroupedHistoryValue(sessionTakes, sessionTakes.Key, useRatios));
            }

            // Structure the data further
            // First regroup by identifier (Bxxxx, Hyrdo, Sebum)
            IEnumerable<IGrouping<Enum, HistoryValueTimeStamp<List<InterpretationRemarkContainer>>>> groupByIdentifier = totalvalues.GroupBy(x => x.Identifier);
            foreach (IGrouping<Enum, HistoryValueTimeStamp<List<InterpretationRemarkContainer>>> iden in groupByIdentifier)
            {
                // Secondly regroup by physical measurements points (Chin, Forehead, ...)
                IEnumerable<IGrouping<PhysicalMeasurePoint, HistoryValueTimeStamp<List<InterpretationRemarkContainer>>>> groupByMeasurement = iden.GroupBy(x => x.MeasurePoint);
                foreach (IGrouping<PhysicalMeasurePoint, HistoryValueTimeStamp<List<InterpretationRemarkContainer>>> meas in groupByMeasurement)
                {
                    // In order to keep this view model clean of DataModel objects, convert everythin to vm objects.
                    if (meas.Count() > 1)
                    {
                        // Has a remark or more data
                        if(meas.Any(x => x.Value.Count > 1))
                        {
                            // Has history and remark
                            List<HistoryValueTimeStamp<List<InterpretationRemarkContainer>>> temp = new List<HistoryValueTimeStamp<List<InterpretationRemarkContainer>>>();

                            foreach (var t in meas)
                            {
                                // The copies keep only timestamp, values and measure point. The
                                // identifier and session Id are not carried over.
                                temp.Add(new HistoryValueTimeStamp<List<InterpretationRemarkContainer>>(t.TimeStamp, t.Value, t.MeasurePoint));
                            }

                            // Sorted temp
                            temp = temp.OrderBy(x => x.TimeStamp.Ticks).ToList();

                            // The category and range depend on the analysis type, the identifier,
                            // the customer's age group and the measure point, so the same
                            // parameter can get different ranges at different points.
                            InterpretationCategory category = InterpretationsHelper.CategoryByTypeAndInterpretation(Parameters.AnalysisType, (SkinTypeInterpretation)iden.Key);
                            MeasurementInterpretationRange interpretation = InterpretationsHelper.GetInterpretation(category, (SkinTypeInterpretation)iden.Key, Customer.AgeGroup, meas.Key);
                            var history = new MultiValueAnalysisHistoryContainer((SkinTypeInterpretation)iden.Key, category, meas.Key, new MeasurementInterpretationRangeViewModel(interpretation), temp);

                            allHistories.Add(history);
                        }
                        else
                        {
                            // Has history but no remark 
                            List<HistoryValueTimeStamp<InterpretationRemarkContainer>> temp = new List<HistoryValueTimeStamp<InterpretationRemarkContainer>>();

                            foreach (var t in meas)
                            {
                                // First() has an element to take, because each value list was
                                // built from a non-empty group in
                                // ConvertTakeToGroupedHistoryValue.
                                temp.Add(new HistoryValueTimeStamp<InterpretationRemarkContainer>(t.TimeStamp, t.Value.First(), t.MeasurePoint));
                            }

                            // Sorted temp
                            temp = temp.OrderBy(x => x.TimeStamp.Ticks).ToList();

                            InterpretationCategory category = InterpretationsHelper.CategoryByTypeAndInterpretation(Parameters.AnalysisType, (SkinTypeInterpretation)iden.Key);
                            MeasurementInterpretationRange interpretation = InterpretationsHelper.GetInterpretation(category, (SkinTypeInterpretation)iden.Key, Customer.AgeGroup, meas.Key);
                            var history = new SingleValueAnalysisHistoryContainer((SkinTypeInterpretation)iden.Key, category, meas.Key, new MeasurementInterpretationRangeViewModel(interpretation), temp);

                            allHistories.Add(history);
                        }
                    }
                }
            }

            // This may be an empty list when no pair reached two sessions, which triggers the
            // no-history dialog.
            AllHistories = allHistories;
        }
    }

    /// <summary>
    /// With no histories, the dialog is awaited and NavigateBack is started without awaiting. The
    /// method then continues with empty lists.
    /// </summary>
    private async void OnAllHistoriesChanged()
    {
        if (!AllHistories.Any())
        {
            string analysisType = AttributeHelper.GetDisplayAttributeStringFromEnum(Parameters.AnalysisType);
            await DialogHelper.PerformOkDialogAsync(string.Format(StatusMessages.FormatText_NoHistoriesInAnalysisAvailable, analysisType));
            NavigateBack();
        }

        // Distinct keeps identifiers in the order they first appear in AllHistories, so the first
        // history's parameter becomes the default selection.
        var allParameters = AllHistories.Select(x => x.InterpretationType).Distinct().ToList();
        SelectableParameters = allParameters;

        // On an empty list, FirstOrDefault yields the enum's default value rather than null.
        // OnSelectedParameterChanged then skips its work because the count is zero.
        SelectedParameter = SelectableParameters.FirstOrDefault();
    }

    private void OnSelectableParametersChanged()
    {
    }

    private void OnSelectableMeasurePointsChanged()
    {
    }

    /// <summary>
    /// Measure points are limited to those that have a history for the selected parameter, and the
    /// first of them is preselected.
    /// </summary>
    private void OnSelectedParameterChanged()
    {
        if (SelectableParameters != null && SelectableParameters.Count > 0)
        {
            List<PhysicalMeasurePoint> currentCompatibleMeasurePoints = AllHistories.Where(x => x.InterpretationType == SelectedParameter).Select(x => x.MeasurePoint).Distinct().ToList();
            SelectableMeasurePoints = currentCompatibleMeasurePoints;

            SelectedMeasurePoint = SelectableMeasurePoints.FirstOrDefault();
            // CurrentHistory is also set here because the SelectedMeasurePoint setter skips its
            // hook when the first point equals the previous selection.
            CurrentHistory = AllHistories.Where(x => x.InterpretationType == SelectedParameter && x.MeasurePoint == SelectedMeasurePoint).FirstOrDefault();
        }
    }

    private void OnSelectedMeasurePointChanged()
    {
        // Only one history exists per parameter and point pair, so FirstOrDefault returns it, or
        // null when the pair is absent.
        CurrentHistory = AllHistories.Where(x => x.InterpretationType == SelectedParameter && x.MeasurePoint == SelectedMeasurePoint).FirstOrDefault();
    }

    /// <summary>
    /// Turns the takes of one session into entries keyed by identifier and measure point. Each
    /// entry holds a list of values, because several takes or spots of one session can fall into
    /// one group.
    /// </summary>
    private List<HistoryValueTimeStamp<List<InterpretationRemarkContainer>>> ConvertTakeToGroupedHistoryValue(IEnumerable<SkinAnalysisETakeViewModelBase> takes, int sessionId, bool useRatios = false)
    {
        // Convert interpretations
        List<HistoryValueTimeStamp<InterpretationRemarkContainer>> totalInterpretations = new List<HistoryValueTimeStamp<InterpretationRemarkContainer>>();
        // Every interpretation of a take is stamped with the take's creation time and paired with
        // that take's remark.
        foreach (var t in takes)
        {
            totalInterpretations.AddRange(t.CurrentInterpretations.Select(x => new HistoryValueTimeStamp<InterpretationRemarkContainer>(t.ETake.CreationTime, new InterpretationRemarkContainer(x, t.Remark), x.PhysicalMeasurePoint)));
        }

        // Entries whose identifier is the Undefined skin type are dropped, as are entries without
        // a value.
        totalInterpretations = totalInterpretations.Where(x => !(x.Value.Interpretation.Identifier is SkinTypeInterpretation identifier && identifier == SkinTypeInterpretation.Undefined) && x.Value.Interpretation.Value.HasValue).ToList();

        // Convert combined interpretations
        var combined = takes.Where(x => x.CombinedInterpretation != null).ToList();
        // Each take that has a combined interpretation contributes one extra entry, stamped and
        // remarked like its other interpretations.
        var combinedInterpretations = combined.Select(x => new HistoryValueTimeStamp<InterpretationRemarkContainer>(x.ETake.CreationTime, new InterpretationRemarkContainer(x.CombinedInterpretation, x.Remark), x.CombinedInterpretation.PhysicalMeasurePoint)).ToList();

        // We can safely assume that no combined interpretation comes from a take that has already interpretations. Remove this comparison points
        foreach (var take in combined)
        {
            // For each interpretation of such a take, only the first entry with an equal
            // InterpretationRange (compared with ==) is removed, leaving the combined entry to
            // stand in for it.
            foreach (var t in take.CurrentInterpretations)
            {
                var similar = totalInterpretations.Where(x => x.Value.Interpretation.InterpretationRange == t.InterpretationRange).FirstOrDefault();
                if (similar != null)
                {
                    totalInterpretations.Remove(similar);
                }
            }
        }

        // Union also removes entries that the default equality of HistoryValueTimeStamp treats as
        // duplicates.
        var finalCollection = totalInterpretations.Union(combinedInterpretations).ToList();

        if (useRatios)
        {
            // Common way to construe histories of interpretations is to display the same interpretation per measurement point
            // Group them 
            finalCollection = finalCollection.GroupBy(x => x.Value.Interpretation.Identifier).Select(x => x.OrderBy(y => y.Value.Interpretation.GetEvaluationValue()).First()).ToList();
        }

        // We have a collection of all interpretations per take. Since we merge multiple takes into one single class
        // a LIST of collections will be required
        List<HistoryValueTimeStamp<List<InterpretationRemarkContainer>>> final = new List<HistoryValueTimeStamp<List<InterpretationRemarkContainer>>>();

        // Entries are grouped first by identifier and then by measure point, so each pair in this
        // session becomes one entry.
        foreach (var interpretationGroup in finalCollection.GroupBy(x => x.Value.Interpretation.Identifier))
        {
            foreach (var measurePointGroup in interpretationGroup.GroupBy(x => x.MeasurePoint))
            {
                // The entry takes the timestamp of the first value in its group and records the
                // identifier and session Id that the caller's regrouping and history containers
                // rely on.
                final.Add(new HistoryValueTimeStamp<List<InterpretationRemarkContainer>>(measurePointGroup.First().TimeStamp, measurePointGroup.Select(x => new InterpretationRemarkContainer(x.Value.Interpretation, x.Value.Remark)).ToList(), measurePointGroup.Key, interpretationGroup.Key, sessionId));
            }
        }

        return final;
    }

    #endregion
}
