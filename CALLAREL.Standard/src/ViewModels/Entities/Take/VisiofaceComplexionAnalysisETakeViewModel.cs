/*
 * Computes a complexion value for one Visioface image over the current point's mask polygons and
 * stores it, with the raw and result images, on that point. The generic base calls
 * ProvideImageProcessingResultImageAndValue, passes the resulting container to
 * SetAnalysisValueOfCurrentMeasurePoint and disposes it afterwards. CreateMeasurePoint builds
 * single-value points that carry their complexion interpretation.
 */
namespace CALLAREL.Standard.ViewModels.Entities.Take;

using DataModel.Entities;
using DataModel.Definitions.Enums;
using DataModel.Serializables.MeasurePoint;
using DataModel.Serializables.ROI;
using Containers;
using Helpers;
using Serializables.MeasurePoint;

using System.Drawing;

/// <summary>
/// Visioface complexion: the evenness of the skin tone inside the regions of interest.
/// </summary>
public class VisiofaceComplexionAnalysisETakeViewModel : VisiofaceSkinAnalysisETakeViewModelBase<BasicImageAnalysisValueContainer>
{
    public override SkinAnalysisType SkinAnalysisType => SkinAnalysisType.Complexion;

    /// <summary>
    /// One populated point is enough for completion, and DefineDefaultMeasurePoints adds only the
    /// face point.
    /// </summary>
    public override bool AnalysisComplete => AnyMeasurePointPopulated;

    public VisiofaceComplexionAnalysisETakeViewModel( VFComplexionAnalysisETake eTake, AgeGroup ageGroup, VisiofaceAngle captureAngle, List<ROIPolygon> defaultROIs = null )
        : base( eTake, ageGroup, captureAngle, defaultROIs )
    {
    }

    protected override void DefineDefaultMeasurePoints() => AddMeasurePoint( PhysicalMeasurePoint.Face );

    protected override BasicImageAnalysisValueContainer ProvideImageProcessingResultImageAndValue( Bitmap inputImage ) =>
        RoiImageHelper.AnalyseComplexion( inputImage, MaskPoints );

    /// <summary>
    /// A current point of any other type is skipped without storing anything. Whatever the point
    /// keeps must be taken from the container here, because the base disposes the container right
    /// after this returns.
    /// </summary>
    protected override void SetAnalysisValueOfCurrentMeasurePoint( BasicImageAnalysisValueContainer newAnalysisValue )
    {
        if (CurrentMeasurePoint is SingleValueVisiofaceMeasurePointViewModel currentMeasurePoint)
        {
            currentMeasurePoint.SetImagesAndValue( newAnalysisValue.RawImage, newAnalysisValue.ResultImage, FileStructureHelper.TempFolder, newAnalysisValue.Value );
        }
    }

    protected override IVisiofaceMeasurePoint CreateMeasurePoint( AgeGroup ageGroup, PhysicalMeasurePoint physicalMeasurePoint, PhysicalMeasurePoint? visualMeasurePoint = null )
    {
        var interpretation = InterpretationsHelper.GetInterpretation( InterpretationCategory.Visioface, SkinTypeInterpretation.Complexion, ageGroup, physicalMeasurePoint );
        return new SingleValueVisiofaceMeasurePoint( SkinAnalysisType, interpretation, physicalMeasurePoint, _defaultROIs, visualMeasurePoint );
    }
}
