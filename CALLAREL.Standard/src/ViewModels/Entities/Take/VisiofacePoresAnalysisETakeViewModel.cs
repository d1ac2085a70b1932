/*
 * Measures fine and coarse pore coverage in one Visioface image. Blobs are detected inside the
 * current point's mask polygons and split by the library's size threshold. Their area shares are
 * stored on the current point, together with a copy of the input and a contour drawing. The
 * generic base runs the processing, hands the container to SetAnalysisValueOfCurrentMeasurePoint
 * and then disposes it. CreateMeasurePoint pairs each point with a fine and a coarse
 * interpretation.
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
/// Visioface pores: the shares of the regions of interest covered by fine and by coarse pores.
/// </summary>
public class VisiofacePoresAnalysisETakeViewModel : VisiofaceSkinAnalysisETakeViewModelBase<PoresAnalysisValueContainer>
{
    public override SkinAnalysisType SkinAnalysisType => SkinAnalysisType.Pores;

    public override bool AnalysisComplete => AnyMeasurePointPopulated;

    public VisiofacePoresAnalysisETakeViewModel( VFPoresAnalysisETake eTake, AgeGroup ageGroup, VisiofaceAngle captureAngle, List<ROIPolygon> defaultROIs = null )
        : base( eTake, ageGroup, captureAngle, defaultROIs )
    {
    }

    protected override void DefineDefaultMeasurePoints() => AddMeasurePoint( PhysicalMeasurePoint.Face );

    protected override PoresAnalysisValueContainer ProvideImageProcessingResultImageAndValue( Bitmap inputImage )
    {
        // The area limits leave out blobs as large as the region itself; pores may be tiny.
        var blobs = RoiImageHelper.DetectBlobs( inputImage, MaskPoints, new AnalysisParams { AreaCheck = true, AreaMin = 1 } );
        // Blobs below the library's size limit count as fine pores, the others as coarse pores.
        var limit = blobs.BlobAreaSmallBigThreshold;
        // With a limit of 50, for example, a blob of area 49 adds to the first value and one of
        // area 50 adds to the second, so each blob counts exactly once. The result image is the
        // contour drawing, kept next to a copy of the input.
        return new PoresAnalysisValueContainer( blobs.AreaPercent( b => b.Area < limit ), blobs.AreaPercent( b => b.Area >= limit ),
            new Bitmap( inputImage ), blobs.DrawContours( 2, Color.Yellow, 2, Color.Lime ) );
    }

    protected override void SetAnalysisValueOfCurrentMeasurePoint( PoresAnalysisValueContainer newAnalysisValue )
    {
        // A current point that is not dual-valued is skipped, and nothing is stored.
        if (CurrentMeasurePoint is DualValueVisiofaceMeasurePointViewModel currentMeasurePoint)
        {
            currentMeasurePoint.SetImagesAndValue( newAnalysisValue.RawImage, newAnalysisValue.ResultImage, FileStructureHelper.TempFolder, newAnalysisValue.PoresSmallValue, newAnalysisValue.PoresBigValue );
        }
    }

    protected override IVisiofaceMeasurePoint CreateMeasurePoint( AgeGroup ageGroup, PhysicalMeasurePoint physicalMeasurePoint, PhysicalMeasurePoint? visualMeasurePoint = null )
    {
        // Fine and coarse values get separate interpretations for the same age group and physical
        // point, in the order the dual point's constructor takes them.
        var fineInterpretation = InterpretationsHelper.GetInterpretation( InterpretationCategory.Visioface, SkinTypeInterpretation.PoresFine, ageGroup, physicalMeasurePoint );
        var coarseInterpretation = InterpretationsHelper.GetInterpretation( InterpretationCategory.Visioface, SkinTypeInterpretation.PoresCoarse, ageGroup, physicalMeasurePoint );
        return new DualValueVisiofaceMeasurePoint( SkinAnalysisType, fineInterpretation, coarseInterpretation, physicalMeasurePoint, _defaultROIs, visualMeasurePoint );
    }
}
