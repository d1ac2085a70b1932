/*
 * Adds camera-button and image-capture handling to the skin analysis take view model, typed to one
 * camera class and one analysis result container. Activation subscribes to the camera's button
 * event and deactivation removes it. A button press while active, or the capture command, runs
 * CaptureImage, which refuses once the current measure point holds three image sets. Each captured
 * bitmap is processed by the subclass behind a busy dialog. A non-null result is handed to the
 * subclass to append and is then disposed.
 */
using JALDATIX.Device.Camera;
using JALDATIX.Standard.Services;
using MvvmCross.Commands;
using MvvmCross;
using CALLAREL.Localization;
using CALLAREL.Standard.Containers;
using CALLAREL.Standard.Helpers;
using CALLAREL.Standard.Services;
using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.DataModel.Entities;
using System;
using System.Drawing;
using System.Threading.Tasks;

namespace CALLAREL.Standard.ViewModels.Entities.Take
{

    public abstract class CameraSkinAnalysisETakeViewModelBase<TCamera, TAnalysisValueContainer> : CameraSkinAnalysisETakeViewModelBase where TCamera : GenericCamera where TAnalysisValueContainer : class, IImageAnalysisValueContainer
    {
        public TCamera Camera
        {
            // Yields null when the base camera is not a TCamera, which is why every use below
            // checks Camera for null first.
            get { return base.Camera as TCamera; }
        }

        public CameraSkinAnalysisETakeViewModelBase(CameraAnalysisETakeBase eTake, AgeGroup ageGroup, TCamera camera) : base(eTake, ageGroup, camera)
        {
        }

        #region Measurement Management

        protected override void ActivateMeasurement()
        {
            if (Camera != null)
            {
                // Removing before adding means repeated activation never leaves the handler
                // subscribed twice, so one press starts one capture.
                Camera.ButtonPressedEvent -= Camera_ButtonPressedEvent;
                Camera.ButtonPressedEvent += Camera_ButtonPressedEvent;
            }
            MeasurementActivated();
        }

        protected virtual void MeasurementActivated()
        {
        }

        protected override void DeactivateMeasurement()
        {
            if (Camera != null)
            {
                Camera.ButtonPressedEvent -= Camera_ButtonPressedEvent;
            }
            MeasurementDeactivated();
        }

        protected virtual void MeasurementDeactivated()
        {
        }

        /// <summary>
        /// Presses arriving while IsActive is false are ignored.
        /// </summary>
        protected virtual async void Camera_ButtonPressedEvent(object sender, EventArgs e)
        {
            if (!IsActive)
                return;
            // Runs the capture on a thread-pool thread instead of the thread that raised the
            // camera event.
            await Task.Run(CaptureImage);
        }

        #endregion

        #region Image Handling

        /// <summary>
        /// Each read of this property builds a new command instance.
        /// </summary>
        public IMvxCommand CaptureImageCommand { get { return new MvxCommand(CaptureImage); } }
        protected virtual async void CaptureImage()
        {
            // With three image sets already stored, a fourth attempt only shows an info
            // notification and returns before the camera is touched.
            if (CurrentMeasurePoint.ImageSets.Count >= 3)
            {
                var statusMessage = String.Format(StatusMessages.FormatText_ReachedMaxNumber, 3, UIText.Label_Images);
                Mvx.IoCProvider.Resolve<INotificationService>().ShowNotification(NotificationSeverity.Info, statusMessage, 5);
                return;
            }

            // This hook runs even when the block below is skipped because a capture is in progress
            // or no camera is set.
            OnImageCaptureTriggered();
            if (!_isCapturing && Camera != null)
            {
                // The flag is set before the first await, so a call arriving during this capture
                // skips the block; it is cleared whether or not an image came back.
                _isCapturing = true;
                Bitmap image = await CameraCaptureHelper.CaptureImageAsync(Camera, true, SnapCountdown, CaptureRoiPercent);

                if (image != null)
                {
                    await HandleNewCapturedImageAsync(image);
                    OnImageCaptured();
                }
                _isCapturing = false;
            }
        }

        /// <summary>
        /// Fire-and-forget wrapper for callers that cannot await, such as
        /// AppendImageToCurrentMeasurePoint.
        /// </summary>
        protected async void HandleNewCapturedImage(Bitmap image)
        {
            await HandleNewCapturedImageAsync(image);
        }

        protected async Task HandleNewCapturedImageAsync(Bitmap image)
        {
            Mvx.IoCProvider.Resolve<ISCSDialogService>().ShowBusyDialog(
                UIText.Label_PleaseWait);

            TAnalysisValueContainer newAnalysisValue = await ProvideImageProcessingResultImageAndValueAsync(image);

            // The bitmap is disposed here, so callers must not use it after passing it in.
            image?.Dispose();

            Mvx.IoCProvider.Resolve<ISCSDialogService>().CloseBusyDialog();

            if (newAnalysisValue != null)
            {
                AppendAnalysisValueToCurrentMeasurePointGeneric(newAnalysisValue);
                // The container is disposed right after appending, so implementations of
                // AppendAnalysisValueToCurrentMeasurePoint must not rely on it staying usable once
                // they return.
                newAnalysisValue.Dispose();
            }
            GC.Collect();
            GC.SuppressFinalize(this);
        }

        public void AppendImageToCurrentMeasurePoint(Bitmap image)
        {
            HandleNewCapturedImage(image);
        }

        public void AppendAnalysisValueToCurrentMeasurePointGeneric(TAnalysisValueContainer newAnalysisValue)
        {
            if (newAnalysisValue != null)
            {
                AppendAnalysisValueToCurrentMeasurePoint(newAnalysisValue);
            }
        }

        public abstract void AppendAnalysisValueToCurrentMeasurePoint(TAnalysisValueContainer newAnalysisValue);
        protected abstract Task<TAnalysisValueContainer> ProvideImageProcessingResultImageAndValueAsync(Bitmap inputImage);

        #endregion
    }

}
