/*
 * Generic layer for face-image takes that turns one image file into an analysis container and
 * hands it to the subclass. SetRawImageAndCalculate loads the bitmap and calls the abstract
 * ProvideImageProcessingResultImageAndValue. When a container comes back, it routes it through
 * SetAnalysisValueOfCurrentMeasurePointGeneric, which disposes the container after the abstract
 * SetAnalysisValueOfCurrentMeasurePoint has used it. Activation and deactivation forward to empty
 * virtual hooks that subclasses may override.
 */
namespace CALLAREL.Standard.ViewModels.Entities.Take;

using DataModel.Entities;
using DataModel.Definitions.Enums;
using Containers;

using JALDATIX.IP.FastImage;
using System.Threading.Tasks;

using Color = System.Drawing.Color;
using Bitmap = System.Drawing.Bitmap;

/// <summary>
/// The container type must be a disposable reference type, as the using declarations below require.
/// </summary>
public abstract class VisiofaceSkinAnalysisETakeViewModelBase<TAnalysisValueContainer> : VisiofaceSkinAnalysisETakeViewModelBase
    where TAnalysisValueContainer : class, IImageAnalysisValueContainer
{
    #region Abstract

    /// <summary>
    /// The container is disposed as soon as this call returns, so an implementation must copy
    /// anything it keeps rather than hold the container itself.
    /// </summary>
    protected abstract void SetAnalysisValueOfCurrentMeasurePoint( TAnalysisValueContainer newAnalysisValue );

    protected abstract TAnalysisValueContainer ProvideImageProcessingResultImageAndValue( Bitmap inputImage );

    #endregion Abstract    

    // constructor
    public VisiofaceSkinAnalysisETakeViewModelBase( VFAnalysisETakeBase eTake, AgeGroup ageGroup, VisiofaceAngle captureAngle, List<DataModel.Serializables.ROI.ROIPolygon>? defaultROIs = null )
        : base( eTake, ageGroup, captureAngle, defaultROIs )
    {
    }

    // methods

    #region ISkinAnalysisETakeViewModelBase implementation

    // measurement

    protected override void ActivateMeasurement()
    {
        // default behaviour
        MeasurementActivated();
    }

    /// <summary>
    /// Empty hook called by ActivateMeasurement; a subclass can override it to react when
    /// measurement starts.
    /// </summary>
    protected virtual void MeasurementActivated()
    {
    }

    protected override void DeactivateMeasurement()
    {
        // default behaviour
        MeasurementDeactivated();
    }

    /// <summary>
    /// Empty hook called by DeactivateMeasurement when measurement stops.
    /// </summary>
    protected virtual void MeasurementDeactivated()
    {
    }

    /// <summary>
    /// Runs synchronously on the caller's thread, unlike
    /// ProvideImageProcessingResultImageAndValueAsync.
    /// </summary>
    public override void SetRawImageAndCalculate( string filepathOfImage )
    {
        var inputImage = new Bitmap( filepathOfImage );

        // The container is disposed at the end of the method, and a null result skips the store
        // step.
        using var resultValueContainer = ProvideImageProcessingResultImageAndValue( inputImage );

        if (resultValueContainer is not null)
            SetAnalysisValueOfCurrentMeasurePointGeneric( resultValueContainer );

        // cleanup
        GC.Collect();
        GC.SuppressFinalize( this );
    }

    public void SetAnalysisValueOfCurrentMeasurePointGeneric( TAnalysisValueContainer newAnalysisValue )
    {
        // Null input is ignored, so a failed result can be passed in directly.
        if (newAnalysisValue is null)
            return;

        using var disposableResult = newAnalysisValue;
        SetAnalysisValueOfCurrentMeasurePoint( disposableResult );
    }

    #endregion ISkinAnalysisETakeViewModelBase implementation 

    #region real time measurement helpers

    /// <summary>
    /// Moves the synchronous abstract method onto the thread pool for callers that must not block.
    /// </summary>
    protected Task<TAnalysisValueContainer?> ProvideImageProcessingResultImageAndValueAsync( Bitmap inputImage ) =>
        Task.Run( () => ProvideImageProcessingResultImageAndValue( inputImage ) );

    #endregion real time measurement helpers

}
