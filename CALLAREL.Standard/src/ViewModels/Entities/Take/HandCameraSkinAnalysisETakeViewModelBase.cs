/*
 * Hand-held camera skin analysis take view model that reads images from an MDS device rather than
 * from the camera object. Activating a measurement first runs the base activation and then
 * switches a VisioScope or TCP imaging camera to the red or blue illumination the subclass
 * reports. A capture shows a busy dialog, fetches a bitmap from the MDS, crops it to a fixed
 * region, and hands it to the base handler before raising the captured event. Failures show an
 * error notification instead, and the capture flag is cleared afterwards on both paths.
 */
using JALDATIX.Device.Camera;
using JALDATIX.IP.ImageLib;
using MvvmCross;
using MvvmCross.Base;
using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.DataModel.Entities;
using CALLAREL.Standard.Definitions.Enums;
using CALLAREL.Standard.Device;
using CALLAREL.Standard.Services;
using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace CALLAREL.Standard.ViewModels.Entities.Take
{
    public abstract class HandCameraSkinAnalysisETakeViewModelBase
        : CameraSkinAnalysisETakeViewModelBase<GenericCamera, Containers.ImageAnalysisValueContainerBase>
    {
        public abstract HandCameraIlluminationMode IlluminationMode { get; }
        public MDSDevice Mds { get; private set; }

        public HandCameraSkinAnalysisETakeViewModelBase(CameraAnalysisETakeBase eTake, AgeGroup ageGroup, GenericCamera? camera = null, MDSDevice? mdsDevice = null)
            : base(eTake, ageGroup, camera)
        {
            Mds = mdsDevice;
        }

        /// <summary>
        /// Dispatches on the runtime camera type; any other camera type, a null camera, or an
        /// illumination mode other than red or blue leaves the camera unchanged.
        /// </summary>
        void InvokeSetModeToGivenCamera()
        {
            switch (Camera)
            {
                case VisioScope tmpVisioscope:
                    switch (IlluminationMode)
                    {
                        case HandCameraIlluminationMode.Red:
                            tmpVisioscope.SetRedMode();
                            break;

                        case HandCameraIlluminationMode.Blue:
                            tmpVisioscope.SetBlueMode();
                            break;
                    }
                    break;

                case ImagingTcpCamera tmpTcpCamera:
                    switch (IlluminationMode)
                    {
                        case HandCameraIlluminationMode.Red:
                            tmpTcpCamera.SetRedMode();
                            break;

                        case HandCameraIlluminationMode.Blue:
                            tmpTcpCamera.SetBlueMode();
                            break;
                    }
                    break;
            }
        }

        /// <summary>
        /// The base capture runs first, and the method then returns early if a capture is already
        /// in progress or no MDS device exists, so nothing is fetched without a device.
        /// </summary>
        protected override async void CaptureImage()
        {
            base.CaptureImage();
            if (_isCapturing)
            {
                return;
            }
            if (Mds == null)
            {
                return;
            }
            _isCapturing = true;
        Mvx.IoCProvider.Resolve<ISCSDialogService>().ShowBusyDialog(Localization.UIText.Label_ReadingImage);
            try
            {
                var tmpImgBmpRaw = await Mds.GetImageAsync();
                var tmpImgBmp = CropCapturedImage(tmpImgBmpRaw);
                // Once cropped, the raw bitmap is no longer needed, so it is disposed at this
                // point.
                tmpImgBmpRaw?.Dispose();

                // The busy dialog is closed before the image is handled, so that later handling is
                // not hidden behind it.
                Mvx.IoCProvider.Resolve<ISCSDialogService>().CloseBusyDialog();

                if (tmpImgBmp != null)
                {
                    await HandleNewCapturedImageAsync(tmpImgBmp);
                    OnImageCaptured();
                }
            }
            catch
            {
                // nameof yields the literal text "Mds", which is formatted into the device label
                // of the error message.
                var tmpDeviceInfo = string.Format(Localization.UIText.FormatLabel_Device, nameof(Mds));
                var tmpMessage = string.Format(Localization.StatusMessages.FormatText_PleaseCheck, tmpDeviceInfo);
                var tmpErrorMessageBase = Localization.StatusMessages.Text_NoImageAvailable;
                Mvx.IoCProvider.Resolve<JALDATIX.Standard.Services.INotificationService>().ShowNotification(JALDATIX.Standard.Services.NotificationSeverity.Error, tmpErrorMessageBase + Environment.NewLine + tmpMessage, 5);
                Mvx.IoCProvider.Resolve<ISCSDialogService>().CloseBusyDialog();
            }
            // Reached after both success and a caught failure, so later captures are not blocked.
            _isCapturing = false;
        }

        /// <summary>
        /// Converts the bitmap to 32-bit ARGB and selects a 600 by 480 region starting at x 20, y
        /// 0; for a 640 by 480 source this keeps columns 20 to 619 at full height, then disposes
        /// the converted intermediate.
        /// </summary>
        private Bitmap? CropCapturedImage(Bitmap rawBitmap)
        {
            var tmpNewROI205Rect = new Rectangle(new Point(20, 0), new Size(600, 480));

            var tmpChangedToArgbImgBmp = Imaging.ChangePixelFormat(rawBitmap, PixelFormat.Format32bppArgb);
            var tmpCroped205Bitmap = Imaging.FastUnscaledBitmapSelection(tmpChangedToArgbImgBmp, tmpNewROI205Rect);
            tmpChangedToArgbImgBmp?.Dispose();
            return tmpCroped205Bitmap;
        }

        protected override void MeasurementActivated()
        {
            base.MeasurementActivated();
            // The illumination mode is applied only after the base activation has finished.
            InvokeSetModeToGivenCamera();
        }
    }
}
