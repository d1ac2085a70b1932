/*
 * Holds the in-memory state of one customer visit: the customer, the takes captured for each
 * analysis type (facial skin tour, face/body measurements, porphyrin and Visioface), the selected
 * skin concerns and the product recommendations for each type. Each analysis type owns one
 * ESessionViewModel, created fresh whenever the inventory is reset. Setters store takes; the
 * Is...DataAvailable properties decide which sessions count, and the GetPrepared methods stamp the
 * customer and skin concerns onto those sessions and link their takes to them. The Finalize
 * methods mark sessions. SaveAllFinalizedSessions then writes each finalized session to the
 * database, moves its images into per-customer folders and saves its takes.
 */
using JALDATIX.Standard.Helpers;
using JALDATIX.Standard.Services;
using MvvmCross;
using Newtonsoft.Json;
using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.DataModel.Dto;
using CALLAREL.DataModel.Entities;
using CALLAREL.DataModel.Serializables;
using CALLAREL.DataModel.Serializables.MeasurePoint;
using CALLAREL.Standard.Containers;
using CALLAREL.Standard.Evaluators;
using CALLAREL.Standard.Helpers;
using CALLAREL.Standard.Services;
using CALLAREL.Standard.ViewModels;
using CALLAREL.Standard.ViewModels.Container;
using CALLAREL.Standard.ViewModels.Entities.Session;
using CALLAREL.Standard.ViewModels.Entities.Subject;
using CALLAREL.Standard.ViewModels.Entities.Take;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;


namespace CALLAREL.Standard.Inventories;

/// <summary>
/// Shared store that screens fill step by step and that is saved at the end. Nothing here locks, so
/// calls from the background task of SaveAllFinalizedSessionsAsync run alongside any UI changes
/// made at the same time.
/// </summary>
public class AnalysisSessionInventory
{
    /// <summary>
    /// Resolved once in the constructor and used only by SaveSession and SaveETake, through its
    /// repository factory.
    /// </summary>
    private CALLAREL.DataModel.Services.IMainDatabaseService _databaseService;
    private INotificationService _notificationService;

    public ESubjectViewModel? CurrentCustomer { get; private set; }
    public AnalysisType? CurrentAnalysis { get; private set; }

    /// <summary>
    /// Just another name for ContainsExistingCustomer; both read the same condition.
    /// </summary>
    public bool NavigatedFromCustomerData => ContainsExistingCustomer;
    /// <summary>
    /// True only when a customer is set and its ESubject Id is non-zero, so a customer built from
    /// an ESubject with Id 0 counts as not existing.
    /// </summary>
    public bool ContainsExistingCustomer =>
    CurrentCustomer != null && CurrentCustomer.ESubject.Id != 0;
    /// <summary>
    /// One session per analysis type; each is replaced by its StartNew... method and marked by its
    /// Finalize... method. The inventory never sets these back to null.
    /// </summary>
    public ESessionViewModel? CurrentFacialSkinTourSession { get; private set; }
    public ESessionViewModel? CurrentFaceBodyMeasurementsSession { get; private set; }
    public ESessionViewModel? CurrentPorphyrinAnalysisSession { get; private set; }
    public ESessionViewModel? CurrentVisiofaceAnalysisSession { get; private set; }
    public List<SkinConcern>? SelectedSkinConcerns { get; private set; }
    public bool IsSelectedSkinConcernsFinalized { get; private set; }
    /// <summary>
    /// Each take list keeps its previous value when its setter is passed null, and becomes null
    /// only in ResetSessionInventory.
    /// </summary>
    public List<SkinAnalysisETakeViewModelBase>? FacialSkinTourTakes { get; private set; }
    public List<FaceBodyMeasurementViewModel>? FaceBodyAnalysisWrappers { get; private set; }
    public PorphyrinFreeAnalysisETakeViewModel? PorphyrinAnalysisTake { get; private set; }

    /// <summary>
    /// Wraps the single porphyrin take in a new one-element list on every read, so callers can
    /// treat it like the other take lists; that element is null when no porphyrin take is set.
    /// </summary>
    public IEnumerable<SkinAnalysisETakeViewModelBase> PorphyrinAnalysisTakes => new List<SkinAnalysisETakeViewModelBase>() { PorphyrinAnalysisTake };

