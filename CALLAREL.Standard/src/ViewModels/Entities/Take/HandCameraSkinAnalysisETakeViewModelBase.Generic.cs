/*
 * Narrows the hand camera image-analysis view model to one concrete analysis value container type.
 * The base class's untyped AppendAnalysisValueToCurrentMeasurePoint and
 * ProvideImageProcessingResultImageAndValueAsync are overridden to forward to abstract typed
 * members, so derived classes only deal with TAnalysisValueContainer. Image processing runs on a
 * thread-pool thread through Task.Run.
 */
using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.DataModel.Entities;
using CALLAREL.DataModel.Serializables.MeasurePoint;
using CALLAREL.Standard.Containers;
using CALLAREL.Standard.Device;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Threading.Tasks;

namespace CALLAREL.Standard.ViewModels.Entities.Take
{
    /// <summary>
    /// Generic version of <see cref="HandCameraSkinAnalysisETakeViewModelBase"/> editing an <see cref="CameraAnalysisETakeBase"/> (derived type of it) with measurements in the shape of <see cref="ContinuousValueMeasurePoint"/>s.
    /// </summary>
    public abstract class HandCameraSkinAnalysisETakeViewModelBase<TAnalysisValueContainer> : HandCameraSkinAnalysisETakeViewModelBase
        where TAnalysisValueContainer : ImageAnalysisValueContainerBase
    {
        public HandCameraSkinAnalysisETakeViewModelBase(CameraAnalysisETakeBase eTake, AgeGroup ageGroup, JALDATIX.Device.Camera.GenericCamera camera = null, MDSDevice mdsDevice = null) : base(eTake, ageGroup, camera, mdsDevice)
        {
        }

        #region AnalysisValue
        public abstract void AppendAnalysisValueToCurrentMeasurePoint(TAnalysisValueContainer newAnalysisValue);

        public override void AppendAnalysisValueToCurrentMeasurePoint(ImageAnalysisValueContainerBase newAnalysisValue)
        {
            // The "as" cast gives null for a container of any other type, so the typed override
            // receives null instead of an exception being thrown.
            AppendAnalysisValueToCurrentMeasurePoint(newAnalysisValue as TAnalysisValueContainer);
        }
        #endregion

        #region ??
        protected override Task<ImageAnalysisValueContainerBase> ProvideImageProcessingResultImageAndValueAsync(Bitmap inputImage)
        {
            // Task.Run with an async lambda unwraps the inner task, so the returned task completes
            // when the typed processing finishes; its result is upcast to the base container type.
            return Task.Run<ImageAnalysisValueContainerBase>(async () =>
            {
                return await ProvideImageProcessingResultImageAndValueGenericAsync(inputImage);
            });
        }

        /// <summary>
        /// Derived classes implement the actual image processing here.
        /// </summary>
        protected abstract Task<TAnalysisValueContainer> ProvideImageProcessingResultImageAndValueGenericAsync(Bitmap inputImage);
        #endregion
    }
}
