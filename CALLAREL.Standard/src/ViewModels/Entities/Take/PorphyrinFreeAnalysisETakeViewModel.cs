/*
 * Porphyrin analysis built on the porphyrin camera base. FastRGB's BakterienMessung runs on a
 * worker task with hue limits read from _visioporParameter, and of its outputs only a percentage
 * and the marked result image are kept. These, with a copy of the raw frame, form a
 * BasicImageAnalysisValueContainer. A failure yields null, and the FastRGB object is disposed
 * either way. The percentage is then stored on a single-value point whose interpretation depends
 * on age group and location.
 */
namespace CALLAREL.Standard.ViewModels.Entities.Take;

using Managers;
using DataModel.Entities;
using Helpers;
using DataModel.Definitions.Enums;
using Containers;
using Serializables.MeasurePoint;

using JALDATIX.IP.FastImage;
using System.Drawing;
using JALDATIX.Device.Camera;
using System.Threading.Tasks;

public class PorphyrinFreeAnalysisETakeViewModel : PorphyrinCameraSkinAnalysisETakeViewModelBase<BasicImageAnalysisValueContainer>
{
    public override SkinAnalysisType SkinAnalysisType =>
        SkinAnalysisType.Porphyrin;

    public override bool AnalysisComplete => AnyMeasurePointPopulated;

    public PorphyrinFreeAnalysisETakeViewModel( PorphyrinAnalysisETake eTake, AgeGroup ageGroup, GenericCamera? camera = null )
        : base( eTake, ageGroup, camera )
    {
    }

    // implements abstract method of base class

    #region real time measurement helpers

    protected override Task<BasicImageAnalysisValueContainer?> ProvideImageProcessingResultImageAndValueGenericAsync( Bitmap inputImage )
    {
        return Task.Run<BasicImageAnalysisValueContainer?>( () =>
        {
            FastRGB? inputFastRgb = new FastRGB( inputImage );
            try
            {
                // The hue thresholds are read from _visioporParameter again for every frame, so
                // any change there applies to the next capture.
                var hueMin = _visioporParameter.HueMin;
                var hueSeperator = _visioporParameter.HueSeperator;
                var hueMax = _visioporParameter.HueMax;

                // The arguments go in as hueMin, hueMax, then hueSeperator, not in the order they
                // were read above. Of the four out values, only the third, percent, is used.
                inputFastRgb.BakterienMessung( out inputFastRgb, hueMin, hueMax, hueSeperator, out _, out _, out var percent, out _, 25, 0.010, 10, Color.FromArgb( 0, 255, 0 ) );

                return new BasicImageAnalysisValueContainer( percent, new Bitmap( inputImage ), new Bitmap( inputFastRgb.Image ) );

            }
            catch (Exception ex)
            {
                return null;
            }
            finally
            {
                // Disposes whatever FastRGB object the variable holds at this point, after the
                // container has already copied its image.
                inputFastRgb.Dispose();
                inputFastRgb = null;
            }
        } );
    }

    #endregion real time measurement helpers


    /// <summary>
    /// Stores the percentage as the single value, and other point types are ignored.
    /// </summary>
    public override void AppendAnalysisValueToCurrentMeasurePoint( BasicImageAnalysisValueContainer newAnalysisValue )
    {
        if (CurrentMeasurePoint is SingleValueImageMeasurePointViewModel currentMeasurePoint)
        {
            currentMeasurePoint.AppendImagesAndValue( newAnalysisValue.RawImage, newAnalysisValue.ResultImage, FileStructureHelper.TempFolder, newAnalysisValue.Value );
        }
    }

    protected override DataModel.Serializables.MeasurePoint.IImageMeasurePoint CreateMeasurePoint( AgeGroup ageGroup, PhysicalMeasurePoint physicalMeasurePoint, PhysicalMeasurePoint? visualMeasurePoint = null )
    {
        var interpretation = Standard.Helpers.InterpretationsHelper.GetInterpretation( InterpretationCategory.Camera, SkinTypeInterpretation.Porphyrin, ageGroup, physicalMeasurePoint );
        return new DataModel.Serializables.MeasurePoint.SingleValueImageMeasurePoint( SkinAnalysisType, interpretation, physicalMeasurePoint, visualMeasurePoint, true );
    }
}