    public List<VisiofaceCaptureContainer>? VisiofaceCaptures { get; private set; }
    public List<VisiofaceSkinAnalysisETakeViewModelBase>? VisiofaceAnalysisTakes { get; private set; }
    public List<VisiofaceMagnifyAnalysisETakeViewModel>? VisiofaceMagnifyAnalysisTakes { get; private set; }
    /// <summary>
    /// Both flags are set to true by ResetSessionInventory and are otherwise changed only through
    /// their Set... methods; the shown code itself never reads them.
    /// </summary>
    public bool VisiofaceAnalysisNeedsCalculation { get; private set; }
    public bool VisiofaceMagnifyNeedsCalculation { get; private set; }

    
    /// <summary>
    /// An empty list counts the same as null, so SetSkinTypeAnalysisTakes with an empty sequence
    /// leaves the facial skin tour counted as having no data.
    /// </summary>
    public bool IsFacialSkinTourDataAvailable =>
        FacialSkinTourTakes != null && FacialSkinTourTakes.Count > 0;
    public bool IsFaceBodyMeasurementsDataAvailable =>
        FaceBodyAnalysisWrappers != null && FaceBodyAnalysisWrappers.Count > 0;
    public bool IsPorphyrinAnalysisDataAvailable =>
        PorphyrinAnalysisTake != null;
    public bool IsVisiofaceAnalysisDataAvailable =>
        VisiofaceAnalysisTakes != null && VisiofaceAnalysisTakes.Count > 0;
    public bool IsVisiofaceMagnifyDataAvailable =>
        VisiofaceMagnifyAnalysisTakes != null && VisiofaceMagnifyAnalysisTakes.Count > 0;
    /// <summary>
    /// Visioface counts as having data if either the analysis list or the magnify list is
    /// non-empty; this wider check decides whether the Visioface session is prepared and finalized.
    /// </summary>
    public bool IsAnyVisiofaceAnalysisDataAvailable => IsVisiofaceAnalysisDataAvailable || IsVisiofaceMagnifyDataAvailable;
    public bool IsAllVisiofaceAnalysisDataAvailable => IsVisiofaceAnalysisDataAvailable && IsVisiofaceMagnifyDataAvailable;
    /// <summary>
    /// Recommendation data per analysis type, written by SetCategorizedProductGroups and read when
    /// the matching session is saved.
    /// </summary>
    public ProductRecommendationData? FacialSkinTourProductRecommendations { get; private set; }
    public ProductRecommendationData? FaceBodyMeasurementProductRecommendations { get; private set; }
    public ProductRecommendationData? VisiofaceProductRecommendations { get; private set; }
    public ProductRecommendationData? PorphyrinProductRecommendations { get; private set; }
    /// <summary>
    /// Services come from the MvvmCross IoC container, so it must be set up before this class is
    /// constructed. The reset call then creates the four empty sessions, so the Current...Session
    /// properties are filled from the start.
    /// </summary>
    public AnalysisSessionInventory()
    {
        _notificationService = Mvx.IoCProvider.Resolve<INotificationService>();
        _databaseService = Mvx.IoCProvider.Resolve<CALLAREL.DataModel.Services.IMainDatabaseService>();
        ResetSessionInventory();
    }
    /// <summary>
    /// Returns the inventory to a fresh visit: it clears the customer, analysis, takes, concerns
    /// and recommendations, then starts four new sessions. The old session objects are only
    /// replaced, not changed.
    /// </summary>
    public void ResetSessionInventory()
    {

        CurrentCustomer = null;
        CurrentAnalysis = null;

        // Reset to true, not false, so the Visioface results of the next visit start as needing
        // calculation.
        VisiofaceAnalysisNeedsCalculation = true;
        VisiofaceMagnifyNeedsCalculation = true;

        // Takes are marked inactive before the list reference is dropped, because other code may
        // still hold the same take objects.
        if (FacialSkinTourTakes != null)
        {
            foreach (var item in FacialSkinTourTakes)
            {
                item.IsActive = false;
            }
            FacialSkinTourTakes = null;
        }

        // Each face/body wrapper holds several takes, so every take in every wrapper is
        // deactivated.
        if (FaceBodyAnalysisWrappers != null)
        {
            foreach (var wrapper in FaceBodyAnalysisWrappers)
            {
                foreach (var item in wrapper.Takes)
                {
                    item.IsActive = false;
                }
            }
            FaceBodyAnalysisWrappers = null;
        }

        if (PorphyrinAnalysisTake != null)
        {
            PorphyrinAnalysisTake.IsActive = false;
            PorphyrinAnalysisTake = null;
        }

        // Captures are only dropped; nothing is deactivated or disposed for them.
        if (VisiofaceCaptures != null)
        {
            VisiofaceCaptures = null;
        }

        if (VisiofaceAnalysisTakes != null)
        {
            foreach (var item in VisiofaceAnalysisTakes)
            {
                item.IsActive = false;
            }
            VisiofaceAnalysisTakes = null;
        }

        // Magnify takes are disposed instead of deactivated, as the existing comment explains.
        if (VisiofaceMagnifyAnalysisTakes != null)
        {
            foreach (var item in VisiofaceMagnifyAnalysisTakes)
            {
                //Dispose measurement list as they are generated each time.
                item.Dispose();
            }
            VisiofaceMagnifyAnalysisTakes = null;
        }


        // The finalized flag is cleared only when a concern list was present; if
        // SelectedSkinConcerns is already null, the flag keeps its value.
        if (SelectedSkinConcerns != null)
        {
            SelectedSkinConcerns = null;
            IsSelectedSkinConcernsFinalized = false;
        }

        // Recommendations of all four types are cleared every time, whatever their state.
        FacialSkinTourProductRecommendations = null;
        FaceBodyMeasurementProductRecommendations = null;
        PorphyrinProductRecommendations = null;
        VisiofaceProductRecommendations = null;


        //Inizialise new Sessions as soon as it is viable.
        StartNewFacialSkinTourSession();
        StartNewFaceBodyMeasurementsSession();
        StartNewPorphyrinAnalysisSession();
        StartNewVisiofaceAnalysisSession();
    }
    public void SetCustomer(ESubject customer)
    {
        //This one is used for initialising with subject from DB.
        CurrentCustomer = new ESubjectViewModel(customer);
    }
    public void SetCustomer(ESubjectViewModel customer)
    {
        //This is used to track CurrentCustomer for NotifyPropertyChanged.
        CurrentCustomer = customer;
    }
    public void SetCurrentAnalysis(AnalysisType currentAnalysis)
    {
        CurrentAnalysis = currentAnalysis;
    }
    /// <summary>
    /// Null input is ignored and the previous list kept. Otherwise ToList stores a new list of the
    /// same take objects, so later changes to the caller's collection are not seen here.
    /// </summary>
    public void SetSkinTypeAnalysisTakes(IEnumerable<SkinAnalysisETakeViewModelBase> takes)
    {
        if (takes == null) { return; }
        FacialSkinTourTakes = takes.ToList();
    }
    public void SetFreeAnalysisWrappers(IEnumerable<FaceBodyMeasurementViewModel> wrappers)
    {
        if (wrappers == null) { return; }
        FaceBodyAnalysisWrappers = wrappers.ToList();
    }
    /// <summary>
    /// Unlike the list setters, null is stored as given, which clears the porphyrin take and makes
    /// IsPorphyrinAnalysisDataAvailable false.
    /// </summary>
    public void SetPorphyrinAnalysisTake(PorphyrinFreeAnalysisETakeViewModel take)
    {
        //In this instance no logic check to see if take is potentially replacing a newer Take.
        PorphyrinAnalysisTake = take;
    }
    public void SetVisiofaceCaptures(IEnumerable<VisiofaceCaptureContainer> captures)
    {
        if (captures == null) { return; }
        VisiofaceCaptures = captures.ToList();
    }
    public void SetVisiofaceAnalysisTakes(IEnumerable<VisiofaceSkinAnalysisETakeViewModelBase> takes)
    {
        if (takes == null) { return; }
        VisiofaceAnalysisTakes = takes.ToList();
    }
    public void SetVisiofaceMagnifyAnalysisTakes(IEnumerable<VisiofaceMagnifyAnalysisETakeViewModel> takes)
    {
        if (takes == null) { return; }
        VisiofaceMagnifyAnalysisTakes = takes.ToList();
    }
    /// <summary>
    /// Null keeps the previous concerns; an empty sequence stores an empty list, which
    /// PopulateSession then copies onto sessions as is.
    /// </summary>
    public void SetSelectedSkinConcerns(IEnumerable<SkinConcern> skinConcerns)
    {
        if (skinConcerns == null)
        {
            return;
        }
        SelectedSkinConcerns = skinConcerns.ToList();
    }
    public void SetVisiofaceAnalysisNeedsCalculation(bool needsCalculation)
    {
        VisiofaceAnalysisNeedsCalculation = needsCalculation;
    }
    public void SetVisiofaceMagnifyNeedsCalculation(bool needsCalculation)
    {
        VisiofaceMagnifyNeedsCalculation = needsCalculation;
    }
    /// <summary>
    /// Builds one ProductRecommendationData from the three lists and stores it under the given
    /// type, replacing any earlier data. For null, or a type not listed in the switch, the object
    /// is built and then dropped.
    /// </summary>
    public void SetCategorizedProductGroups(
    AnalysisType? analysisType,
    List<ProductGroupList>? allSelections,
    List<CategoryProductGroupList>? categorizedSelections,
    List<EProductBase> remainingProducts)
    {
        var recommendationData = new ProductRecommendationData(allSelections, categorizedSelections, remainingProducts);
        switch (analysisType)
        {
            case AnalysisType.FacialSkinTour:
                this.FacialSkinTourProductRecommendations = recommendationData;
                break;
            case AnalysisType.FaceBodyMeasurements:
                this.FaceBodyMeasurementProductRecommendations = recommendationData;
                break;
            case AnalysisType.Porphyrine:
                this.PorphyrinProductRecommendations = recommendationData;
                break;
            case AnalysisType.Visioface:
                this.VisiofaceProductRecommendations = recommendationData;
                break;
        }
    }
    /// <summary>
    /// Mirror of SetCategorizedProductGroups; it returns null both for a type with nothing stored
    /// and for a null or unlisted type.
    /// </summary>
    public ProductRecommendationData? GetProductRecommendationData(AnalysisType? analysisType)
    {
        switch (analysisType)
        {
            case AnalysisType.FacialSkinTour:
                return FacialSkinTourProductRecommendations;
            case AnalysisType.FaceBodyMeasurements:
                return FaceBodyMeasurementProductRecommendations;
            case AnalysisType.Porphyrine:
                return PorphyrinProductRecommendations;
            case AnalysisType.Visioface:
                return VisiofaceProductRecommendations;
        }
        return null;
    }
    /// <summary>
    /// Clears only the slot of the given type; a null or unlisted type changes nothing.
    /// </summary>
    public void DeleteProductRecommendations(AnalysisType? analysisType)
    {
        switch (analysisType)
        {
            case AnalysisType.FacialSkinTour:
                this.FacialSkinTourProductRecommendations = null;
                break;
            case AnalysisType.FaceBodyMeasurements:
                this.FaceBodyMeasurementProductRecommendations = null;
                break;
            case AnalysisType.Porphyrine:
                this.PorphyrinProductRecommendations = null;
                break;
            case AnalysisType.Visioface:
                this.VisiofaceProductRecommendations = null;
                break;
        }
    }

