/*
 * Adds capture-angle handling, image-based calculation and a 3D visualization command to the
 * generic skin analysis view model for Visioface measure points. The constructor stores the
 * default ROIs and the capture angle first and only then runs the inherited preparation, so
 * measure point setup sees both values. Calculation is left to subclasses through
 * SetRawImageAndCalculate.
 */
using JALDATIX.IP.ImageAnalyzer;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.DataModel.Entities;
using CALLAREL.DataModel.Serializables.MeasurePoint;
using CALLAREL.DataModel.Serializables.ROI;
using CALLAREL.Standard.ViewModels.Serializables.MeasurePoint;
using CALLAREL.Standard.ViewModels.Serializables.ROI;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Linq;
using System.Drawing;
using System.IO;


namespace CALLAREL.Standard.ViewModels.Entities.Take;

/// <summary>
/// An MVX ViewModel which represents a <see cref="VFAnalysisETakeBase"/>.
/// Used for Visia/Visiskin/Visioface 2.0 analysis.
/// </summary>
public abstract class VisiofaceSkinAnalysisETakeViewModelBase : SkinAnalysisETakeViewModelBase<VFAnalysisETakeBase,
    IVisiofaceMeasurePointViewModel,
    IVisiofaceMeasurePoint>
{
    /// <summary>
    /// Default ROI polygons handed in at construction; null when the caller passes none.
    /// </summary>
    protected List<ROIPolygon> _defaultROIs;

    /// <summary>
    /// Gets the mask points <see cref="ROIPolygonViewModel"/>.
    /// </summary>
    public virtual List<ROIPolygonViewModel> MaskPoints => CurrentMeasurePoint?.ROIs;

    /// <summary>
    /// Gets or sets the capture angle of the skin image.
    /// 
    /// Used to filter <see cref="IMeasurePoint"/>s which are defined for a specific angle.
    /// </summary>
    public VisiofaceAngle CaptureAngle
    {
        // Falls back to the enum default when the take is not a VFAnalysisETakeBase.
        get => (ETake as VFAnalysisETakeBase)?.CaptureAngle ?? default;
        set
        {
            // For any other take type the value is dropped and no change notification is raised.
            if( ETake is VFAnalysisETakeBase vfTake )
            {
                vfTake.CaptureAngle = value;
                RaisePropertyChanged( () => CaptureAngle );
            }
        }
    }

    /// <summary>
    /// The base constructor already calls Prepare, but the override below does nothing, so the real
    /// preparation is deferred until the fields are set.
    /// </summary>
    public VisiofaceSkinAnalysisETakeViewModelBase( VFAnalysisETakeBase eTake, AgeGroup ageGroup, VisiofaceAngle captureAngle, List<ROIPolygon> defaultROIs = null )
        : base( eTake, ageGroup )
    {
        _defaultROIs = defaultROIs;
        CaptureAngle = captureAngle;
        // Calls the inherited Prepare explicitly, because a plain Prepare call would reach the
        // empty override.
        base.Prepare();
    }

    /// <inheritdoc />
    protected override void Prepare()
    {
        // nothing to do here.
    }

    #region SetRawImageAndCalculate
    public abstract void SetRawImageAndCalculate( string filepathOfImage );

    /// <summary>
    /// Runs the synchronous calculation on a thread-pool thread; any exception surfaces through the
    /// returned task.
    /// </summary>
    public Task SetRawImageAndCalculateAsync( string filepathOfImage )
    {
        return Task.Run( () =>
        {
            SetRawImageAndCalculate( filepathOfImage );
        } );
    }
    #endregion

    /// <summary>
    /// The getter builds a new command on each access.
    /// </summary>
    public IMvxCommand ShowVisioface3DVisualizationCommand => new MvxCommand<object>( async ps =>
    {
        // get bitmap for visualization from the passed bitmap or image file, if any
        Bitmap bitmap = null;
        if( ps is Bitmap b )
        {
            // Works on a copy, so disposing it after navigation leaves the caller's bitmap
            // untouched.
            bitmap = new Bitmap( b );
        }
        else if( ps is string pathToBitmap && File.Exists( pathToBitmap ) )
        {
            // A missing file or any other parameter leaves the bitmap null, and it is passed on as
            // null.
            bitmap = new Bitmap( pathToBitmap );
        }

        var navigationService = Mvx.IoCProvider.Resolve<IMvxNavigationService>();
        await navigationService.ChangePresentation( new JALDATIX.Standard.MvX.PresentationHints.AnimationTypePresentationHint( JALDATIX.Standard.MvX.PresentationHints.PresentationHintAnimationType.ViewGrow ) );
        var parameters = new Topography3DDialogVMParameters(
            useInternalAnalyzedBitmap : true,
            bitmap: bitmap,
            olucData : null,
            zScaleFactor: 0.12,
            comboSelectionIndex: 1,
            spotDetectionMode : PeakType.Light
        );
        await navigationService.Navigate<Visioface3DDialogViewModel, Topography3DDialogVMParameters>( parameters );
        // Disposes the copy or loaded bitmap once the navigation task has completed.
        bitmap?.Dispose();
    } );
}
