/*
 * Analyses hand-camera images for pigment spots under red illumination in a free-form take. Each
 * image is processed on a worker task by two spot detectors built with different parameters. Each
 * detector gives a percentage of the image area covered by its blobs, and the two detectors yield
 * two scores. The resulting container, holding both scores, a copy of the raw image and an overlay
 * image, is appended to a dual-value image measure point. Each measure point is created with one
 * interpretation range for each of the two scores.
 */
using JALDATIX.Device.Camera;
using JALDATIX.IP.ImageLib.Blobs;
using JALDATIX.IP.ImageLib.Packs;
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
using System.Linq;

namespace CALLAREL.Standard.ViewModels.Entities.Take
{
    public class SpotsFreeAnalysisETakeViewModel : HandCameraSkinAnalysisETakeViewModelBase<SpotsAnalysisValueContainer>
    {

        #region ViewModelBase

        public override SkinAnalysisType SkinAnalysisType => SkinAnalysisType.Spots;

        public override Definitions.Enums.HandCameraIlluminationMode IlluminationMode => Definitions.Enums.HandCameraIlluminationMode.Red;

        public override bool AnalysisComplete => AnyMeasurePointPopulated;

        public SpotsFreeAnalysisETakeViewModel(SpotsAnalysisETake eTake,
                                               AgeGroup ageGroup,
                                               GenericCamera camera = null,
                                               MDSDevice mdsDevice = null)
             : base(eTake, ageGroup, camera, mdsDevice)
        {

        }

        /// <summary>
        /// Image processing runs off the calling thread; any exception inside yields a null result
        /// instead of a faulted task.
        /// </summary>
        protected override Task<SpotsAnalysisValueContainer> ProvideImageProcessingResultImageAndValueGenericAsync(Bitmap inputImage)
        {
            return Task.Run<SpotsAnalysisValueContainer>(() =>
            {
                try
                {
                    // Two detectors run on the same input: the first gives the distinct-spot score
                    // and the second gives the structure score.
                    Spots spotsExact = new Spots(22);

                    Spots spotsZusammen = new Spots(120);

                    Bitmap exactSpotsImage = null;
                    Bitmap groupedSpotsImage = null;
                    Bitmap overlayImage = null;

                    exactSpotsImage = spotsExact.Apply(inputImage);

                    groupedSpotsImage = spotsZusammen.Apply(inputImage);

                    overlayImage = spotsExact.ApplyAdditional(inputImage, 120);

                    // Coverage is the summed blob pixel count over the total pixel count. Example:
                    // on a 640 × 480 image (307,200 pixels), blobs totalling 3,072 pixels give 1
                    // %.
                    double spotcountpixelcount = spotsExact.BlobList.Sum(c => c.PixelCount);

                    double spotcountproz = 100 * spotcountpixelcount / (inputImage.Width * inputImage.Height);

                    double groupcountpixelcount = spotsZusammen.BlobList.Sum(c => c.PixelCount);

                    double groupcountproz = 100 * groupcountpixelcount / (inputImage.Width * inputImage.Height);


                    // The per-detector result images are only needed for the blob lists and are
                    // disposed; the overlay is kept, because it becomes the container's result
                    // image.
                    exactSpotsImage?.Dispose();
                    groupedSpotsImage?.Dispose();

                    // The raw image is copied into a new Bitmap, so the container does not share
                    // the caller's input bitmap.
                    return new SpotsAnalysisValueContainer(spotcountproz, groupcountproz, new Bitmap(inputImage),
                                                              overlayImage);

                }
                catch (Exception)
                {
                    return null;
                }
            });
        }

        /// <summary>
        /// Only a dual-value image point accepts the result; with any other point type, or no
        /// point, the container is ignored. Both images go to the temp folder with the two scores.
        /// </summary>
        public override void AppendAnalysisValueToCurrentMeasurePoint(SpotsAnalysisValueContainer newAnalysisValue)
        {
            if (CurrentMeasurePoint is DualValueImageMeasurePointViewModel viewmodel)
            {
                viewmodel.AppendImagesAndValue(
                    newAnalysisValue.RawImage,
                    newAnalysisValue.ResultImage,
                    FileStructureHelper.TempFolder,
                    newAnalysisValue.SpotsAmountValue,
                    newAnalysisValue.SpotStructuresValue);
            }
        }

        protected override IImageMeasurePoint CreateMeasurePoint(AgeGroup ageGroup, PhysicalMeasurePoint physicalMeasurePoint, PhysicalMeasurePoint? visualMeasurePoint = null)
        {
            // Each score has its own interpretation range, looked up in the camera category for
            // distinct spots and for spot structures.
            MeasurementInterpretationRange ir1 = InterpretationsHelper.GetInterpretation(InterpretationCategory.Camera, SkinTypeInterpretation.SpotsDistinct, ageGroup, physicalMeasurePoint);
            MeasurementInterpretationRange ir2 = InterpretationsHelper.GetInterpretation(InterpretationCategory.Camera, SkinTypeInterpretation.SpotStructures, ageGroup, physicalMeasurePoint);

            return new DualValueImageMeasurePoint(SkinAnalysisType, ir1, ir2, physicalMeasurePoint, visualMeasurePoint);
        }


        #endregion
    }
}