    /// <summary>
    /// Replaces the current facial skin tour session with a new ESession of that type, wrapped in a
    /// new view model; customer and skin concerns are filled in later by PopulateSession.
    /// </summary>
    public void StartNewFacialSkinTourSession()
    {
        var eSession = new ESession(AnalysisType.FacialSkinTour, null);
        CurrentFacialSkinTourSession = new ESessionViewModel(eSession);
    }
    public void StartNewFaceBodyMeasurementsSession()
    {
        var eSession = new ESession(AnalysisType.FaceBodyMeasurements, null);
        CurrentFaceBodyMeasurementsSession = new ESessionViewModel(eSession);
    }
    public void StartNewPorphyrinAnalysisSession()
    {
        var eSession = new ESession(AnalysisType.Porphyrine, null);
        CurrentPorphyrinAnalysisSession = new ESessionViewModel(eSession);
    }
    public void StartNewVisiofaceAnalysisSession()
    {
        var eSession = new ESession(AnalysisType.Visioface, null);
        CurrentVisiofaceAnalysisSession = new ESessionViewModel(eSession);
    }
    /// <summary>
    /// Marks the current session without checking for takes; FinalizeAllCurrentSessions is the
    /// variant that checks.
    /// </summary>
    public void FinalizeFacialSkinTourSession() => CurrentFacialSkinTourSession.IsFinalized = true;
    public void FinalizeFaceBodyMeasurementsSession() => CurrentFaceBodyMeasurementsSession.IsFinalized = true;
    public void FinalizePorphyrinAnalysisSession() => CurrentPorphyrinAnalysisSession.IsFinalized = true;
    public void FinalizeVisiofaceAnalysisSession() => CurrentVisiofaceAnalysisSession.IsFinalized = true;
    /// <summary>
    /// Finalizes only the sessions whose data is available, so a type with no takes stays
    /// unfinalized and is skipped when saving. For example, with only magnify takes set, only the
    /// Visioface session is finalized.
    /// </summary>
    public void FinalizeAllCurrentSessions()
    {
        if (this.IsFacialSkinTourDataAvailable)
        {
            FinalizeFacialSkinTourSession();
        }
        if (this.IsFaceBodyMeasurementsDataAvailable)
        {
            FinalizeFaceBodyMeasurementsSession();
        }
        if (this.IsPorphyrinAnalysisDataAvailable)
        {
            FinalizePorphyrinAnalysisSession();
        }
        if (this.IsAnyVisiofaceAnalysisDataAvailable)
        {
            FinalizeVisiofaceAnalysisSession();
        }
    }
    /// <summary>
    /// Goes through GetAllCurrentPreparedSessions, so each session that has data also gets its
    /// customer and skin concerns set as a side effect, even one that ends up filtered out as not
    /// finalized.
    /// </summary>
    public List<ESessionViewModel> GetAllFinalizedSessions(ESubject? customer = null)
    {
        return GetAllCurrentPreparedSessions(customer).Where(s => s.IsFinalized).ToList();
    }
    
