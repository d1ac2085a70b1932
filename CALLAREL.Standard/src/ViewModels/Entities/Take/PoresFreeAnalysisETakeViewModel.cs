/*
 * Pore analysis for the hand camera under blue light. FastRGB's PorenMessung2 runs on a worker
 * task and returns a small-pore value, a big-pore value and a marked-up result image, along with
 * three counts and a size that this code does not use. The two values and copies of both images go
 * into a PoresAnalysisValueContainer, and an exception makes the task return null instead.
 * AppendAnalysisValueToCurrentMeasurePoint writes small then big into a dual-value point. This
 * matches CreateMeasurePoint, which pairs a fine-pore and a coarse-pore interpretation chosen by
 * age group and location.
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

public class PoresFreeAnalysisETakeViewModel : HandCameraSkinAnalysisETakeViewModelBase<PoresAnalysisValueContainer>
{
    public override SkinAnalysisType SkinAnalysisType =>
        SkinAnalysisType.Pores;

    public override HandCameraIlluminationMode IlluminationMode => HandCameraIlluminationMode.Blue;

    public override bool AnalysisComplete => AnyMeasurePointPopulated;
    public override bool Supports3DVisualization => true;

    public PoresFreeAnalysisETakeViewModel( PoresAnalysisETake eTake, AgeGroup ageGroup, GenericCamera? camera = null, Standard.Device.MDSDevice? mdsDevice = null )
    : base( eTake, ageGroup, camera, mdsDevice )
    {
    }

    // implements abstract method of base class

    #region real time measurement helpers

    protected override Task<PoresAnalysisValueContainer?> ProvideImageProcessingResultImageAndValueGenericAsync( Bitmap inputImage )
    {
        // Exceptions are caught inside the task, so callers see a null result rather than a
        // faulted task.
        return Task.Run<PoresAnalysisValueContainer?>( () =>
        {
            double p_small;
            double p_big;
            int p_anz_all, p_anz_small, p_anz_big, p_size;
            try
            {

                // These initial zeros are overwritten by the out parameters of PorenMessung2.
                p_small = 0; // small
                p_big = 0; // big

                FastRGB? inputFastRgb = new FastRGB( inputImage );

                // The out argument replaces inputFastRgb with the result image. The remaining
                // literals and colours are fixed inputs, identical for every frame.
                inputFastRgb.PorenMessung2( out inputFastRgb, out p_small, out p_big, out p_anz_all, out p_anz_small, out p_anz_big, out p_size, 15, 0.02, 0.09, 0.5, FastRGB.CameraType.VisioScope, Color.FromArgb( 255, 0, 0 ), Color.FromArgb( 0, 255, 0 ), 1 );

                // Both bitmaps are copied, so the container owns its own images.
                return new PoresAnalysisValueContainer( p_small, p_big, new Bitmap( inputImage ), new Bitmap( inputFastRgb.Image ) );
            }
            catch (Exception ex)
            {
                return null;
            }
        } );
    }

    #endregion real time measurement helpers


    /// <summary>
    /// A point that is not dual-valued is skipped without error. The small value is stored first
    /// and the big value second.
    /// </summary>
    public override void AppendAnalysisValueToCurrentMeasurePoint( PoresAnalysisValueContainer newAnalysisValue )
    {
        if (CurrentMeasurePoint is DualValueImageMeasurePointViewModel currentMeasurePoint)
        {
            currentMeasurePoint.AppendImagesAndValue( newAnalysisValue.RawImage, newAnalysisValue.ResultImage, FileStructureHelper.TempFolder, newAnalysisValue.PoresSmallValue, newAnalysisValue.PoresBigValue );
        }
    }

    protected override DataModel.Serializables.MeasurePoint.IImageMeasurePoint CreateMeasurePoint( AgeGroup ageGroup, PhysicalMeasurePoint physicalMeasurePoint, PhysicalMeasurePoint? visualMeasurePoint = null )
    {
        var skinAnalysisType = SkinAnalysisType.Pores;
        // The fine interpretation pairs with PoresSmallValue and the coarse interpretation with
        // PoresBigValue, following the append order.
        var firstInterpretation = Standard.Helpers.InterpretationsHelper.GetInterpretation( InterpretationCategory.Camera, SkinTypeInterpretation.PoresFine, ageGroup, physicalMeasurePoint );
        var secondInterpretation = Standard.Helpers.InterpretationsHelper.GetInterpretation( InterpretationCategory.Camera, SkinTypeInterpretation.PoresCoarse, ageGroup, physicalMeasurePoint );

        return new DataModel.Serializables.MeasurePoint.DualValueImageMeasurePoint( skinAnalysisType, firstInterpretation, secondInterpretation, physicalMeasurePoint, visualMeasurePoint, true );
    }
}
