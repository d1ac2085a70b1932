using System;
using System.Threading.Tasks;
using JALDATIX.Standard;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Drawing.Imaging;
using MvvmCross;
using JALDATIX.Standard.Services;
using MvvmCross.Navigation;
using JALDATIX.IP.ImageAnalyzer;
using System.Linq;
using System.Timers;
using JALDATIX.IP.FastImage;
using System.Threading;
using JALDATIX.Device.Camera;
using CALLAREL.Localization;


namespace CALLAREL.Standard.ViewModels
{
    /// <summary>
    /// Dialog view model that drives a GenericCamera through live, snap and optional countdown, and
    /// writes the accepted bitmap back into the parameters object it was given.
    /// </summary>
    public class CameraCaptureDialogViewModel : MvxViewModel<CameraCaptureDialogVMParameters>
    {
        private readonly IMvxNavigationService _navigationService;
        private bool IsCountdownCamera = false;
        private System.Timers.Timer captureTimer;
        private CameraCaptureDialogVMParameters _parameters;
        private GenericCamera _camera;
        private bool _isLive;
        private bool _isCountdownActive;
        private double _countdownValue;
        private Bitmap _liveImage;
        private Bitmap _capturedImage;

        #region Properties to appearance
        public CameraCaptureDialogVMParameters Parameters
        {
            get { return _parameters; }
            set { SetProperty(ref _parameters, value); }
        }
        public GenericCamera Camera
        {
            get { return _camera; }
            set { SetProperty(ref _camera, value); }
        }

        public bool IsLive
        {
            get { return _isLive; }
            set { SetProperty(ref _isLive, value); }
        }
        public bool IsCountdownActive
        {
            get { return _isCountdownActive; }
            set { SetProperty(ref _isCountdownActive, value); }
        }

        public double CountdownValue
        {
            get { return _countdownValue; }
            set { SetProperty(ref _countdownValue, value); }
        }

        /// <summary>
        /// Current live display image received from Camera.
        /// The previous bitmap is disposed when a new one is set.
        /// </summary>
        public Bitmap LiveImage
        {
            get { return _liveImage; }
            set
            {
                // The old bitmap is disposed on the UI thread after SetProperty has queued the new
                // value, so bound views have already switched away from it.
                Bitmap old = _liveImage;
                SetProperty(ref _liveImage, value);
                InvokeOnMainThread(() => old?.Dispose());
            }
        }
        public Bitmap CapturedImage
        {
            get { return _capturedImage; }
            set { SetProperty(ref _capturedImage, value); }
        }
        #endregion Properties to appearance

        /// <summary>
        /// Initializes the class setting it NavigationService
        /// </summary>
        public CameraCaptureDialogViewModel(IMvxNavigationService navigationService)
        {
            _navigationService = navigationService ?? throw new ArgumentNullException(nameof(navigationService));
        }



        public override void Prepare(CameraCaptureDialogVMParameters parameters)
        {
            Parameters = parameters;
            // When SnapCountdown is zero or less, the dialog works in single-snap mode and
            // captureTimer stays null.
            if (Parameters.SnapCountdown > 0)
            {
                IsCountdownCamera = true;                                       // Camera with click to snap with countdown or single
                captureTimer = new System.Timers.Timer(1000);                   // Default count for camera capture - one element per second
            }
        }

        void Camera_UnhandledExceptionEvent(object sender, UnhandledExceptionEventArgs e)
        {
        }

        public override Task Initialize()
        {
            return base.Initialize();
        }

