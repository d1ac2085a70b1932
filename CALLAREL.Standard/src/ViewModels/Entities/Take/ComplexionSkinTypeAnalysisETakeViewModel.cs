namespace CALLAREL.Standard.ViewModels.Entities.Take;

using DataModel.Entities;
using DataModel.Definitions.Enums;
using DataModel.Serializables.MeasurePoint;
using Containers;
using Definitions.Enums;
using Helpers;
using Serializables.MeasurePoint;

using JALDATIX.Device.Camera;
using System.Drawing;
using System.Threading.Tasks;

/// <summary>
/// Complexion analysis of the facial skin tour under red illumination: the evenness of the skin
/// tone over the whole image, measured on the cheeks.
/// </summary>
public class ComplexionSkinTypeAnalysisETakeViewModel : HandCameraSkinAnalysisETakeViewModelBase<BasicImageAnalysisValueContainer>
{
    /// <summary>
    /// This type is also passed into each measure point made by CreateMeasurePoint.
    /// </summary>
    public override SkinAnalysisType SkinAnalysisType => SkinAnalysisType.Complexion;

    public override HandCameraIlluminationMode IlluminationMode => HandCameraIlluminationMode.Red;

    /// <summary>
    /// Complete as soon as one measure point holds a value.
    /// </summary>
    public override bool AnalysisComplete => AnyMeasurePointPopulated;

    /// <summary>
    /// Camera and device default to null and go to the base unchanged.
    /// </summary>
    public ComplexionSkinTypeAnalysisETakeViewModel( ComplexionAnalysisETake eTake, AgeGroup ageGroup, GenericCamera camera = null, Standard.Device.MDSDevice mdsDevice = null )
        : base( eTake, ageGroup, camera, mdsDevice )
    {
    }

    /// <summary>
    /// Only the cheeks point is added, so a complexion take normally has a single measure point.
    /// </summary>
    protected override void DefineDefaultMeasurePoints() => AddMeasurePoint( PhysicalMeasurePoint.Cheeks );

    /// <summary>
    /// Task.Run runs the analysis off the calling thread; the second argument is passed as null.
    /// </summary>
    protected override Task<BasicImageAnalysisValueContainer> ProvideImageProcessingResultImageAndValueGenericAsync( Bitmap inputImage ) =>
        Task.Run( () => RoiImageHelper.AnalyseComplexion( inputImage, null ) );

    public override void AppendAnalysisValueToCurrentMeasurePoint( BasicImageAnalysisValueContainer newAnalysisValue )
    {
        // If the current point is not a single-value image point, or is null, the result is
        // dropped and nothing is stored.
        if (CurrentMeasurePoint is SingleValueImageMeasurePointViewModel currentMeasurePoint)
        {
            // Stores the raw image, the result image and the value together, with the temporary
            // folder passed for the image files.
            currentMeasurePoint.AppendImagesAndValue( newAnalysisValue.RawImage, newAnalysisValue.ResultImage, FileStructureHelper.TempFolder, newAnalysisValue.Value );
        }
    }

    protected override IImageMeasurePoint CreateMeasurePoint( AgeGroup ageGroup, PhysicalMeasurePoint physicalMeasurePoint, PhysicalMeasurePoint? visualMeasurePoint = null )
    {
        // The rating is looked up by camera category, complexion, age group and physical point, so
        // the same value can rate differently per age group or point.
        var interpretation = InterpretationsHelper.GetInterpretation( InterpretationCategory.Camera, SkinTypeInterpretation.Complexion, ageGroup, physicalMeasurePoint );
        // The visual measure point is passed through and may be null.
        return new SingleValueImageMeasurePoint( SkinAnalysisType, interpretation, physicalMeasurePoint, visualMeasurePoint );
    }
}
