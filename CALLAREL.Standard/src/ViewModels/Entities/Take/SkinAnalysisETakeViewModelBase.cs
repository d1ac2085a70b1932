using MvvmCross.Commands;
using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.DataModel.Entities;
using CALLAREL.DataModel.Extensions;
using CALLAREL.DataModel.Serializables.MeasurePoint;
using CALLAREL.DataModel.Serializables.MeasurementInterpretation;
using CALLAREL.Standard.ViewModels.Serializables;
using CALLAREL.Standard.ViewModels.Serializables.MeasurePoint;
using CALLAREL.Standard.ViewModels.Serializables.MeasurementInterpretation;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace CALLAREL.Standard.ViewModels.Entities.Take;

/// <summary>
/// Base view model for one skin analysis take. It keeps MeasurePoints in step with
/// ETake.MeasurePoints and tracks the current point, progress, reset and the combined result.
/// Subclasses supply the points and the consolidation.
/// </summary>
public abstract class SkinAnalysisETakeViewModelBase : ETakeViewModelBase<SkinAnalysisETakeBase>
{
    #region Event Handlers
    /// <summary>
    /// A private backing delegate lets the Raise helpers below invoke the subscribers directly.
    /// </summary>
    private EventHandler currentMeasurePointChangedHandler;
    /// <summary>
    /// Event that gets raised when <see cref="CurrentMeasurePoint"/> changes
    /// </summary>
    public event EventHandler CurrentMeasurePointChanged
    {
        add => currentMeasurePointChangedHandler += value;
        remove => currentMeasurePointChangedHandler -= value;
    }

    private EventHandler analysisProgressChangedHandler;
    /// <summary>
    /// Event that gets raised when the analysis progress has changed. i.e. <see cref="AllMeasurePointsPopulated"/>,
    /// <see cref="AnyMeasurePointPopulated"/> or <see cref="AnalysisComplete"/> changes.
    /// </summary>
    public event EventHandler AnalysisProgressChanged
    {
        add => analysisProgressChangedHandler += value;
        remove => analysisProgressChangedHandler -= value;
    }
    #endregion

    #region Eventhandler Invoker
    private void RaiseCurrentMeasurePointChanged()
    {
        currentMeasurePointChangedHandler?.Invoke( this, EventArgs.Empty );
    }

    private void RaiseAnalysisProgressChanged()
    {
        analysisProgressChangedHandler?.Invoke( this, EventArgs.Empty );
    }
    #endregion

    public abstract bool AnalysisComplete { get; }
    public abstract SkinAnalysisType SkinAnalysisType { get; }

    protected abstract void ActivateMeasurement();
    protected abstract void DeactivateMeasurement();

    #region AgeGroup
    private AgeGroup ageGroup;
    public AgeGroup AgeGroup
    {
        get => ageGroup;
        set => SetProperty( ref ageGroup, value );
    }
    #endregion

    #region CurrentMeasurePoint
    private IMeasurePointViewModel currentMeasurePointField;
    /// <summary>
    /// Gets or sets the <see cref="IMeasurePointViewModel"/> that is currently selected for analysis.
    /// </summary>
    public virtual IMeasurePointViewModel CurrentMeasurePoint
    {
        get => currentMeasurePointField;
        set
        {
            // The return value of SetProperty is ignored. HandleCurrentMeasurePointChanged
            // therefore runs on every assignment, even when the same point is assigned again, and
            // CurrentMeasurePointChanged fires each time.
            SetProperty( ref currentMeasurePointField, value );
            HandleCurrentMeasurePointChanged();
        }
    }
    #endregion

    #region ConsolidatedMeasurePoints
    private List<IMeasurePointViewModel> consolidatedMeasurePointsField;
    /// <summary>
    /// Gets or sets the consolidated <see cref="IMeasurePointViewModel"/>s which is a list of <see cref="IMeasurePointViewModel"/>s that
    /// are either on the same location or overlap each other or complement each other in the interpretation.
    /// 
    /// Normally <see cref="ConsolidatedMeasurePoints"/> comes merely from the <see cref="MeasurePoints"/> by eliminating duplicates.
    /// </summary>
    public virtual List<IMeasurePointViewModel> ConsolidatedMeasurePoints
    {
        get => consolidatedMeasurePointsField;
        internal set
        {
            // As with CurrentMeasurePoint, the change handler runs on every assignment, whether or
            // not the value differs.
            SetProperty( ref consolidatedMeasurePointsField, value );
            HandleConsolidatedMeasurePointsChanged();
        }
    }
    #endregion

