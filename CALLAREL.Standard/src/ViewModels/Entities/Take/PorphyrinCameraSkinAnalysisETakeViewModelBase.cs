/*
 * Porphyrin camera analysis view models built on a GenericCamera. The non-generic class loads the
 * device settings when it is constructed and keeps their VisioporParameter in a protected field
 * for derived classes. The generic subclass binds analysis values to one container type: the
 * untyped append and image-processing overrides cast or upcast and delegate to abstract typed
 * members, and the processing runs inside Task.Run.
 */
using JALDATIX.Device.Camera;
using CALLAREL.DataModel.Entities;
using CALLAREL.DataModel.Serializables.MeasurePoint;
using CALLAREL.DataModel.Serializables.Settings;
using CALLAREL.Localization;
using CALLAREL.Standard.Containers;
using CALLAREL.Standard.Helpers;
using CALLAREL.Standard.ViewModels.Serializables.MeasurePoint;
using System.Drawing;
using CALLAREL.DataModel.Definitions.Enums;
using System.Threading.Tasks;
using JALDATIX.Standard.Services;
using MvvmCross;
using System;

namespace CALLAREL.Standard.ViewModels.Entities.Take
{
    /// <summary>
    /// Generic porphyrin analysis view model editing a <see cref="CameraAnalysisETakeBase"/> (derived type of it).
    /// </summary>
    public abstract class PorphyrinCameraSkinAnalysisETakeViewModelBase : CameraSkinAnalysisETakeViewModelBase<GenericCamera, ImageAnalysisValueContainerBase>
    {
        // We can provide GenericCamera instead of CK.Device.Camera.ICamera since
        // we need to be able to make use of all GenericCamera related properties

        protected VisioporColorParameter _visioporParameter;

        /// <summary>
        /// The camera defaults to null and is passed to the base unchanged.
        /// </summary>
        public PorphyrinCameraSkinAnalysisETakeViewModelBase(CameraAnalysisETakeBase eTake, AgeGroup ageGroup, GenericCamera camera = null) : base(eTake, ageGroup, camera)
        {
            // The parameter is read once, during construction; nothing in this class reloads it
            // afterwards.
            var settings = SettingsHelper.LoadApplicationSetting<DeviceSettings>();
            _visioporParameter = settings.VisioporParameter;
        }

        protected override void MeasurementActivated()
        {
            base.MeasurementActivated();
        }
    }

    public abstract class PorphyrinCameraSkinAnalysisETakeViewModelBase<TAnalysisValueContainer> : PorphyrinCameraSkinAnalysisETakeViewModelBase where TAnalysisValueContainer : ImageAnalysisValueContainerBase
    {
        /// <summary>
        /// Unlike the non-generic constructor, the camera has no default here, so derived classes
        /// must pass one explicitly, even if it is null.
        /// </summary>
        public PorphyrinCameraSkinAnalysisETakeViewModelBase(CameraAnalysisETakeBase eTake, AgeGroup ageGroup, GenericCamera camera) : base(eTake, ageGroup, camera)
        {
        }

        #region AnalysisValue
        public abstract void AppendAnalysisValueToCurrentMeasurePoint(TAnalysisValueContainer newAnalysisValue);

        public override void AppendAnalysisValueToCurrentMeasurePoint(ImageAnalysisValueContainerBase newAnalysisValue)
        {
            // A container of another type arrives at the typed method as null because of the "as"
            // cast.
            AppendAnalysisValueToCurrentMeasurePoint(newAnalysisValue as TAnalysisValueContainer);
        }
        #endregion

        #region ??
        protected override Task<ImageAnalysisValueContainerBase> ProvideImageProcessingResultImageAndValueAsync(Bitmap inputImage)
        {
            // The async lambda is unwrapped by Task.Run, so callers await the typed processing
            // itself and get its result as the base container type.
            return Task.Run<ImageAnalysisValueContainerBase>(async () =>
            {
                return await ProvideImageProcessingResultImageAndValueGenericAsync(inputImage);
            });
        }

        protected abstract Task<TAnalysisValueContainer> ProvideImageProcessingResultImageAndValueGenericAsync(Bitmap inputImage);
        #endregion
    }
}