    /// <summary>
    /// Builds the list in a fixed order: facial skin tour, face/body, porphyrin, Visioface.
    /// SaveAllFinalizedSessions saves in the same order.
    /// </summary>
    public List<ESessionViewModel> GetAllCurrentPreparedSessions(ESubject? customer = null)
    {
        var sessions = new List<ESessionViewModel>();

        var facialSkinTourSession = this.GetPreparedFacialSkinTourSession(customer);
        if(facialSkinTourSession != null)
        {
            sessions.Add(facialSkinTourSession);
        }

        var faceBodyMeasurementsSession = this.GetPreparedFaceBodyMeasurementsSession(customer);
        if(faceBodyMeasurementsSession != null)
        {
            sessions.Add(faceBodyMeasurementsSession);
        }

        var porphyrinAnalysisSession = this.GetPreparedPorphyrinAnalysisSession(customer);
        if (porphyrinAnalysisSession != null)
        {
            sessions.Add(porphyrinAnalysisSession);
        }

        var visiofaceAnalysisSession = this.GetPreparedVisiofaceAnalysisSession(customer);
        if(visiofaceAnalysisSession != null)
        {
            sessions.Add(visiofaceAnalysisSession);
        }

        return sessions;

    }
    /// <summary>
    /// Populates and returns the same session instance stored in CurrentFacialSkinTourSession, not
    /// a copy, so callers and the save methods share one object.
    /// </summary>
    public ESessionViewModel? GetPreparedFacialSkinTourSession(ESubject? customer = null)
    {
        if (this.IsFacialSkinTourDataAvailable)
        {
            this.PopulateSession(CurrentFacialSkinTourSession, customer);
            return CurrentFacialSkinTourSession;
        }
        return null;
    }
    public ESessionViewModel? GetPreparedFaceBodyMeasurementsSession(ESubject? customer = null)
    {
        if (this.IsFaceBodyMeasurementsDataAvailable)
        {
            this.PopulateSession(CurrentFaceBodyMeasurementsSession, customer);
            return CurrentFaceBodyMeasurementsSession;
        }
        return null;
    }
    public ESessionViewModel? GetPreparedPorphyrinAnalysisSession(ESubject? customer = null)
    {
        if (this.IsPorphyrinAnalysisDataAvailable)
        {
            this.PopulateSession(CurrentPorphyrinAnalysisSession, customer);
            return CurrentPorphyrinAnalysisSession;
        }
        return null;
    }
    public ESessionViewModel? GetPreparedVisiofaceAnalysisSession(ESubject? customer = null)
    {
        // Uses the wider any-Visioface check, so a visit with only magnify takes still yields the
        // Visioface session.
        if (this.IsAnyVisiofaceAnalysisDataAvailable)
        {
            this.PopulateSession(CurrentVisiofaceAnalysisSession, customer);
            return CurrentVisiofaceAnalysisSession;
        }
        return null;
    }
    public List<ETakeBase> GetAllPreparedAnalysis(ESubject? customer = null)
    {
        //Session has to be prepared after each adition of a ETake individually for Session to contain all or partial ETake.
        //ProductRecommendations will be done sequentially in the order that they were done and overwrittin whatever is in DB.
        List<ETakeBase> takeBases = new List<ETakeBase>();
        // The lists are appended in the same type order as GetAllCurrentPreparedSessions.
        takeBases.AddRange(this.GetPreparedFacialSkinTourAnalysis(customer));
        takeBases.AddRange(this.GetPreparedFaceBodyMeasurementsAnalysis(customer));
        takeBases.AddRange(this.GetPreparedPorphyrinAnalysis(customer));
        takeBases.AddRange(this.GetPreparedVisiofaceAnalysis(customer));
        return takeBases;
    }
    /// <summary>
    /// Sets the Session reference directly on each stored ETake entity, so the returned list holds
    /// the same entities that the save methods later write.
    /// </summary>
    public List<ETakeBase> GetPreparedFacialSkinTourAnalysis(ESubject? customer = null)
    {
        List<ETakeBase> takeBases = new List<ETakeBase>();
        if (this.IsFacialSkinTourDataAvailable)
        {
            var session = this.GetPreparedFacialSkinTourSession( customer);
            foreach (var take in FacialSkinTourTakes!)
            {
                var eTake = take.ETake;
                eTake.Session = session.ESession;
                takeBases.Add(eTake);

            }
        }
        return takeBases;
    }
    public List<ETakeBase> GetPreparedFaceBodyMeasurementsAnalysis(ESubject? customer = null)
    {
        var takeBases = new List<ETakeBase>();
        if (IsFaceBodyMeasurementsDataAvailable)
        {
            var session = this.GetPreparedFaceBodyMeasurementsSession(customer);
            foreach (var wrapper in FaceBodyAnalysisWrappers!)
            {
                foreach (var take in wrapper.Takes)
                {
                    var eTake = take.ETake;
                    eTake.Session = session.ESession;
                    takeBases.Add(eTake);
                }
            }
        }
        return takeBases;
    }
    public List<ETakeBase> GetPreparedPorphyrinAnalysis(ESubject? customer = null)
    {
        var takeBases = new List<ETakeBase>();
        if (IsPorphyrinAnalysisDataAvailable)
        {
            var session = this.GetPreparedPorphyrinAnalysisSession(customer);
            var eTake = PorphyrinAnalysisTake!.ETake;
            eTake.Session =session.ESession;
            takeBases.Add(eTake);
        }
        return takeBases;
    }
    public List<ETakeBase> GetPreparedVisiofaceAnalysis(ESubject? customer = null)
    {
        var takeBases = new List<ETakeBase>();
        if (IsVisiofaceAnalysisDataAvailable)
        {
            // Both Visioface branches ask for the same session, so analysis takes and magnify
            // takes end up linked to one ESession; calling it twice only repeats the populate
            // step.
            var session = this.GetPreparedVisiofaceAnalysisSession(customer);
            foreach (var take in VisiofaceAnalysisTakes!)
            {
                var eTake = take.ETake;
                eTake.Session = session.ESession;
                takeBases.Add(eTake);
            }
        }
        if (IsVisiofaceMagnifyDataAvailable)
        {
            var session = this.GetPreparedVisiofaceAnalysisSession(customer);
            foreach (var take in VisiofaceMagnifyAnalysisTakes!)
            {
                var magnifyTake = take.ETake;
                // A Visioface session with only magnify takes still gets its session, because
                // GetPreparedVisiofaceAnalysisSession checks IsAnyVisiofaceAnalysisDataAvailable.
                magnifyTake.Session = session.ESession;
                takeBases.Add(magnifyTake);
            }
        }
        return takeBases;
    }
    /// <summary>
    /// A passed customer takes priority over CurrentCustomer. The skin concern list is assigned by
    /// reference, so every prepared session shares the inventory's list object.
    /// </summary>
    public void PopulateSession(ESessionViewModel session, ESubject? customer = null)
    {
        if (customer == null)
        {
            session.Customer = this.CurrentCustomer.ESubject;
        }
        else
        {
            session.Customer = customer;
        }
        session.SkinConcerns = this.SelectedSkinConcerns;
    }
    /// <summary>
    /// Runs the synchronous save on a thread-pool task; any exception from a repository or file
    /// move comes back through the returned task.
    /// </summary>
    public Task<bool> SaveAllFinalizedSessionsAsync(ESubject? customer = null)
    {
        return Task.Run(() =>
        {
            return this.SaveAllFinalizedSessions(customer);
        });
    }
    /// <summary>
    /// Each analysis type appears at most once in the finalized list, so each Save... method runs
    /// at most once per call. The result is true once the loop ends, because failures are not
    /// caught here.
    /// </summary>
    public bool SaveAllFinalizedSessions(ESubject customer)
    {
        var finalizedSessions = this.GetAllFinalizedSessions(customer);
        foreach (var session in finalizedSessions)
        {
            switch (session.AnalysisType)
            {
                case AnalysisType.FacialSkinTour:
                    this.SaveFacialSkinTourAnalysis();
                    break;
                case AnalysisType.FaceBodyMeasurements:
                    this.SaveFaceBodyMeasurementsAnalysis();
                    break;
                case AnalysisType.Porphyrine:
                    this.SavePorphyrinAnalysis();
                    break;
                case AnalysisType.Visioface:
                    this.SaveVisiofaceAnalysis();
                    break;
            }
        }

        return true;
    }