    #region MeasurePoints
    private ObservableCollection<IMeasurePointViewModel> measurePointsField;
    /// <summary>
    /// Gets or sets a list of <see cref="IMeasurePointViewModel"/>s for all <see cref="DataModel.Serializables.MeasurePoint.IMeasurePoint"/>s involved in this <see cref="SkinAnalysisETakeViewModelBase"/>.
    /// </summary>
    public ObservableCollection<IMeasurePointViewModel> MeasurePoints
    {
        get => measurePointsField;
        internal set => SetProperty( ref measurePointsField, value );
    }
    #endregion

    #region CurrentInterpretations
    public List<MeasurementInterpretationRangeViewModel> CurrentInterpretations
    {
        get
        {
            // With consolidation, there is one range per consolidated point, and the result does
            // not depend on the current point.
            if( ConsolidatedMeasurePoints != null )
            {
                return ConsolidatedMeasurePoints.Select( x => x.InterpretationRange ).ToList();
            }
            // This selects the first point lazily. It writes the field directly, so reading this
            // getter raises no property change or event. With no measure points,
            // CurrentMeasurePoint stays null and null is returned.
            if( CurrentMeasurePoint is null && MeasurePoints.FirstOrDefault() is IMeasurePointViewModel newMeasurePoint )
            {
                currentMeasurePointField = newMeasurePoint;
            }

            return CurrentMeasurePoint?.Interpretations;
        }
    }

    #endregion

    #region CombinedInterpretation
    private MeasurementInterpretationRangeViewModel combinedInterpretationField;
    /// <summary>
    /// Gets the <see cref="MeasurementInterpretationRange"/> which combines all the  <see cref="MeasurementInterpretationRange"/>s contained <see cref="MeasurePoints"/>.
    /// <para>I.e. The worst of each pair of interpretation ranges for <see cref="ETakeBase.SkinAge"/>, <see cref="SkinType"/>
    /// and <see cref="SkinHealth"/> or the total of certain Visiskin results.</para>
    /// 
    /// <para>The procedure is not described in the the analysis handbook 2.0. So it could differ between CALLAREL device generations and be untransparent.</para>
    /// </summary>
    public MeasurementInterpretationRangeViewModel CombinedInterpretation
    {
        get => combinedInterpretationField;
        set => SetProperty( ref combinedInterpretationField, value );
    }

    /// <summary>
    /// Gets the <see cref="MeasurementInterpretationRange"/> which combines all the  <see cref="MeasurementInterpretationRange"/>s contained <see cref="MeasurePoints"/>.
    /// <para>I.e. The worst of each pair of interpretation ranges for <see cref="ETakeBase.SkinAge"/>, <see cref="SkinType"/>
    /// and <see cref="SkinHealth"/> or the total of certain Visiskin results.</para>
    /// 
    /// <para>The procedure is not described in the the analysis handbook 2.0. So it could differ between CALLAREL device generations and be untransparent.</para>
    /// </summary>
    protected virtual MeasurementInterpretationRange GetCombinedInterpretation()
    {
        // Null means there is no combined result. SoftReset and Prepare then keep the previous
        // CombinedInterpretation, while OnInterpretationsChanged clears it.
        return null;

    }
    #endregion

    #region Remark
    public string Remark
    {
        // Remark is stored only on ETake, so the change has to be raised by hand.
        get => ETake.Remark;
        set
        {
            ETake.Remark = value;
            RaisePropertyChanged( nameof( Remark ) );
        }
    }
    #endregion

    #region IsEnabled
    private bool isEnabledField = true;
    /// <summary>
    /// Gets or sets a value indicating whether this instance is user interactable.
    /// </summary>
    public bool IsEnabled
    {
        get => isEnabledField;
        set => SetProperty( ref isEnabledField, value );
    }
    #endregion

    private bool isActiveField;
    /// <summary>
    /// Gets or sets a value indicating whether the analysis was already started from the outside.
    /// </summary>
    public bool IsActive
    {
        get => isActiveField;
        set
        {
            // Only a real change reaches UpdateActivation. This keeps ActivateMeasurement and
            // DeactivateMeasurement from being called twice in a row.
            if( value != isActiveField )
            {
                SetProperty( ref isActiveField, value );
                UpdateActivation();
            }
        }
    }

    /// <summary>
    /// Gets a value indicating whether all <see cref="IMeasurePointViewModel"/>s of <see cref="MeasurePoints"/> are populated.
    /// </summary>
    public bool AllMeasurePointsPopulated => ETake.AllMeasurePointsPopulated;