        public override void ViewAppeared()
        {
            base.ViewAppeared();

            GenericCamera camera = Parameters.Camera;
            // Without a camera the dialog warns the user and closes immediately.
            if (camera != null)
            {
                Camera = camera;// Bind the camera into the viewmodel
                LiveCameraImpl();
            }
            else
            {
                Mvx.IoCProvider.Resolve<INotificationService>().ShowNotification(NotificationSeverity.Warning, StatusMessages.Text_NoCompatibleCameraConnected, 5);
                Close();
            }
        }
        public override void ViewDisappeared()
        {
            base.ViewDisappeared();

            if (Camera != null)
            {
                // The camera is put into standby before its handlers are removed when the dialog
                // goes away.
                Camera.StartStandby();          // Set the camera in stand-by
                RemoveCameraEvtHandler();
            }

            // The references are taken first and the properties are cleared before disposing, so
            // bindings release the bitmaps before they are freed.
            Bitmap oldLive = LiveImage;
            Bitmap oldSnapped = CapturedImage;
            LiveImage = null;
            CapturedImage = null;

            oldLive?.Dispose();
            oldSnapped?.Dispose();
            GC.Collect();
        }


        private void AddCameraEvtHandler(bool showButtonStatus = true)
        {
            // Removing before adding keeps each handler subscribed at most once. Removing a
            // handler that is not subscribed has no effect.
            RemoveCameraEvtHandler(showButtonStatus);
            if (Camera != null)
            {
                Camera.FrameEvent += Camera_FrameEvent;                         // Bind a handler to display the live
                if (showButtonStatus)
                {
                    Camera.ButtonPressedEvent += Camera_ButtonPressedEvent;     // Bing to the physical camera button if define - the physical button is used as a shortcut of the software button to start snapping
                }
                Camera.UnhandledExceptionEvent += Camera_UnhandledExceptionEvent;
            }
        }

        private void RemoveCameraEvtHandler(bool showButtonStatus = true)
        {
            if (Camera != null)
            {
                Camera.FrameEvent -= Camera_FrameEvent;                         // Unbind the handler that displays the live
                if (showButtonStatus)
                {
                    Camera.ButtonPressedEvent -= Camera_ButtonPressedEvent;     // Unbind the physical camera button
                }
                Camera.UnhandledExceptionEvent -= Camera_UnhandledExceptionEvent;
            }
        }

        private void Camera_ButtonPressedEvent(object sender, EventArgs e)
        {
            CameraAction();
        }

        void LiveCameraImpl()
        {
            if (Camera != null)
            {
                RemoveCameraEvtHandler(true);
                AddCameraEvtHandler(true);   // Allow the camera button to be used as trigger
                Camera.StartLive();
                IsLive = true;
            }
        }

        void ResumeLiveCameraImpl()
        {
            if (Camera != null)
            {
                // The false argument leaves the button subscription untouched.
                // FinishLiveCameraImpl also passes false, so the physical button stays subscribed
                // while the captured image is shown and resumes live through CameraAction.
                AddCameraEvtHandler(false);
                Camera.StartLive();
                IsLive = true;
            }
        }

        void FinishLiveCameraImpl()
        {
            if (Camera != null)
            {
                Camera.StartStandby();
                RemoveCameraEvtHandler(false);
                IsLive = false;
            }
        }

        void StartCountdown()
        {
            CountdownValue = Parameters.SnapCountdown;
            IsCountdownActive = true;
            // Elapsed is subscribed on each start and removed in ResetCountdown, so a restarted
            // countdown never decrements twice per tick.
            captureTimer.Elapsed += CaptureTimer_Elapsed;
            captureTimer.Start();
        }

        void ResetCountdown()
        {
            captureTimer.Stop();
            captureTimer.Elapsed -= CaptureTimer_Elapsed;
            IsCountdownActive = false;
            CountdownValue = 0;
        }

        void SnapOnTick()
        {
            // The timer is stopped before snapping so that no further tick can fire a second snap.
            ResetCountdown();

            Snap();
        }


        private void CaptureTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Update the CountdownValue
            CountdownValue = CountdownValue - 1;

            // Check if the countdown has reached 0
            if (CountdownValue <= 0)
            {
                // Raise the event and stop the timer
                SnapOnTick();
            }
        }