    /// <summary>
    /// The session is written with its recommendation JSON first; its images are then moved and
    /// each take saved pointing at it. Customer is already set, because GetAllFinalizedSessions
    /// populates the session before this runs.
    /// </summary>
    private void SaveFacialSkinTourAnalysis()
    {
        //To recall
        //SessionViewModels aren't universal wrappers that can just be saved like entities.
        //It serves only to simplify data preparation entering an inventory.

        ESession eSession = this.CurrentFacialSkinTourSession.ESession;

        if (this.FacialSkinTourProductRecommendations != null)
        {
            // Each recommended product group is mapped to a DTO and the sequence is serialized as
            // indented JSON. Without recommendations, any JSON already on the session is left as
            // it is.
            string productReportGroupsAsDtoJson = JsonConvert.SerializeObject(this.FacialSkinTourProductRecommendations.RecommendedProductGroups.Select(ProductReportGroupDto.ProductReportGroupToDto), Formatting.Indented);
            eSession.ProductReportGroupsAsDtoJson = productReportGroupsAsDtoJson;
        }

        //Save ESession to db
        this.SaveSession(eSession);
        
        if (this.IsFacialSkinTourDataAvailable)
        {
            // Target folder is the images folder, then the customer's UniqueName, then the facial
            // skin tour folder name, so each customer's images are grouped by analysis type.
            string imgFolderBase = FileStructureHelper.CombineIfNotCreate(
            FileStructureHelper.ImagesFolder,
            eSession.Customer!.UniqueName,
            FileStructureHelper.FacialSkinTourFolderName);

            foreach (var take in FacialSkinTourTakes!)
            {
                //Move images to correct folder
                SaveTakeImages(take.ETake, imgFolderBase);

                //Save each ETake to linked ESession
                SaveETake(take.ETake, eSession);
            }
        }
        
    }
    /// <summary>
    /// Same save order as the facial skin tour: recommendations, session, then images and takes of
    /// every wrapper.
    /// </summary>
    private void SaveFaceBodyMeasurementsAnalysis()
    {
        //To recall
        //SessionViewModels aren't universal wrappers that can just be saved like entities.
        //It serves only to simplify data preparation entering an inventory.

        ESession eSession = this.CurrentFaceBodyMeasurementsSession.ESession;

        if (this.FaceBodyMeasurementProductRecommendations != null)
        {
            string productReportGroupsAsDtoJson = JsonConvert.SerializeObject(this.FaceBodyMeasurementProductRecommendations.RecommendedProductGroups.Select(ProductReportGroupDto.ProductReportGroupToDto), Formatting.Indented);
            eSession.ProductReportGroupsAsDtoJson = productReportGroupsAsDtoJson;
        }

        //Save ESession to db
        this.SaveSession(eSession);

        if (this.IsFaceBodyMeasurementsDataAvailable)
        {
            // Face/body images go under the folder named by FreeAnalysisFolderName.
            string imgFolderBase = FileStructureHelper.CombineIfNotCreate(
            FileStructureHelper.ImagesFolder,
            eSession.Customer!.UniqueName,
            FileStructureHelper.FreeAnalysisFolderName);

            foreach (var wrapper in FaceBodyAnalysisWrappers!)
            {
                foreach (var take in wrapper.Takes)
                {
                    //Move images to correct folder
                    SaveTakeImages(take.ETake, imgFolderBase);

                    //Save each ETake to linked ESession
                    SaveETake(take.ETake, eSession);
                }
            }
        }
    }
    /// <summary>
    /// Single-take version of the same save order; only the one porphyrin take is moved and saved.
    /// </summary>
    private void SavePorphyrinAnalysis()
    {
        //To recall
        //SessionViewModels aren't universal wrappers that can just be saved like entities.
        //It serves only to simplify data preparation entering an inventory.

        ESession eSession = this.CurrentPorphyrinAnalysisSession.ESession;

        if (this.PorphyrinProductRecommendations != null)
        {
            string productReportGroupsAsDtoJson = JsonConvert.SerializeObject(this.PorphyrinProductRecommendations.RecommendedProductGroups.Select(ProductReportGroupDto.ProductReportGroupToDto), Formatting.Indented);
            eSession.ProductReportGroupsAsDtoJson = productReportGroupsAsDtoJson;
        }

        //Save ESession to db
        this.SaveSession(eSession);

        if (this.IsPorphyrinAnalysisDataAvailable)
        {
            string imgFolderBase = FileStructureHelper.CombineIfNotCreate(
            FileStructureHelper.ImagesFolder,
            eSession.Customer!.UniqueName,
            FileStructureHelper.PorphyrinAnalysisFolderName);

            //Move images to correct folder
            SaveTakeImages(PorphyrinAnalysisTake!.ETake, imgFolderBase);

            //Save each ETake to linked ESession
            SaveETake(PorphyrinAnalysisTake.ETake, eSession);

        }
    }
    /// <summary>
    /// Analysis takes and magnify takes are saved against the same session, but their images go to
    /// two different folders.
    /// </summary>
    private void SaveVisiofaceAnalysis()
    {
        //To recall
        //SessionViewModels aren't universal wrappers that can just be saved like entities.
        //It serves only to simplify data preparation entering an inventory.

        ESession eSession = this.CurrentVisiofaceAnalysisSession.ESession;

        if (this.VisiofaceProductRecommendations != null)
        {
            string productReportGroupsAsDtoJson = JsonConvert.SerializeObject(this.VisiofaceProductRecommendations.RecommendedProductGroups.Select(ProductReportGroupDto.ProductReportGroupToDto), Formatting.Indented);
            eSession.ProductReportGroupsAsDtoJson = productReportGroupsAsDtoJson;
        }

        //Save ESession to db
        this.SaveSession(eSession);

        if (this.IsVisiofaceAnalysisDataAvailable)
        {
            string imgFolderBase = FileStructureHelper.CombineIfNotCreate(
            FileStructureHelper.ImagesFolder,
            eSession.Customer!.UniqueName,
            FileStructureHelper.VisiofaceFolderName);

            foreach (var take in VisiofaceAnalysisTakes!)
            {
                //Move images to correct folder
                SaveTakeImages(take.ETake, imgFolderBase);

                //Save each ETake to linked ESession
                SaveETake(take.ETake, eSession);
            }
        }

        // Runs independently of the analysis branch above, so a visit with only magnify takes
        // still saves those takes and their images.
        if (this.IsVisiofaceMagnifyDataAvailable)
        {
            string magnifyImgFolderBase = FileStructureHelper.CombineIfNotCreate(
            FileStructureHelper.ImagesFolder,
            eSession.Customer!.UniqueName,
            FileStructureHelper.MagnifyFolderName);

            foreach (var take in VisiofaceMagnifyAnalysisTakes!)
            {
                // Magnify takes keep their images as three paths on the entity, not as measure
                // points, so they need their own move method.
                SaveMagnifyTakeImages(take.ETake, magnifyImgFolderBase);
                //Save each ETake to linked ESession
                SaveETake(take.ETake, eSession);
            }
        }
    }
    /// <summary>
    /// SaveOrUpdate handles both new and earlier-stored sessions, so a session saved twice goes
    /// through the same call.
    /// </summary>
    private void SaveSession(ESession eSession)
    {
        this._databaseService.RepositoryFactory.SessionRepository.SaveOrUpdate(eSession);
    }
    /// <summary>
    /// Assigns the session again before writing, so the take always points at the session passed
    /// in, whatever an earlier GetPrepared call set.
    /// </summary>
    private void SaveETake(ETakeBase eTake, ESession eSession)
    {
        eTake.Session = eSession;
        this._databaseService.RepositoryFactory.TakeRepository.SaveOrUpdate(eTake);
    }
    /// <summary>
    /// Only skin analysis takes whose measure points carry image sets have files to move; any other
    /// take type, or a null MeasurePoints list, is left untouched. Each path is updated only when
    /// TryMoveFile reports success, so a failed move keeps the old path.
    /// </summary>
    private void SaveTakeImages(ETakeBase eTake, string imgFolderBase)
    {
        if (eTake is SkinAnalysisETakeBase skinTake)
        {
            if (skinTake.MeasurePoints != null)
            {
                foreach (var mp in skinTake.MeasurePoints)
                {
                    if (mp is IImageMeasurePoint imageMeasurePoint)
                    {
                        foreach (var imageSet in imageMeasurePoint.ImageSets)
                        {
                            //Move Raw Image
                            if (FileHelper.TryMoveFile(imageSet.RawImagePath, imgFolderBase, out string? newRawImgPath))
                            {
                                imageSet.RawImagePath = newRawImgPath;
                            }
                            //Move Result Image
                            if (FileHelper.TryMoveFile(imageSet.ResultImagePath, imgFolderBase, out string? newResultImgPath))
                            {
                                imageSet.ResultImagePath = newResultImgPath;
                            }
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Moves the raw, redness and UV images one by one; each path changes only when its own move
    /// succeeds, so one failed move does not block the other two.
    /// </summary>
    private void SaveMagnifyTakeImages(VFMagnifyETake eTake, string imgFolderBase)
    {
        if(FileHelper.TryMoveFile(eTake.RawImagePath, imgFolderBase, out string? newRawImgPath))
        {
            eTake.RawImagePath = newRawImgPath;
        }
        if(FileHelper.TryMoveFile(eTake.RednessImagePath, imgFolderBase, out string? newRednessImgPath))
        {
            eTake.RednessImagePath = newRednessImgPath;
        }
        if(FileHelper.TryMoveFile(eTake.UvImagePath, imgFolderBase, out string? newUvImgPath))
        {
            eTake.UvImagePath = newUvImgPath;
        }
    }
}