    /// <summary>
    /// Gets a value indicating whether any of the <see cref="IMeasurePointViewModel"/>s of <see cref="MeasurePoints"/> are populated.
    /// </summary>
    public bool AnyMeasurePointPopulated => ETake.AnyMeasurePointPopulated;

    /// <summary>
    /// Each read creates a new command instance.
    /// </summary>
    public IMvxCommand SoftResetCommand => new MvxCommand( () =>
    {
        // The take is reset first and then the first point is reselected. Consolidated view models
        // are built apart from ETake.MeasurePoints, so their values are cleared here.
        ETake.SoftReset();

        ResetToFirstMeasurePoint();
        if( ConsolidatedMeasurePoints != null )
        {
            foreach( var mpV in ConsolidatedMeasurePoints )
            {
                mpV.ClearValues();
            }
        }

        var combinedInterpretation = GetCombinedInterpretation();
        if( combinedInterpretation != null )
        {
            CombinedInterpretation = new MeasurementInterpretationRangeViewModel( combinedInterpretation );
        }
    } );
        
    protected SkinAnalysisETakeViewModelBase( SkinAnalysisETakeBase eTake, AgeGroup ageGroup )
        : base( eTake )
    {
        // This must be set before Prepare, because Prepare, ResetToFirstMeasurePoint and
        // CurrentInterpretations read MeasurePoints. Prepare is virtual and runs before any
        // derived constructor body.
        MeasurePoints = [];
        AgeGroup = ageGroup;
        Prepare();
    }

    protected virtual void Prepare()
    {
        // no measure points exist yet. Identify and create them.
        if( ETake.MeasurePoints == null || ETake.MeasurePoints.Count == 0 )
        {
            // For a new take, subclasses add their default points here. AddMeasurePoint subscribes
            // each point and raises progress.
            DefineDefaultMeasurePoints();
            var internalConsolidatedMeasurePoints = CreateConsolidatedMeasurePointsInternal();
            if( internalConsolidatedMeasurePoints != null && internalConsolidatedMeasurePoints.Count > 0 )
            {
                ConsolidatedMeasurePoints = MeasurePointViewModelFactory.GetGenericMeasurePointViewModels( internalConsolidatedMeasurePoints );
            }
        }
        // measure points already exist. Create corresponding viewmodels and prepare.
        // It is basically the scenario of the eTake loaded from database.
        else
        {
            var newMPvs = new ObservableCollection<IMeasurePointViewModel>();
            foreach( var mpV in MeasurePointViewModelFactory.GetGenericMeasurePointViewModels( ETake.MeasurePoints ) )
            {
                newMPvs.Add( mpV );
                SubscribeMeasurePoint( mpV );
            }
            MeasurePoints = newMPvs;
            CurrentMeasurePoint = MeasurePoints.FirstOrDefault();

            // consolidated measure points must be created after the measure points viewmodels are in place
            var internalConsolidatedMeasurePoints = CreateConsolidatedMeasurePointsInternal();
            if( internalConsolidatedMeasurePoints != null && internalConsolidatedMeasurePoints.Count > 0 )
            {
                ConsolidatedMeasurePoints = MeasurePointViewModelFactory.GetGenericMeasurePointViewModels( internalConsolidatedMeasurePoints );
            }

            // This fills the consolidated points from the values that were loaded. A new take has
            // no values yet, so the other branch does not need it.
            UpdateConsolidatedMeasurePoints();

            var newCombinedInterpretation = GetCombinedInterpretation();
            if( newCombinedInterpretation != null )
            {
                CombinedInterpretation = new MeasurementInterpretationRangeViewModel( newCombinedInterpretation );
            }
        }
    }

    private void UpdateActivation()
    {
        if( IsActive )
        {
            // This ensures a point is selected before activation. With no measure points it stays
            // null.
            if( CurrentMeasurePoint == null )
            {
                ResetToFirstMeasurePoint();
            }
            ActivateMeasurement();
        }
        else
        {
            DeactivateMeasurement();
        }
    }

    #region Create MeasurePoints
    public void AddMeasurePoints( IEnumerable<PhysicalMeasurePoint> physicalMeasurePoints )
    {
        foreach( var pMP in physicalMeasurePoints )
        {
            AddMeasurePoint( pMP );
        }
    }

    public void AddMeasurePoint( PhysicalMeasurePoint physicalMeasurePoint,
        PhysicalMeasurePoint? visualMeasurePoint = default )
    {
        AddMeasurePointGeneric( CreateMeasurePointGeneric( physicalMeasurePoint, visualMeasurePoint ) );
    }

