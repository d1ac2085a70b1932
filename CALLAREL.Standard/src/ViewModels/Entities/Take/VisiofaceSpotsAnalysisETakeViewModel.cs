/*
 * Spots variant of the Visioface skin analysis take: it defines a single Face measure point by
 * default, turns an input bitmap into a percentage value plus raw and contour images, and writes
 * them into the current measure point. Measure points are built as single-value Visioface points,
 * and their interpretation comes from the SpotsDistinct table for the age group and point.
 */
namespace CALLAREL.Standard.ViewModels.Entities.Take;

using DataModel.Entities;
using DataModel.Definitions.Enums;
using DataModel.Serializables.MeasurePoint;
using DataModel.Serializables.ROI;
using Containers;
using Helpers;
using Serializables.MeasurePoint;

using JALDATIX.IP.ImageAnalyzer;
using System.Drawing;

/// <summary>
/// Visioface spots: the share of the regions of interest covered by distinct spots.
/// </summary>
public class VisiofaceSpotsAnalysisETakeViewModel : VisiofaceSkinAnalysisETakeViewModelBase<BasicImageAnalysisValueContainer>
{
    public override SkinAnalysisType SkinAnalysisType => SkinAnalysisType.Spots;

    /// <summary>
    /// True once any measure point holds a value; with only the default Face point, that means the
    /// face result.
    /// </summary>
    public override bool AnalysisComplete => AnyMeasurePointPopulated;

    public VisiofaceSpotsAnalysisETakeViewModel( VFSpotsAnalysisETake eTake, AgeGroup ageGroup, VisiofaceAngle captureAngle, List<ROIPolygon> defaultROIs = null )
        : base( eTake, ageGroup, captureAngle, defaultROIs )
    {
    }

    protected override void DefineDefaultMeasurePoints() => AddMeasurePoint( PhysicalMeasurePoint.Face );

    protected override BasicImageAnalysisValueContainer ProvideImageProcessingResultImageAndValue( Bitmap inputImage )
    {
        // Spots are the blobs within the library's area limits.
        var blobs = RoiImageHelper.DetectBlobs( inputImage, MaskPoints, new AnalysisParams { AreaCheck = true } );
        // The predicate accepts every blob, so the value counts all detected spots; new Bitmap
        // copies the input so the container keeps its own raw image.
        return new BasicImageAnalysisValueContainer( blobs.AreaPercent( _ => true ), new Bitmap( inputImage ), blobs.DrawContours( 2, Color.Yellow ) );
    }

    protected override void SetAnalysisValueOfCurrentMeasurePoint( BasicImageAnalysisValueContainer newAnalysisValue )
    {
        // CreateMeasurePoint builds a SingleValueVisiofaceMeasurePoint, which the factory wraps in
        // this view model type; for any other current point the result is dropped.
        if (CurrentMeasurePoint is SingleValueVisiofaceMeasurePointViewModel currentMeasurePoint)
        {
            currentMeasurePoint.SetImagesAndValue( newAnalysisValue.RawImage, newAnalysisValue.ResultImage, FileStructureHelper.TempFolder, newAnalysisValue.Value );
        }
    }

    protected override IVisiofaceMeasurePoint CreateMeasurePoint( AgeGroup ageGroup, PhysicalMeasurePoint physicalMeasurePoint, PhysicalMeasurePoint? visualMeasurePoint = null )
    {
        var interpretation = InterpretationsHelper.GetInterpretation( InterpretationCategory.Visioface, SkinTypeInterpretation.SpotsDistinct, ageGroup, physicalMeasurePoint );
        return new SingleValueVisiofaceMeasurePoint( SkinAnalysisType, interpretation, physicalMeasurePoint, _defaultROIs, visualMeasurePoint );
    }
}
