/*
 * Drives a webcam capture dialog: it streams frames from the camera given in the parameters into
 * LiveImage, freezes one as CapturedImage on request, and hands a copy of it back through the
 * parameter object. ViewAppeared starts the stream, or warns and closes if there is no camera.
 * Snap pauses the camera and copies the last frame, ResumeLive discards the capture and restarts
 * the stream, and Accept returns the capture. Pausing and resuming detach and reattach the
 * NewFrame handler along with stopping and starting the camera, and IsLive records which state is
 * current.
 */
using JALDATIX.IP.Webcam;
using JALDATIX.IP.ImageAnalyzer;
using JALDATIX.Standard.Services;
using Microsoft.Extensions.Logging;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using CALLAREL.Localization;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Drawing.Drawing2D;
using CALLAREL.Standard.ViewModels.Entities.Subject;
using JALDATIX.Standard;
using System.Timers;

namespace CALLAREL.Standard.ViewModels
{
    public class WebcamCaptureDialogViewModel : MvxViewModel<WebcamCaptureDialogVMParameters>
    {
        #region Private readonly fields

        private readonly IMvxNavigationService _navigationService;

        #endregion

        #region Public VM properties

        public WebcamCaptureDialogVMParameters Parameters
        {
            get => _parameters;
            set => SetProperty(ref _parameters, value);
        }

        public Webcam Webcam
        {
            get => _webcam;
            set => SetProperty(ref _webcam, value);
        }

        public bool IsLive
        {
            get => _isLive;
            set => SetProperty(ref _isLive, value);
        }

        public Bitmap LiveImage
        {
            get => _liveImage;
            set
            {
                // The old frame is disposed only after the field holds the new one, so each
                // incoming frame replaces and releases the previous one.
                Bitmap backup = _liveImage;
                SetProperty(ref _liveImage, value);
                backup?.Dispose();
            }
        }
        public Bitmap CapturedImage
        {
            get => _capturedImage;
            set => SetProperty(ref _capturedImage, value);
        }

        #endregion

        #region private VM backing fields

        private WebcamCaptureDialogVMParameters _parameters;

        private Webcam _webcam;
        
        private bool _isLive;
        private Bitmap _liveImage;
        private Bitmap _capturedImage;
        #endregion

        #region Constructor

        public WebcamCaptureDialogViewModel(IMvxNavigationService navigationService)
        {
            _navigationService = navigationService ?? throw new ArgumentNullException(nameof(navigationService));
        }

        #endregion

        #region Overrides of MvxViewModel

        public override void Prepare(WebcamCaptureDialogVMParameters parameters)
        {
            Parameters = parameters;
        }

        public override Task Initialize()
        {
            

            return base.Initialize();
        }

        
        public override void ViewAppeared()
        {
            base.ViewAppeared();

            // The camera comes from the caller through the parameters; this view model never
            // creates one.
            Webcam webcam = Parameters.Webcam;

            if (webcam != null)
            {
                Webcam = webcam;
                
                StartWebcam();
            }
            else
            {
                // No camera was supplied, so the user gets a warning and the dialog closes itself
                // at once.
                Mvx.IoCProvider.Resolve<INotificationService>().ShowNotification(NotificationSeverity.Warning, StatusMessages.Text_NoCompatibleCameraConnected, 5);
                Close();
            }
        }

        public override void ViewDisappeared()
        {
            base.ViewDisappeared();

            LiveImage?.Dispose();
            CapturedImage?.Dispose();

            if (Webcam != null)
            {
                Webcam.Stop();
                RemoveNewFrameQueuedEventHandler();
            }

            GC.Collect();
        }

        #endregion

        #region Webcam Logic
        private void AddNewFrameQueuedEventHandler(bool verbose = true)
        {
            if (Webcam != null)
            {
                Webcam.NewFrame += OnWebcamNewFrameQueued;
            }
        }

        private void RemoveNewFrameQueuedEventHandler(bool verbose = true)
        {
            if (Webcam != null)
            {
                Webcam.NewFrame -= OnWebcamNewFrameQueued;
            }
        }

        private void StartWebcam()
        {
            if (Webcam != null)
            {
                // Removing a handler that is not subscribed does nothing, so removing it first
                // keeps the handler attached exactly once even if StartWebcam runs again.
                RemoveNewFrameQueuedEventHandler();

                AddNewFrameQueuedEventHandler();
                Webcam.Start();
                IsLive = true;
                
            }
        }

        private void ResumeWebcam()
        {
            if (Webcam != null)
            {
                // Adds the handler without removing it first, so this must follow PauseWebcam,
                // which detached it; otherwise each frame would be handled twice.
                AddNewFrameQueuedEventHandler(false);
                Webcam.Start();
                IsLive = true;
            }
        }

        private void PauseWebcam()
        {
            if (Webcam != null)
            {
                // The stream is stopped before the handler is detached. Once IsLive is false, the
                // camera action resumes instead of snapping.
                Webcam.Stop();

                RemoveNewFrameQueuedEventHandler(false);

                IsLive = false;
            }
        }
        /// <summary>
        /// This is the callback that draws the current frame
        /// </summary>
        /// <param name="_"></param>
        /// <param name="e"></param>
        private void OnWebcamNewFrameQueued(object? _, WebcamEventArgs e)
        {
            Bitmap frame = e.Frame;

            if (frame != null)
            {
                // The frame is copied into a bitmap this view model owns, and then the event's
                // frame is released, so LiveImage does not share the event's bitmap.
                LiveImage = new Bitmap(frame);

                frame?.Dispose();
            }
        }

        #endregion

        #region LiveImageControl Command Logic

        public IMvxCommand CameraActionCommand => new MvxCommand(CameraAction);

        private void CameraAction()
        {
            // One action serves both states: while streaming it takes a snapshot, and while paused
            // it discards that snapshot and goes live again.
            if(IsLive)
            {
                Snap();
            }
            else
            {
                ResumeLive();
            }
        }

        #endregion

        #region CapturedImageControl Command Logic

        public IMvxCommand SnapCommand => new MvxCommand(Snap);
        
        
        public void Snap()
        {
            // Pausing first stops new frames from replacing LiveImage, so the copy below matches
            // the last frame received. If no frame has arrived yet, CapturedImage stays unchanged.
            PauseWebcam();

            if (LiveImage != null)
            {
                CapturedImage = new Bitmap(LiveImage);
            }
        }

        #endregion

        #region ResumeLiveCommand Command Logic

        public IMvxCommand ResumeLiveCommand => new MvxCommand(ResumeLive);
        
        public void ResumeLive()
        {
            CapturedImage?.Dispose();
            CapturedImage = null;
            ResumeWebcam();
            
        }

        #endregion
        #region AccceptCommand Command Logic

        public IMvxCommand AcceptCommand => new MvxCommand(Accept);
        
        public async void Accept()
        {       
            // With no snapshot, accepting does nothing and the dialog stays open.
            if (CapturedImage == null)
            {
                return;
            }

            // A copy is returned because ViewDisappeared disposes CapturedImage when the dialog
            // closes, which would otherwise invalidate the caller's image.
            Parameters.CapturedImage = new Bitmap(CapturedImage);

            await _navigationService.Close(this);
        }

        #endregion

        #region Close Command Logic

        public IMvxCommand CloseCommand => new MvxCommand(Close);
        public async void Close()
        {
            await _navigationService.Close(this);
        }

        #endregion


       
    }
}