    /// <summary>
    /// Only use this if you created your own measure point that fits best.
    /// Then use <see cref="AddMeasurePointGeneric"/>.
    /// </summary>
    /// <returns>The generic <see cref="IMeasurePoint"/>.</returns>
    protected abstract IMeasurePoint CreateMeasurePointGeneric( PhysicalMeasurePoint physicalMeasurePoint,
        PhysicalMeasurePoint? visualMeasurePoint = default );

    protected void AddMeasurePointGeneric( IMeasurePoint newMeasurePoint )
    {
        // The point goes into ETake first, so ETake.AllMeasurePointsPopulated and
        // AnyMeasurePointPopulated already count it when progress is raised below.
        ETake.MeasurePoints.Add( newMeasurePoint );

        var newMPv = MeasurePointViewModelFactory.GetGenericMeasurePointViewModel( newMeasurePoint );
        MeasurePoints.Add( newMPv );

        // The point is subscribed before progress is raised, so later value changes of this point
        // update consolidation and progress.
        SubscribeMeasurePoint( newMPv );
        HandleAnalysisProgressChange();
    }

    private void SubscribeMeasurePoint( IMeasurePointViewModel newMPv )
    {
        newMPv.DefiningValuesChanged += OnDefiningValuesChanged;
        newMPv.InterpretationsChanged += OnInterpretationsChanged;
    }

    private void OnInterpretationsChanged( object sender, EventArgs e )
    {
        var combinedInterpretation = GetCombinedInterpretation();
        if( combinedInterpretation is { } i )
        {
            CombinedInterpretation = new MeasurementInterpretationRangeViewModel( i );
        }
        else
        {
            // A null combined result clears any earlier one, unlike SoftReset, which keeps it.
            CombinedInterpretation = null;
        }
    }

    private void OnDefiningValuesChanged( object sender, EventArgs e )
    {
        // Consolidation is refreshed before progress is raised, so listeners see up-to-date
        // consolidated values.
        if( ConsolidatedMeasurePoints != null )
        {
            UpdateConsolidatedMeasurePoints();
        }
        HandleAnalysisProgressChange();
    }
    #endregion

    /// <summary>
    /// Order: UI bindings first, then the subclass hook, then the public event. This way, external
    /// listeners run after the subclass has reacted.
    /// </summary>
    protected void HandleAnalysisProgressChange()
    {
        // notify UI that progress values have changed
        RaisePropertyChanged( () => AllMeasurePointsPopulated );
        RaisePropertyChanged( () => AnyMeasurePointPopulated );
        RaisePropertyChanged( () => AnalysisComplete );

        // notify possible subclass implementation
        AnalysisProgressChange();

        // notify consuming class
        RaiseAnalysisProgressChanged();
    }

    protected virtual void AnalysisProgressChange()
    {
    }

    #region Resets      
    public void ResetToFirstMeasurePoint()
    {
        var firstMP = MeasurePoints.FirstOrDefault();
        if( firstMP != null )
        {
            CurrentMeasurePoint = firstMP;
        }
    }

    public void ResetToFirstUnpopulatedMeasurePoint()
    {
        // "Unpopulated" means DefiningValue has no value. If every point is populated, the current
        // point stays unchanged.
        var firstUnpopulatedMeasurePoint = MeasurePoints.Where( x => !x.DefiningValue.HasValue ).FirstOrDefault();
        if( firstUnpopulatedMeasurePoint != null )
        {
            CurrentMeasurePoint = firstUnpopulatedMeasurePoint;
        }
    }
    
    public void SelectNextMeasurePoint()
    {
        if( MeasurePoints.Count > 0 )
        {
            // This skips to the current point and takes the one after it. For A, B, C with current
            // C, the result is null, so it wraps to A. If the current point is null or not in the
            // list, everything is skipped and it also falls back to the first point.
            var nextMeasurePoint = MeasurePoints.SkipWhile( x => !x.Equals( CurrentMeasurePoint ) ).ElementAtOrDefault( 1 );
            if( nextMeasurePoint != null )
            {
                CurrentMeasurePoint = nextMeasurePoint;
            }
            else
            {
                ResetToFirstMeasurePoint();
            }
        }
    }
    #endregion

    #region Handler Methods
    protected void HandleCurrentMeasurePointChanged()
    {
        // With consolidation, CurrentInterpretations does not depend on the current point, so it
        // is not re-announced.
        if( ConsolidatedMeasurePoints == null )
        {
            RaisePropertyChanged( () => CurrentInterpretations );
        }

        RaiseCurrentMeasurePointChanged();
    }

