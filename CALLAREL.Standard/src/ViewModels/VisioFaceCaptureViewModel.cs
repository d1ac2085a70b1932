/*
 * Fills one capture slot per face angle with an image, taken by the connected camera or loaded
 * from a file. It then runs landmark detection on that image. Setting an image saves it to the
 * temp folder and records it as the single pending capture. The detector answers with an event: on
 * success a new populated container replaces the old one in Captures; on timeout only a warning is
 * shown. The detector is subscribed and the camera's live view started when the view appears, and
 * both are undone when it disappears. Navigating on to analysis first stores the populated
 * captures in the session and flags both analyses for recalculation.
 */
using GenericVisioFace;
using JALDATIX.IP.Extensions;
using JALDATIX.Standard.Services;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.Localization;
using CALLAREL.Standard.Helpers;
using CALLAREL.Standard.Inventories;
using CALLAREL.Standard.Managers;
using CALLAREL.Standard.Services;
using CALLAREL.Standard.ViewModels.Container;
using CALLAREL.Standard.ViewModels.Entities.Subject;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace CALLAREL.Standard.ViewModels
{
    /// <summary>
    /// Captures the face from each angle, with the Visioface camera or from an image file, and lets
    /// the landmark detector find the regions of interest. The populated captures go to the session
    /// for the Visioface analysis and magnify screens.
    /// </summary>
    public class VisioFaceCaptureViewModel : MvxViewModel
    {
        private readonly IMvxNavigationService _navigationService;
        private AnalysisSessionInventory _analysisSessionInventory;
        private ILandmarkDetectorService _landmarkDetectorService;
        private VisioFace _visioFace;

        // The image whose landmarks are being detected, and the capture it is meant for.
        private VisiofaceCaptureContainer _pendingCapture;
        /// <summary>
        /// Kept until the detector answers, because the result event carries only the regions and
        /// the skin preview point.
        /// </summary>
        private string _pendingImagePath;
        private Size _pendingImageSize;

        /// <summary>
        /// Replaced as a whole list rather than edited in place, so SetProperty raises a change and
        /// bindings refresh.
        /// </summary>
        private List<VisiofaceCaptureContainer> _captures;
        public List<VisiofaceCaptureContainer> Captures
        {
            get => _captures;
            set => SetProperty(ref _captures, value);
        }

        private VisiofaceCaptureContainer _currentCapture;
        public VisiofaceCaptureContainer CurrentCapture
        {
            get => _currentCapture;
            set => SetProperty(ref _currentCapture, value);
        }

        private ESubjectViewModel _currentCustomer;
        public ESubjectViewModel CurrentCustomer
        {
            get => _currentCustomer;
            set => SetProperty(ref _currentCustomer, value);
        }

        public VisioFaceCaptureViewModel(IMvxNavigationService navigationService)
        {
            _navigationService = navigationService ?? throw new ArgumentNullException(nameof(navigationService));
        }

        /// <summary>
        /// _visioFace may be null when no camera is available. Each use below checks for it.
        /// </summary>
        public override void Prepare()
        {
            _analysisSessionInventory = Mvx.IoCProvider.Resolve<AnalysisSessionInventory>();
            _visioFace = Mvx.IoCProvider.Resolve<DeviceManager>().GetConnectedVisioface();
            CurrentCustomer = _analysisSessionInventory.CurrentCustomer;
        }

        /// <summary>
        /// Captures kept in the session are shown again; angles without one start empty.
        /// </summary>
        public override void ViewAppeared()
        {
            base.ViewAppeared();
            var storedCaptures = _analysisSessionInventory.VisiofaceCaptures;
            // Builds one entry per VisiofaceAngle value, in enum order. A stored capture with the
            // same angle is reused, and otherwise an empty one is created. For example, if the
            // session holds only the capture for the second angle, the list is [new, stored, new,
            // …]. A null session list gives all new entries.
            Captures = Enum.GetValues(typeof(VisiofaceAngle)).Cast<VisiofaceAngle>()
                .Select(angle => storedCaptures?.FirstOrDefault(c => c.CaptureAngle == angle) ?? new VisiofaceCaptureContainer(angle))
                .ToList();
            // Throws if VisiofaceAngle has no values.
            CurrentCapture = Captures.First();

            // Resolved here rather than in Prepare because ViewDisappearing disposes it; each
            // appearance resolves it again.
            _landmarkDetectorService = Mvx.IoCProvider.Resolve<ILandmarkDetectorService>();
            _landmarkDetectorService.ImageCalculated += OnImageCalculated;
            _landmarkDetectorService.ImageCalculateTimeout += OnImageCalculateTimeout;
            if (_visioFace != null)
            {
                _visioFace.ImageTakenEvent += OnImageTaken;
                // The live view runs only while a camera is connected. Without one, images can
                // still come from files.
                _visioFace.StartLive();
            }
        }

        public override void ViewDisappearing()
        {
            base.ViewDisappearing();
            // Handlers are removed before Dispose, so no result reaches this view model after it
            // leaves.
            _landmarkDetectorService.ImageCalculated -= OnImageCalculated;
            _landmarkDetectorService.ImageCalculateTimeout -= OnImageCalculateTimeout;
            _landmarkDetectorService.Dispose();
            if (_visioFace != null)
            {
                _visioFace.ImageTakenEvent -= OnImageTaken;
                _visioFace.StopLive();
            }
        }

        #region Capture

        /// <summary>
        /// Each read of the property builds a new command.
        /// </summary>
        public IMvxCommand CaptureCommand => new MvxCommand(() =>
        {
            if (_visioFace == null)
            {
                Warn(StatusMessages.Text_NoCompatibleCameraConnected);
                return;
            }
            // The shot arrives asynchronously through OnImageTaken and goes into whatever capture
            // is current at that moment.
            _visioFace.Shot();
        });

        public IMvxCommand LoadImageCommand => new MvxCommand(() =>
        {
            var filter = new FileDialogFilter(UIText.Label_ImageFile, new List<string> { "*.png", "*.jpeg", "*.jpg", "*.bmp" });
            var selectedFile = Mvx.IoCProvider.Resolve<IFileDialogService>().OpenFileDialog(UIText.Label_ImageFile, null, new List<FileDialogFilter> { filter });
            // A null result or path means the dialog was cancelled.
            if (selectedFile?.FullPath != null)
            {
                LoadImage(selectedFile.FullPath);
            }
        });

        /// <summary>
        /// Uses the face image in the file for the current capture.
        /// </summary>
        public void LoadImage(string filePath)
        {
            // The Bitmap constructor throws ArgumentException for a file that is not a readable
            // image. The capture then stays unchanged, and no message is shown.
            Bitmap image;
            try
            {
                image = new Bitmap(filePath);
            }
            catch (ArgumentException)
            {
                return;
            }
            // The bitmap is disposed once SetCaptureImage returns.
            using (image)
                SetCaptureImage(CurrentCapture, image);
        }

        /// <summary>
        /// Uses the image of the current capture for another angle, which the user selects.
        /// </summary>
        public IMvxCommand CopyCaptureCommand => new MvxCommand(async () =>
        {
            // The dialog is offered every capture except the current one as a target.
            var parameters = new VisiofaceCaptureCopySelectionDialogVMParameters(CurrentCapture.CapturedImagePath, Captures.Where(c => c != CurrentCapture).ToList());
            await _navigationService.Navigate<VisiofaceCaptureCopySelectionDialogViewModel, VisiofaceCaptureCopySelectionDialogVMParameters>(parameters);
            // The dialog sets SelectedCaptureContainer. It stays null when no target was chosen.
            if (parameters.SelectedCaptureContainer != null)
            {
                // The image is read again from the stored file path, not taken from memory.
                using var image = new Bitmap(parameters.SourceImagePath);
                SetCaptureImage(parameters.SelectedCaptureContainer, image);
            }
        });

        private void OnImageTaken(object sender, VisioFace.ImageEventArgs e)
        {
            // Camera images always go to the current capture.
            SetCaptureImage(CurrentCapture, e.bitmap);
        }

        /// <summary>
        /// Stores the image in the temp folder and starts the landmark detection; the capture is
        /// populated when the landmarks arrive.
        /// </summary>
        private void SetCaptureImage(VisiofaceCaptureContainer capture, Bitmap image)
        {
            // The three pending fields are a single slot. A second image set before the detector
            // answers overwrites them, so the answer is applied with the latest image and capture.
            _pendingCapture = capture;
            _pendingImagePath = image.SaveCompressed(90, FileStructureHelper.TempFolder, prefix: "visioface");
            _pendingImageSize = image.Size;
            // The result comes back through OnImageCalculated or OnImageCalculateTimeout.
            _landmarkDetectorService.CalculateImage(image, capture.CaptureAngle);
        }

        private void OnImageCalculated(object sender, LandmarkDetectorEventArgs e)
        {
            // A new container is built instead of changing the pending one.
            var capture = new VisiofaceCaptureContainer(_pendingCapture.CaptureAngle, _pendingImagePath, _pendingImageSize, e.Rois, e.SkinPreviewPoint);
            // Swaps in the new container where an entry equals the pending capture. The new list
            // makes the Captures setter raise a change.
            Captures = Captures.Select(c => c == _pendingCapture ? capture : c).ToList();
            CurrentCapture = capture;
        }

        /// <summary>
        /// No face was found in time: the capture stays as it was.
        /// </summary>
        private void OnImageCalculateTimeout(object sender, EventArgs e)
        {
            // The saved temp image and the pending fields are left as they are.
            Warn(StatusMessages.Text_ErrorFaceLandmarkDetect);
        }

        #endregion

        #region Navigation

        public IMvxCommand NavigateVisiofaceAnalysisCommand => new MvxCommand(async () =>
        {
            // Navigation happens only when at least one capture was stored.
            if (StoreCaptures())
            {
                await _navigationService.Navigate<VisioFaceAnalysisViewModel>();
            }
        });

        public IMvxCommand NavigateVisiofaceMagnifyCommand => new MvxCommand(async () =>
        {
            if (StoreCaptures())
            {
                await _navigationService.Navigate<VisiofaceMagnifyViewModel>();
            }
        });

        /// <summary>
        /// Leaves without storing the captures.
        /// </summary>
        public IMvxCommand NavigateAnalysisSelectCommand => new MvxCommand(async () => await _navigationService.Navigate<AnalysisSelectionViewModel>());

        public IMvxCommand NavigateHomeCommand => new MvxCommand(() => AnalysisSessionHelper.AskUserQuitSessionAndNavigateHome(_navigationService, _analysisSessionInventory));

        /// <summary>
        /// Hands the populated captures to the session and marks the analyses for recalculation;
        /// false, with a message, when no capture is populated.
        /// </summary>
        private bool StoreCaptures()
        {
            // Only populated captures are handed over. With two angles populated, only those two
            // reach the session.
            var captures = Captures.Where(c => c.IsPopulated).ToList();
            if (captures.Count == 0)
            {
                Warn(StatusMessages.Text_CannotContinueNoImages);
                return false;
            }
            // The captures are set before the recalculation flags, so both analyses pick up the
            // new images.
            _analysisSessionInventory.SetVisiofaceCaptures(captures);
            _analysisSessionInventory.SetVisiofaceAnalysisNeedsCalculation(true);
            _analysisSessionInventory.SetVisiofaceMagnifyNeedsCalculation(true);
            return true;
        }

        #endregion

        private static void Warn(string text)
        {
            // Resolved on each call.
            Mvx.IoCProvider.Resolve<INotificationService>().Warning(text);
        }
    }
}
