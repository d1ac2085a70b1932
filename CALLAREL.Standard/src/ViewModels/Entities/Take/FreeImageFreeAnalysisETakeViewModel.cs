/*
 * Plain image capture with no analysis. Each frame is wrapped unchanged, as both the raw and the
 * result image, in a BasicImageAnalysisValueContainer whose value is 0. Appending stores the
 * pictures on a single-value point with a fixed value of 0. CreateMeasurePoint builds that point
 * from an interpretation that depends only on the physical location.
 */
namespace CALLAREL.Standard.ViewModels.Entities.Take;

using Managers;
using DataModel.Entities;
using Helpers;
using DataModel.Definitions.Enums;
using Containers;
using Serializables.MeasurePoint;
using Definitions.Enums;

using JALDATIX.IP.FastImage;
using System.Drawing;
using JALDATIX.Device.Camera;
using System.Threading.Tasks;

public class FreeImageFreeAnalysisETakeViewModel : HandCameraSkinAnalysisETakeViewModelBase<BasicImageAnalysisValueContainer>
{
    public override SkinAnalysisType SkinAnalysisType =>
        SkinAnalysisType.FreeImageCapture;

    public override HandCameraIlluminationMode IlluminationMode => HandCameraIlluminationMode.Undefined;

    /// <summary>
    /// Finished once any point holds a capture.
    /// </summary>
    public override bool AnalysisComplete => AnyMeasurePointPopulated;
    public override bool Supports3DVisualization => true;

    public FreeImageFreeAnalysisETakeViewModel( FreeImageAnalysisETake eTake, AgeGroup ageGroup, GenericCamera? camera = null, Standard.Device.MDSDevice? mdsDevice = null )
    : base( eTake, ageGroup, camera, mdsDevice )
    {
    }

    // implements abstract method of base class

    #region real time measurement helpers

    protected override Task<BasicImageAnalysisValueContainer?> ProvideImageProcessingResultImageAndValueGenericAsync( Bitmap inputImage ) =>
        Task.Run( () => new BasicImageAnalysisValueContainer( 0, new Bitmap( inputImage ), new Bitmap( inputImage ) ) );

    #endregion real time measurement helpers

    /// <summary>
    /// Only a SingleValueImageMeasurePointViewModel point takes the capture, and any other point
    /// type leaves it unstored. The container's value is not read; 0 is passed directly.
    /// </summary>
    public override void AppendAnalysisValueToCurrentMeasurePoint( BasicImageAnalysisValueContainer newAnalysisValue )
    {
        if (CurrentMeasurePoint is SingleValueImageMeasurePointViewModel currentMeasurePoint)
        {
            currentMeasurePoint.AppendImagesAndValue( newAnalysisValue.RawImage, newAnalysisValue.ResultImage, FileStructureHelper.TempFolder, 0 );
        }
    }

    protected override DataModel.Serializables.MeasurePoint.IImageMeasurePoint CreateMeasurePoint( AgeGroup ageGroup, PhysicalMeasurePoint physicalMeasurePoint, PhysicalMeasurePoint? visualMeasurePoint = null )
    {
        // Age group is not consulted here, unlike in the analysed takes.
        var interpretation = Standard.Helpers.InterpretationsHelper.GetStaticFreeImageCaptureInterpretation( physicalMeasurePoint );
        return new DataModel.Serializables.MeasurePoint.SingleValueImageMeasurePoint( SkinAnalysisType, interpretation, physicalMeasurePoint, visualMeasurePoint, true );
    }
}
