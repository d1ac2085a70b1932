/*
 * Wrinkles variant of the Visioface skin analysis take: it defines a single Face measure point by
 * default, measures wrinkles inside the bounding rectangle of the mask points, and writes the
 * value with raw and result images into the current measure point. Interpretations come from the
 * Wrinkles table for the age group and point.
 */
namespace CALLAREL.Standard.ViewModels.Entities.Take;

using DataModel.Entities;
using DataModel.Definitions.Enums;
using DataModel.Serializables.MeasurePoint;
using DataModel.Serializables.ROI;
using Containers;
using Helpers;
using Serializables.MeasurePoint;

using JALDATIX.IP.FastImage;
using System.Drawing;

/// <summary>
/// Visioface wrinkles: the share of the area around the regions of interest taken by wrinkles.
/// </summary>
public class VisiofaceWrinklesAnalysisETakeViewModel : VisiofaceSkinAnalysisETakeViewModelBase<BasicImageAnalysisValueContainer>
{
    public override SkinAnalysisType SkinAnalysisType => SkinAnalysisType.Wrinkles;

    /// <summary>
    /// True once any measure point holds a value, which with the default setup means the Face
    /// point.
    /// </summary>
    public override bool AnalysisComplete => AnyMeasurePointPopulated;

    public VisiofaceWrinklesAnalysisETakeViewModel( VFWrinklesAnalysisETake eTake, AgeGroup ageGroup, VisiofaceAngle captureAngle, List<ROIPolygon> defaultROIs = null )
        : base( eTake, ageGroup, captureAngle, defaultROIs )
    {
    }

    protected override void DefineDefaultMeasurePoints() => AddMeasurePoint( PhysicalMeasurePoint.Face );

    protected override BasicImageAnalysisValueContainer ProvideImageProcessingResultImageAndValue( Bitmap inputImage )
    {
        // The wrinkles measurement of the hand camera, on the rectangle around the regions of interest.
        var section = new FastRGB( inputImage, RoiImageHelper.GetBounds( inputImage.Size, MaskPoints ) );
        // FaltenMessung runs with fixed arguments and returns both the processed section and the
        // value; changing those arguments changes every stored wrinkles result.
        section.FaltenMessung( out var resultSection, out double value, 15, 0.1, 20 );
        // The raw image is a full copy of the input, while the result image comes from the
        // processed section.
        return new BasicImageAnalysisValueContainer( value, new Bitmap( inputImage ), resultSection.Image );
    }

    protected override void SetAnalysisValueOfCurrentMeasurePoint( BasicImageAnalysisValueContainer newAnalysisValue )
    {
        // A current point that is not a single-value Visioface view model gets nothing; the points
        // made by CreateMeasurePoint match this type through the factory.
        if (CurrentMeasurePoint is SingleValueVisiofaceMeasurePointViewModel currentMeasurePoint)
        {
            currentMeasurePoint.SetImagesAndValue( newAnalysisValue.RawImage, newAnalysisValue.ResultImage, FileStructureHelper.TempFolder, newAnalysisValue.Value );
        }
    }

    protected override IVisiofaceMeasurePoint CreateMeasurePoint( AgeGroup ageGroup, PhysicalMeasurePoint physicalMeasurePoint, PhysicalMeasurePoint? visualMeasurePoint = null )
    {
        var interpretation = InterpretationsHelper.GetInterpretation( InterpretationCategory.Visioface, SkinTypeInterpretation.Wrinkles, ageGroup, physicalMeasurePoint );
        return new SingleValueVisiofaceMeasurePoint( SkinAnalysisType, interpretation, physicalMeasurePoint, _defaultROIs, visualMeasurePoint );
    }
}