    protected void HandleConsolidatedMeasurePointsChanged()
    {
        RaisePropertyChanged( () => CurrentInterpretations );
    }

    #endregion
    
    #region Create Consolidated MeasurePoints
    protected virtual void DefineDefaultMeasurePoints()
    {
    }

    /// <summary>
    /// Should only do something when overridden.
    /// </summary>
    protected virtual List<IMeasurePoint> CreateConsolidatedMeasurePointsInternal()
    {
        // Null or an empty list leaves ConsolidatedMeasurePoints null. CurrentInterpretations then
        // uses the current point's interpretations.
        return null;
    }

    protected virtual void UpdateConsolidatedMeasurePoints()
    {
    }
    #endregion
}

/// <summary>
/// ViewModel base class for SkinAnalysis ETakes.
/// </summary>
public abstract class SkinAnalysisETakeViewModelBase<TSkinAnalysisETake, TMeasurePointViewModel, TMeasurePoint>
    : SkinAnalysisETakeViewModelBase where TSkinAnalysisETake : SkinAnalysisETakeBase<TMeasurePoint>
    where TMeasurePointViewModel : class, IMeasurePointViewModel
    where TMeasurePoint : class, IMeasurePoint
{
    /// <summary>
    /// Only use this if you created your own measure point that fits best.
    /// </summary>
    /// <returns>A specific <see cref="IMeasurePoint"/>.</returns>
    protected abstract TMeasurePoint CreateMeasurePoint( AgeGroup ageGroup,
        PhysicalMeasurePoint physicalMeasurePoint, PhysicalMeasurePoint? visualMeasurePoint = default );

    #region CurrentMeasurePoint
    /// <summary>
    /// Gets or sets the <see cref="TMeasurePointViewModel"/> that is currently selected for analysis.
    /// </summary>
    public new TMeasurePointViewModel CurrentMeasurePoint
    {
        // If the base's current point is not a TMeasurePointViewModel, this reads null.
        get => base.CurrentMeasurePoint as TMeasurePointViewModel;
        set
        {
            base.CurrentMeasurePoint = value;
            RaisePropertyChanged( () => CurrentMeasurePoint );
        }
    }
    #endregion

    #region MeasurePoints
    /// <summary>
    /// Gets a list of <see cref="TMeasurePointViewModel"/>s for all measure points involved in this <see cref="SkinAnalysisETakeViewModelBase"/>.
    /// </summary>
    public new ObservableCollection<TMeasurePointViewModel> MeasurePoints
    {
        get
        {
            // A new snapshot is returned on every read. Adding to it does not change the base
            // list, and base collection changes are not observed through it. Any element of
            // another type throws InvalidCastException.
            var newMPvs = new ObservableCollection<TMeasurePointViewModel>();
            foreach( var mp in base.MeasurePoints )
            {
                newMPvs.Add( (TMeasurePointViewModel)mp );
            }
            return newMPvs;
        }
    }
    #endregion

    protected SkinAnalysisETakeViewModelBase( TSkinAnalysisETake eTake, AgeGroup ageGroup )
        : base( eTake, ageGroup )
    {
    }

    #region Create MeasurePoints
    protected override IMeasurePoint CreateMeasurePointGeneric( PhysicalMeasurePoint physicalMeasurePoint,
        PhysicalMeasurePoint? visualMeasurePoint = default )
    {
        // AgeGroup is set in the base constructor before Prepare, so it is available when default
        // points are created during Prepare.
        return CreateMeasurePoint( AgeGroup, physicalMeasurePoint, visualMeasurePoint );
    }

    public void AddMeasurePoint( TMeasurePoint newMeasurePoint )
    {
        AddMeasurePointGeneric( newMeasurePoint );
    }

    /// <summary>
    /// Should only do something when overridden.
    /// </summary>
    protected override List<IMeasurePoint> CreateConsolidatedMeasurePointsInternal()
    {
        var typedConsolidatedMeasurePoints = CreateConsolidatedMeasurePoints();
        if( typedConsolidatedMeasurePoints != null )
        {
            // This copies the typed list as IMeasurePoint. An empty list passes through, and
            // Prepare treats it like null.
            return [.. typedConsolidatedMeasurePoints.Cast<IMeasurePoint>()];
        }

        // base did nothing, so we do nothing, too
        return null;
    }

    /// <summary>
    /// Only use this if you created your own measure point that fits best.
    /// </summary>
    /// <returns>A list of specific <see cref="IMeasurePoint"/>s.</returns>
    protected virtual List<TMeasurePoint> CreateConsolidatedMeasurePoints()
    {
        return null;
    }
    #endregion
}
