/*
 * Scaliness analysis for the hand camera under blue light. Each frame goes through FastRGB's
 * DesquamationEven on a worker task, which yields a scaliness amount, an evenness category and a
 * colour-coded result image. The category is mapped onto one of three fixed percentages. Both
 * numbers, plus copies of the raw and result images, go into a DesquamationAnalysisValueContainer.
 * AppendAnalysisValueToCurrentMeasurePoint stores that container only on a dual-value point, the
 * kind CreateMeasurePoint builds from an amount interpretation and an evenness interpretation.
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

public class DesquamationFreeAnalysisETakeViewModel : HandCameraSkinAnalysisETakeViewModelBase<DesquamationAnalysisValueContainer>
{
    protected override double CaptureRoiPercent
    => 0.6;


    public override SkinAnalysisType SkinAnalysisType =>
        SkinAnalysisType.Scaliness;

    public override HandCameraIlluminationMode IlluminationMode => HandCameraIlluminationMode.Blue;

    /// <summary>
    /// The take counts as finished as soon as any measure point holds a value.
    /// </summary>
    public override bool AnalysisComplete => AnyMeasurePointPopulated;

    public override bool Supports3DVisualization => true;

    protected override double VisualizationRoughness => 0.03;

    /// <summary>
    /// Six colours handed to DesquamationEven for painting the result image, passed in this order.
    /// </summary>
    private readonly Color[] _visualizationColors = new Color[]
    {
    Color.FromArgb( 0, 0, 0),       // out empty
    Color.FromArgb( 248, 214, 60),  // green
    Color.FromArgb( 240, 121, 4),   // yellow
    Color.FromArgb( 191, 8, 6),     // red
    Color.FromArgb( 111, 29, 9),    // dark red
    Color.FromArgb( 80, 0, 0)       // out of range
    };

    public DesquamationFreeAnalysisETakeViewModel( DesquamationAnalysisETake eTake, AgeGroup ageGroup, GenericCamera? camera = null, Standard.Device.MDSDevice? mdsDevice = null )
    : base( eTake, ageGroup, camera, mdsDevice )
    {
    }

    // implements abstract method of base class

    #region real time measurement helpers

    protected override Task<DesquamationAnalysisValueContainer?> ProvideImageProcessingResultImageAndValueGenericAsync( Bitmap inputImage )
    {

        // The image routine runs on a thread-pool task so the caller is not blocked, and any
        // exception inside yields a null container instead of a faulted task.
        return Task.Run<DesquamationAnalysisValueContainer?>( () =>
        {
            FastRGB? inputFastRgb = new FastRGB( inputImage );
            double? scaliness = null;
            int evennessCategory;
            try
            {
                // The out argument replaces inputFastRgb with the routine's output. That output is
                // the image the container copies below and the object the finally block disposes.
                inputFastRgb.DesquamationEven( out inputFastRgb, out scaliness, out evennessCategory, _visualizationColors, false );

                // get values
                double desquamationAmountValueInner = scaliness ?? default;

                // temporary desquamation evenness formula: {fine = 16,66%, very_fine = 50,00%, normal = 83,33%}
                double desquamationEvennessValueInner = evennessCategory switch
                {
                    <= 1 => 16.66,
                    >= 3 => 83.33,
                    _ => 50.0
                };

                // Both bitmaps are copied, so the container's images are independent of inputImage
                // and of the FastRGB object disposed in finally. For evenness, category 0 or 1
                // gives 16.66, category 2 gives 50.0, and 3 or more gives 83.33. A null scaliness
                // becomes 0.
                return new DesquamationAnalysisValueContainer( desquamationAmountValueInner, desquamationEvennessValueInner, new Bitmap( inputImage ), new Bitmap( inputFastRgb.Image ) );

            }
            catch (Exception ex)
            {
                // Null tells the caller that no result was produced for this frame.
                return null;
            }
            finally
            {
                // Runs on both the success path and the failure path, after the return value has
                // already been built.
                inputFastRgb.Dispose();
                inputFastRgb = null;
            }
        } );
    }

    #endregion real time measurement helpers


    /// <summary>
    /// If the current point is not a DualValueImageMeasurePointViewModel, the value is dropped
    /// without error. The amount goes in first and the evenness second, matching the interpretation
    /// order in CreateMeasurePoint.
    /// </summary>
    public override void AppendAnalysisValueToCurrentMeasurePoint( DesquamationAnalysisValueContainer newAnalysisValue )
    {
        if (CurrentMeasurePoint is DualValueImageMeasurePointViewModel currentMeasurePoint)
        {
            currentMeasurePoint.AppendImagesAndValue( newAnalysisValue.RawImage, newAnalysisValue.ResultImage, FileStructureHelper.TempFolder, newAnalysisValue.DesquamationAmountValue, newAnalysisValue.DesquamationEvennessValue );
        }
    }

    /// <summary>
    /// The amount interpretation depends on age group and body location, while the evenness
    /// interpretation depends only on the location.
    /// </summary>
    protected override DataModel.Serializables.MeasurePoint.IImageMeasurePoint CreateMeasurePoint( AgeGroup ageGroup, PhysicalMeasurePoint physicalMeasurePoint, PhysicalMeasurePoint? visualMeasurePoint = null )
    {
        var skinAnalysisType = SkinAnalysisType.Scaliness;
        var firstInterpretation = Standard.Helpers.InterpretationsHelper.GetInterpretation( InterpretationCategory.Camera, SkinTypeInterpretation.ScalinessAmount, ageGroup, physicalMeasurePoint );
        var secondInterpretation = Standard.Helpers.InterpretationsHelper.GetStaticScalinessEvennessInterpretation( physicalMeasurePoint );

        return new DataModel.Serializables.MeasurePoint.DualValueImageMeasurePoint( skinAnalysisType, firstInterpretation, secondInterpretation, physicalMeasurePoint, visualMeasurePoint, true );
    }
}