        void Camera_FrameEvent(OnFrameEventArgs args)
        {
            Frame frame = args.Frame;               // When the frame is null this means an error occurred during the transfering and the driver will recover itself and give new frames

            if (frame != null)
            {
                LiveImage = UnpackFrame(frame);     // Frame received above, convert it into a bitmap
            }
        }


        /// <summary>
        /// Snap, start or stop the countdown, or resume the live depending on the current state.
        /// This affect the <see cref="CameraActionCommand"/>.
        /// </summary>
        public IMvxCommand CameraActionCommand => new MvxCommand(CameraAction);

        /// <summary>
        /// This single entry point serves both the on-screen button and the physical camera button.
        /// In live mode it snaps, or starts or cancels the countdown; otherwise it resumes live.
        /// </summary>
        private void CameraAction()
        {
            if (IsLive)
            {
                // When the camera is in Countdown mode
                if (IsCountdownCamera)
                {
                    if (IsCountdownActive)
                        ResetCountdown();
                    else
                        StartCountdown();
                    return;
                }
                // Snap when the camera is single
                Snap();
                return;
            }
            // Action when not in live
            ResumeLive();
        }

        /// <summary>
        /// Activate the Snapper of the camera adjunct.
        /// This affect the <see cref="SnapCommand"/>.
        /// </summary>
        public IMvxCommand SnapCommand => new MvxCommand(Snap);

        public void Snap()
        {
            // Snap a new frame
            Camera.ImageSnappedEvent += Camera_ImageSnappedEvent;
            Camera.StartSnapImage();
        }

        void Camera_ImageSnappedEvent(OnImageSnappedEventArgs args)
        {
            // Finish live process
            FinishLiveCameraImpl();
            Camera.ImageSnappedEvent -= Camera_ImageSnappedEvent;

            Frame frame = args.Frame;           // When the frame is null this mean an error occurred during the snapping action
            if (frame != null)
            {
                CapturedImage = UnpackFrame(frame);     // Frame received above, pass it to display it
            }
        }


        /// <summary>
        /// Resume the live mode.
        /// This affect the <see cref="ResumeLiveCommand"/>.
        /// </summary>
        public IMvxCommand ResumeLiveCommand => new MvxCommand(
            ResumeLive
            );

        public void ResumeLive()
        {
            // The captured bitmap is freed before live restarts, because only one of the live and
            // captured images is shown at a time.
            CapturedImage?.Dispose();
            CapturedImage = null;
            ResumeLiveCameraImpl();                                 // Open the camera back
        }

        /// <summary>
        /// Accept and send the rawImage of the capture
        /// This affect the <see cref="AcceptCommand"/>.
        /// </summary>
        public IMvxCommand AcceptCommand => new MvxCommand(Accept);

        public async void Accept()
        {
            // The captured image can become a ROI of the full captured image
            if (CapturedImage == null)
                return;
            Bitmap image;
            if (Parameters.IsRoiVisible)
            {
                FastRGB fastImage = new FastRGB(CapturedImage);
                // The ROI is centred and scaled by RoiPercent on both axes. For example, 1000x800
                // with 0.5 gives w=500, h=400, x=250, y=200. The int casts truncate any fractional
                // part.
                double w = CapturedImage.Width * Parameters.RoiPercent;
                double h = CapturedImage.Height * Parameters.RoiPercent;
                double x = (CapturedImage.Width - w) / 2d;
                double y = (CapturedImage.Height - h) / 2d;
                System.Drawing.Rectangle rect = new System.Drawing.Rectangle(new System.Drawing.Point((int)x, (int)y), new System.Drawing.Size((int)w, (int)h));
                FastRGB section = fastImage.getUnscaledSection(rect);
                image = new Bitmap(section.Image);                  // Generate a new bitmap from the fastimage
            }
            else
            {
                image = new Bitmap(CapturedImage);                  // Generate a new bitmap from the full captured image
            }

            // The caller reads the result from the shared parameters object after the dialog
            // closes. The result is a new bitmap, so it does not depend on CapturedImage, which is
            // disposed when the view disappears.
            Parameters.CapturedImage = image;
            await  _navigationService.Close(this);
        }

