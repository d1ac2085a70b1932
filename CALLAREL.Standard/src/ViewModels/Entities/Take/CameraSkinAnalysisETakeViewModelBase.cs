/*
 * Camera-based skin analysis take view model that adds image capture events, swap and 3D
 * visualization options, and access to the raw image paths of every measure point on top of the
 * skin analysis base. Subclasses override the virtual capture and visualization settings and call
 * the protected raise helpers when a capture starts or finishes. The 3D command copies or loads an
 * image, navigates to the topography dialog with it, and disposes its copy once navigation
 * returns.
 */
using JALDATIX.Device.Camera;
using JALDATIX.IP.ImageLib;
using JALDATIX.Standard.MvX.PresentationHints;
using JALDATIX.Standard.Services;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.DataModel.Entities;
using CALLAREL.DataModel.Serializables;
using CALLAREL.Standard.Device;
using CALLAREL.Standard.Services;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;

namespace CALLAREL.Standard.ViewModels.Entities.Take
{
    public abstract class CameraSkinAnalysisETakeViewModelBase
        : SkinAnalysisETakeViewModelBase<CameraAnalysisETakeBase, Serializables.MeasurePoint.IImageMeasurePointViewModel, CALLAREL.DataModel.Serializables.MeasurePoint.IImageMeasurePoint>
    {
        public event EventHandler ImageCaptured;
        public event EventHandler ImageCaptureTriggered;
        /// <summary>
        /// Capture and visualization defaults that subclasses can override: no snap countdown, a
        /// region-of-interest factor of 1, and a roughness of 0.12 passed as the dialog's x pitch.
        /// </summary>
        protected virtual uint SnapCountdown => 0;
        protected virtual double CaptureRoiPercent => 1d;

        public virtual bool Supports3DVisualization => false;
        protected virtual double VisualizationRoughness => 0.12d;

        public virtual bool SupportsSwapImage => true;

        public GenericCamera Camera { get; private set; }
        public bool SwapImage { get => _swapImage; set => SetProperty(ref _swapImage, value); }

        /// <summary>
        /// Builds a new list on each read by walking measure points in order and then each point's
        /// image sets, so two points with two sets each give four paths.
        /// </summary>
        public List<string> MeasurePointRawImagePaths
        {
            get
            {
                var tmpResult = new List<string>();
                foreach (var mp in MeasurePoints)
                {
                    foreach (var iset in mp.ImageSets)
                    {
                        tmpResult.Add(iset.RawImagePath);
                    }
                }
                return tmpResult;
            }
        }

        /// <summary>
        /// Protected so that derived capture code can use it to ignore a second capture request
        /// while one is still running.
        /// </summary>
        protected bool _isCapturing;
        private bool _swapImage;

        public CameraSkinAnalysisETakeViewModelBase(CameraAnalysisETakeBase eTake, AgeGroup ageGroup, GenericCamera? camera = null)
            : base(eTake, ageGroup)
        {
            Camera = camera;
        }

        /// <summary>
        /// A new command instance is created each time the property is read; the argument may be a
        /// bitmap, an existing file path, or anything else, in which case the dialog gets a null
        /// image.
        /// </summary>
        public IMvxCommand Show3DVisualizationCommand => new MvxCommand<object>(async (anImageOrFilePath) =>
        {
            Bitmap? tmpTopoImg = null;

            if (anImageOrFilePath is Bitmap tmpBmp)
            {
                // The bitmap is copied so that the disposal after navigation releases only this
                // copy and never the caller's image.
                tmpTopoImg = new Bitmap(tmpBmp);
            }

            if (anImageOrFilePath is string tmpFilePath && File.Exists(tmpFilePath))
            {
                tmpTopoImg = new Bitmap(tmpFilePath);
            }

            var tmpNavService = Mvx.IoCProvider.Resolve<IMvxNavigationService>();
            await tmpNavService.ChangePresentation(new AnimationTypePresentationHint(PresentationHintAnimationType.ViewSlideLeft));
            var tmpDialogParams = new Topography3DDialogVMParameters(
                useAs3dVisualization: true,
                image: tmpTopoImg,
                analysisMask: default,
                xPitch: VisualizationRoughness);
            // The copy is disposed only after the navigation call has been awaited.
            _ = await tmpNavService.Navigate<Topography3DDialogViewModel, Topography3DDialogVMParameters>(tmpDialogParams);
            tmpTopoImg?.Dispose();
        });

        protected override void AnalysisProgressChange()
        {
            base.AnalysisProgressChange();
            // The path list is computed on every read, so this notification makes bindings fetch
            // it again after analysis progress changes.
            RaisePropertyChanged(() => MeasurePointRawImagePaths);
        }

        protected void OnImageCaptured()
        {
            ImageCaptured?.Invoke(this, EventArgs.Empty);
        }

        protected void OnImageCaptureTriggered()
        {
            ImageCaptureTriggered?.Invoke(this, EventArgs.Empty);
        }
    }
}
