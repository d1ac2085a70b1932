/*
 * Analyses hand-camera images for wrinkles under blue illumination in a free-form take, with 3D
 * visualization enabled. Each image is measured on a worker task, which returns one wrinkle score
 * with copies of the raw and processed images. The result is appended to a single-value image
 * measure point. That point is created with one interpretation range looked up for wrinkles in the
 * camera category.
 */
using JALDATIX.Device.Camera;
using JALDATIX.IP.FastImage;
using JALDATIX.ProbeFramework.Serializables.ProbeWrapper;
using JALDATIX.Standard;
using JALDATIX.Standard.Mvx;
using MvvmCross.Base;
using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.DataModel.Entities;
using CALLAREL.DataModel.Serializables.MeasurePoint;
using CALLAREL.DataModel.Serializables.MeasurementInterpretation;
using CALLAREL.Localization;
using CALLAREL.Standard.Containers;
using CALLAREL.Standard.Device;
using CALLAREL.Standard.Helpers;
using CALLAREL.Standard.ViewModels.Serializables.MeasurePoint;
using System;
using System.Drawing;
using System.Threading.Tasks;

namespace CALLAREL.Standard.ViewModels.Entities.Take
{
    public class WrinklesFreeAnalysisETakeViewModel : HandCameraSkinAnalysisETakeViewModelBase<BasicImageAnalysisValueContainer>
    {
        #region ViewModelBase

        public override SkinAnalysisType SkinAnalysisType => SkinAnalysisType.Wrinkles;

        public override Definitions.Enums.HandCameraIlluminationMode IlluminationMode => Definitions.Enums.HandCameraIlluminationMode.Blue;

        public override bool AnalysisComplete => AnyMeasurePointPopulated;

        public override bool Supports3DVisualization => true;

        public WrinklesFreeAnalysisETakeViewModel(WrinklesAnalysisETake eTake,
                                               AgeGroup ageGroup,
                                               GenericCamera camera = null,
                                               MDSDevice mdsDevice = null)
             : base(eTake, ageGroup, camera, mdsDevice)
        {

        }

        /// <summary>
        /// Image processing runs off the calling thread; any exception during it yields a null
        /// result instead of a faulted task.
        /// </summary>
        protected override Task<BasicImageAnalysisValueContainer> ProvideImageProcessingResultImageAndValueGenericAsync(Bitmap inputImage)
        {
            return Task.Run<BasicImageAnalysisValueContainer>(() =>
            {
                try
                {
                    // FastRGB wraps the input and is passed by ref to its own measurement call,
                    // which writes the score into wrinklesValue and leaves the processed picture in
                    // fr.Image.
                    FastRGB fr = new FastRGB(inputImage);

                    // Starts at 0 and is overwritten by the out argument of the measurement call.
                    double wrinklesValue = 0;

                    fr.FaltenMessung(out fr, out wrinklesValue, 15, 0.1, 20);


                    // Both images are copied into new Bitmaps, so the container holds its own
                    // copies of the input and of the processed image.
                    return new BasicImageAnalysisValueContainer(wrinklesValue,
                                                           new Bitmap(inputImage),
                                                           new Bitmap(fr.Image));


                }
                catch (Exception)
                {
                    return null;
                }
            });
        }

        /// <summary>
        /// Only a single-value image point accepts the result; with any other point type, or no
        /// point, the container is ignored. The images are written to the temp folder along with
        /// the score.
        /// </summary>
        public override void AppendAnalysisValueToCurrentMeasurePoint(BasicImageAnalysisValueContainer newAnalysisValue)
        {
            if (CurrentMeasurePoint is SingleValueImageMeasurePointViewModel viewmodel)
            {
                viewmodel.AppendImagesAndValue(
                    newAnalysisValue.RawImage,
                    newAnalysisValue.ResultImage,
                    FileStructureHelper.TempFolder,
                    newAnalysisValue.Value);
            }
        }

        protected override IImageMeasurePoint CreateMeasurePoint(AgeGroup ageGroup, PhysicalMeasurePoint physicalMeasurePoint, PhysicalMeasurePoint? visualMeasurePoint = null)
        {
            // The range depends on the age group and the physical point, so the same score can be
            // interpreted differently at different points.
            MeasurementInterpretationRange ir = InterpretationsHelper.GetInterpretation(InterpretationCategory.Camera, SkinTypeInterpretation.Wrinkles, ageGroup, physicalMeasurePoint);

            return new SingleValueImageMeasurePoint(SkinAnalysisType, ir, physicalMeasurePoint, visualMeasurePoint);
        }

        #endregion
    }
}