        /// <summary>
        /// Allows user to close the window using the Close button.
        /// This affect the <see cref="CloseCommand"/>
        /// </summary>
        public IMvxCommand CloseCommand => new MvxCommand(Close);

        public async void Close()
        {
            await _navigationService.Close(this);
        }


        /* General method */

        /// <summary>
        /// Convert the CK.Device.Camera.Frame to a bitmap
        /// </summary>
        /// <param name="frame"></param>
        /// <returns></returns>
        /// <exception cref="NotSupportedException"></exception>
        Bitmap UnpackFrame(Frame frame)
        {
            // Anything that is not JPEG goes to the raw path, which accepts only 24-bit data and
            // throws otherwise.
            if(frame.FrameType == FrameType.Jpeg)
            {
                return UnpackJpegFrame(frame);
            }
            else
            {
                return UnpackRawFrame(frame);
            }
        }

        /// <summary>
        /// Convert the Frame into a bitmap for a RGP++ format
        /// </summary>
        /// <param name="frame"></param>
        /// <returns></returns>
        /// <exception cref="NotSupportedException"></exception>
        private Bitmap UnpackRawFrame(Frame frame)
        {
            if (frame.BitDepth != 24)
                throw new NotSupportedException($"BitDepth={frame.BitDepth} not yet implemented.");

            // checked makes an oversized frame throw OverflowException instead of wrapping to a
            // wrong length. For example, 640x480 gives 921600 expected bytes.
            int expectedLength = checked(frame.Width * frame.Height * 3);
            // The raw data must match exactly width × height × 3 bytes; a missing or mismatched
            // buffer throws before any bitmap is created.
            if (frame.PixelData == null || frame.PixelData.Length != expectedLength)
                throw new ArgumentException($"frame.PixelData length mismatch. Expected={expectedLength}, Actual={frame.PixelData?.Length ?? 0}");

            // Using PixelFormat.Format24bppRgb because the incoming data is BGR ordered (From GenericCamera - dev team)
            Bitmap bmp = new Bitmap(frame.Width, frame.Height, PixelFormat.Format24bppRgb);
            var rect = new Rectangle(0, 0, frame.Width, frame.Height);
            // UnlockBits in the finally block releases the locked bits even if a row copy throws.
            var bmpData = bmp.LockBits(rect, ImageLockMode.WriteOnly, bmp.PixelFormat);
            try
            {
                // Rows are copied one by one because the bitmap stride is padded to a multiple of
                // four bytes while the source rows are tightly packed. For example, width 101
                // gives rowBytes 303 but a stride of 304, so a single block copy would shift every
                // following row.
                int rowBytes = frame.Width * 3;
                int stride = bmpData.Stride;
                IntPtr destBase = bmpData.Scan0;

                for (int y = 0; y < frame.Height; y++)
                {
                    int srcIndex = y * rowBytes;
                    IntPtr dst = destBase + (y * stride);
                    Marshal.Copy(frame.PixelData, srcIndex, dst, rowBytes);
                }
            }
            finally
            {
                bmp.UnlockBits(bmpData);
            }

            return bmp;

        }

        /// <summary>
        /// Convert the Frame into a bitmap for a JPEG format
        /// </summary>
        /// <param name="frame"></param>
        /// <returns></returns>
        /// <exception cref="NotSupportedException"></exception>
        private Bitmap UnpackJpegFrame(Frame frame)
        {
            using (var ms = new System.IO.MemoryStream(frame.PixelData))
            using (var decoded = new Bitmap(ms))
            {
                return new Bitmap(decoded);
            }
        }
    }
}
