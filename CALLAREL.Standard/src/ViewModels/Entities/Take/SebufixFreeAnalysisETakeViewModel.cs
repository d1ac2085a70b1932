/*
 * Sebum analysis under red hand-camera light. The snap countdown is read from the device settings.
 * Each frame goes through FastRGB's FettMessung on a worker task, which yields a pixel count and a
 * result image. The count and copies of both images form a BasicImageAnalysisValueContainer, which
 * AppendAnalysisValueToCurrentMeasurePoint stores on a single-value point. CreateMeasurePoint
 * picks that point's interpretation from age group and location.
 */
namespace CALLAREL.Standard.ViewModels.Entities.Take;

using Helpers;
using DataModel.Entities;
using DataModel.Definitions.Enums;
using Containers;
using Serializables.MeasurePoint;
using Definitions.Enums;

using JALDATIX.IP.FastImage;
using System.Drawing;
using JALDATIX.Device.Camera;
using System.Threading.Tasks;

public class SebufixFreeAnalysisETakeViewModel : HandCameraSkinAnalysisETakeViewModelBase<BasicImageAnalysisValueContainer>
{
    /// <summary>
    /// The settings are loaded on every read, so a changed SebufixTimer takes effect the next time
    /// this property is read.
    /// </summary>
    protected override uint SnapCountdown
    => SettingsHelper.LoadApplicationSetting<DataModel.Serializables.Settings.DeviceSettings>().SebufixTimer;

    protected override double CaptureRoiPercent
    => 0.6;


    public override SkinAnalysisType SkinAnalysisType =>
        SkinAnalysisType.Sebufix;

    public override HandCameraIlluminationMode IlluminationMode => HandCameraIlluminationMode.Red;

    public override bool AnalysisComplete => AnyMeasurePointPopulated;

    public SebufixFreeAnalysisETakeViewModel( SebufixAnalysisETake eTake, AgeGroup ageGroup, GenericCamera? camera = null, Standard.Device.MDSDevice? mdsDevice = null )
    : base( eTake, ageGroup, camera, mdsDevice )
    {
    }

    // implements abstract method of base class

    #region real time measurement helpers

    protected override Task<BasicImageAnalysisValueContainer?> ProvideImageProcessingResultImageAndValueGenericAsync( Bitmap inputImage )
    {

        return Task.Run<BasicImageAnalysisValueContainer?>( () =>
        {
            FastRGB? inputFastRgb = new FastRGB( inputImage );
            double numberOfPixels;
            try
            {
                // numberOfPixels is the only numeric result and becomes the container's value. The
                // 25 is a fixed argument passed for every frame.
                inputFastRgb.FettMessung( out inputFastRgb, out numberOfPixels, 25 );

                return new BasicImageAnalysisValueContainer( numberOfPixels, new Bitmap( inputImage ), new Bitmap( inputFastRgb.Image ) );

            }
            catch (Exception ex)
            {
                // Null marks a failed frame, and the finally block still disposes the FastRGB
                // object.
                return null;
            }
            finally
            {
                inputFastRgb.Dispose();
                inputFastRgb = null;
            }
        } );
    }

    #endregion real time measurement helpers


    public override void AppendAnalysisValueToCurrentMeasurePoint( BasicImageAnalysisValueContainer newAnalysisValue )
    {
        // Only a single-value point receives the pixel count.
        if (CurrentMeasurePoint is SingleValueImageMeasurePointViewModel currentMeasurePoint)
        {
            currentMeasurePoint.AppendImagesAndValue( newAnalysisValue.RawImage, newAnalysisValue.ResultImage, FileStructureHelper.TempFolder, newAnalysisValue.Value );
        }
    }

    protected override DataModel.Serializables.MeasurePoint.IImageMeasurePoint CreateMeasurePoint( AgeGroup ageGroup, PhysicalMeasurePoint physicalMeasurePoint, PhysicalMeasurePoint? visualMeasurePoint = null )
    {
        var interpretation = Standard.Helpers.InterpretationsHelper.GetInterpretation( InterpretationCategory.Camera, SkinTypeInterpretation.SebufixSebum, ageGroup, physicalMeasurePoint );
        return new DataModel.Serializables.MeasurePoint.SingleValueImageMeasurePoint( SkinAnalysisType, interpretation, physicalMeasurePoint, visualMeasurePoint, true );
    }
}
