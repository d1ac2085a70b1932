/*
 * End-to-end tests of the camera analyses each build an AppHarness, often together with a local
 * MdsDeviceServer that serves a drawn image as its camera frame. Each test drives a take view
 * model through capture or image loading, then checks the resulting value, the stored images or
 * the warning notes. Capture plays the user's part in the capture dialog, Showing and Progress
 * turn the harness's and the take's events into tasks, and Guard bounds each wait at 60 seconds.
 * Synthetic images come from Skin and Fluorescence, and Save writes them under
 * FileStructureHelper.TempFolder.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.DataModel.Entities;
using CALLAREL.DataModel.Serializables;
using CALLAREL.DataModel.Serializables.MeasurePoint;
using CALLAREL.DataModel.Serializables.MeasurementInterpretation;
using CALLAREL.Localization;
using CALLAREL.Standard.Device;
using CALLAREL.Standard.Helpers;
using CALLAREL.Standard.Inventories;
using CALLAREL.Standard.Managers;
using CALLAREL.Standard.Services;
using CALLAREL.Standard.ViewModels;
using CALLAREL.Standard.ViewModels.Entities.Take;
using CALLAREL.Standard.ViewModels.Serializables.MeasurePoint;
using MdsDevice;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using Xunit;

namespace CALLAREL.Standard.Tests
{
    public class CameraAnalysisTests
    {
        [Fact]
        public async Task SpotsTake_OnTheDevicesVisioscopeImage_GivesTheSpotsShare_AndStoresItsResultImage()
        {
            // Claiming CameraCaptureDialogViewModel keeps the capture dialog open in the harness
            // until Capture accepts it.
            using (var app = new AppHarness { User = vm => vm is CameraCaptureDialogViewModel })
            using (var device = new MdsDeviceServer(MdsDeviceOptions.Parse("--camera", "Visioscope=" + Save(Skin(g =>
                {
                    // Two dark circles of 120 px diameter, each lying wholly inside the 600 x 480
                    // image.
                    g.FillEllipse(Dark, 40, 70, 120, 120);
                    g.FillEllipse(Dark, 340, 290, 120, 120);
                })), "--measurement-port", "0", "--imaging-port", "0")))
            {
                app.RegisterDatabases();
                app.RegisterDomain();
                app.Ioc.RegisterSingleton<ISCSDialogService>(new NoBusyDialog());
                var client = new ImagingTcpClient();
                await client.ConnectAsync("127.0.0.1", device.ImagingPort);
                // The take uses an ImagingTcpCamera over the client connected above instead of
                // going through DeviceManager.
                var take = new SpotsFreeAnalysisETakeViewModel(new SpotsAnalysisETake(), AgeGroup.AgeGroup30to39, new ImagingTcpCamera(client, ImgCamType.Visioscope));
                take.AddMeasurePoint(PhysicalMeasurePoint.Cheeks);
                take.IsActive = true;

                await Capture(app, take, take.CaptureImageCommand);

                // Expected spots share in percent: two circles of radius 60 cover 2 x π x 3600 ≈
                // 22,619 px of 600 x 480 = 288,000 px, about 7.85 %.
                double drawn = 100 * 2 * Math.PI * 60 * 60 / (600 * 480);
                // Up to 20 % above the drawn area is accepted, which here means roughly 7.85 to
                // 9.42.
                Assert.InRange(take.CurrentMeasurePoint.DefiningValue.Value, drawn, 1.2 * drawn);
                // The single image set must hold both a raw and a result image file that really
                // exist.
                var images = take.CurrentMeasurePoint.ImageSets.Single();
                Assert.True(File.Exists(images.RawImagePath));
                Assert.True(File.Exists(images.ResultImagePath));
            }
        }

        [Fact]
        public async Task Porphyrin_ThroughTheDevicesVisiopor_GivesAValue()
        {
            using (var app = new AppHarness { User = vm => vm is CameraCaptureDialogViewModel })
            using (new MdsDeviceServer(MdsDeviceOptions.Parse("--camera", "Visiopor=" + Save(Fluorescence()))))
            {
                app.RegisterDatabases();
                app.RegisterDomain();
                app.Ioc.RegisterSingleton<ISCSDialogService>(new NoBusyDialog());
                await app.Ioc.Resolve<DeviceManager>().ConnectDevicesAsync();
                // The device's Visiopor makes the skin tour, with its porphyrin take, selectable.
                Assert.Contains(AnalysisType.FacialSkinTour, AnalysisSessionHelper.GetPossibleAnalyses());
                app.Ioc.Resolve<AnalysisSessionInventory>().SetCustomer(new ESubject { FirstName = "Ada" });
                // Subscribing before Navigate makes sure the showing of the analysis screen is not
                // missed.
                var shown = app.Showing<PorphyrinAnalysisViewModel>();
                await app.Ioc.Resolve<IMvxNavigationService>().Navigate<PorphyrinAnalysisViewModel>();
                var screen = await shown;

                await Capture(app, screen.CurrentTake, screen.CurrentTake.CaptureImageCommand);

                Assert.True(screen.CurrentTake.CurrentMeasurePoint.DefiningValue > 0);
                Assert.True(screen.IsReportAvailable);
            }
        }

        [Fact]
        public async Task WrinklesTake_OnALoadedImage_GivesAValueThatGrowsWithTheLines()
        {
            using (var app = new AppHarness())
            {
                app.RegisterDatabases();
                app.RegisterDomain();
                app.Ioc.RegisterSingleton<ISCSDialogService>(new NoBusyDialog());

                // Two separate takes run on separate images, one with 2 lines and one with 8.
                double few = await WrinklesOf(2), many = await WrinklesOf(8);

                Assert.True(few > 0);
                // Four times the lines must give more than twice the value, and the message shows
                // both values if the check fails.
                Assert.True(many > 2 * few, $"{few} -> {many}");
            }
        }

        [Fact]
        public void ImageMeasurePoint_WithItsOnlyValueDeleted_SelectsNoImageSet()
        {
            var ranges = new[] { new InterpretationValueRange<SkinTypeInterpretationRange>(0, 100, SkinTypeInterpretationRange.WrinklesFew) };
            var interpretation = new MeasurementInterpretationRange(ranges, SkinTypeInterpretation.Wrinkles, PhysicalMeasurePoint.Forehead, SkinTypeInterpretationRange.WrinklesFew, IdealInterpretationPosition.Low);
            var point = new SingleValueImageMeasurePointViewModel(new SingleValueImageMeasurePoint(SkinAnalysisType.Wrinkles, interpretation, PhysicalMeasurePoint.Forehead));
            // The file names are only recorded here, so neither file needs to exist.
            point.AppendImageSetAndValue(new ImageSet("raw.jpg", "result.jpg"), 12);
            Assert.NotNull(point.SelectedImageSet);

            // Deleting the only value must also remove its image set and clear the selection.
            point.DeleteLastValue();

            Assert.Empty(point.ImageSets);
            Assert.Null(point.SelectedImageSet);
        }

        [Fact]
        public async Task FaceCapture_OnALoadedImageWithNoFace_ReportsItAndDoesNotGoOn()
        {
            using (var app = new AppHarness())
            {
                app.RegisterDatabases();
                app.RegisterDomain();
                // NoFaceFound replaces the landmark detector, so every calculation ends in its
                // timeout.
                app.Ioc.RegisterSingleton<ILandmarkDetectorService>(new NoFaceFound());
                var capture = app.Showing<VisioFaceCaptureViewModel>();
                await app.Ioc.Resolve<IMvxNavigationService>().Navigate<VisioFaceCaptureViewModel>();
                var screen = await capture;

                // A tan oval on the skin background gives an image in which no face is detected.
                screen.LoadImage(Save(Skin(g => g.FillEllipse(Brushes.Tan, 200, 90, 200, 280))));
                screen.NavigateVisiofaceAnalysisCommand.Execute();

                // The capture stays unpopulated, both warnings are noted, and the analysis screen
                // is never shown.
                Assert.False(screen.CurrentCapture.IsPopulated);
                Assert.Contains("Warning: " + StatusMessages.Text_ErrorFaceLandmarkDetect, app.Notes);
                Assert.Contains("Warning: " + StatusMessages.Text_CannotContinueNoImages, app.Notes);
                Assert.DoesNotContain(app.Shown, vm => vm is VisioFaceAnalysisViewModel);
            }
        }

        /// <summary>
        /// The user presses the take's capture button and, in the capture dialog, snaps the live
        /// image and accepts it; completes when the take has analysed it.
        /// </summary>
        private static async Task Capture(AppHarness app, SkinAnalysisETakeViewModelBase take, IMvxCommand capture)
        {
            // Both waits are set up before Execute, so neither the dialog's showing nor the take's
            // progress can slip past.
            var shown = app.Showing<CameraCaptureDialogViewModel>();
            var analysed = Progress(take);
            capture.Execute();
            var dialog = await shown;
            var snapped = new TaskCompletionSource<bool>();
            // This completes once the dialog has a captured image, whichever property change
            // brings it.
            dialog.PropertyChanged += (s, e) => { if (dialog.CapturedImage != null) snapped.TrySetResult(true); };
            // The harness skips ViewAppeared for view models it keeps open, so it is called here
            // before snapping.
            dialog.ViewAppeared();
            dialog.Snap();
            await Guard(snapped.Task);
            // Accepting hands the image to the take, and the take's progress event then completes
            // the analysed task.
            dialog.Accept();
            await analysed;
        }

        /// <summary>
        /// A dark brown fill for the spots, shared by all tests and never disposed.
        /// </summary>
        private static readonly Brush Dark = new SolidBrush(Color.FromArgb(90, 60, 50));

        /// <summary>A Visiopor image: dark blue skin with red-orange porphyrin dots.</summary>
        private static Bitmap Fluorescence()
        {
            var image = new Bitmap(600, 480);
            using (var g = Graphics.FromImage(image))
            using (var dot = new SolidBrush(Color.FromArgb(255, 60, 0)))
            {
                g.Clear(Color.FromArgb(30, 40, 90));
                // Ten 12 px dots in two rows: x at 60, 170, 280, 390 and 500, and y at 60 and 260.
                for (int i = 0; i < 10; i++) g.FillEllipse(dot, 60 + i % 5 * 110, 60 + i / 5 * 200, 12, 12);
            }
            return image;
        }

        private static async Task<double> WrinklesOf(int lines)
        {
            var take = new WrinklesFreeAnalysisETakeViewModel(new WrinklesAnalysisETake(), AgeGroup.AgeGroup30to39);
            take.AddMeasurePoint(PhysicalMeasurePoint.Forehead);
            // This makes the newly added forehead point current before an image is appended to it.
            take.ResetToFirstMeasurePoint();
            var analysed = Progress(take);
            string file = Save(Skin(g =>
            {
                using (var pen = new Pen(Color.FromArgb(100, 70, 60), 8))
                    for (int i = 0; i < lines; i++) g.DrawLine(pen, 40, 40 + i * 50, 560, 60 + i * 50);
            }));

            // The image is loaded back from the PNG file because Save has already disposed the
            // drawn bitmap.
            take.AppendImageToCurrentMeasurePoint(new Bitmap(file));
            await analysed;
            return take.CurrentMeasurePoint.DefiningValue.Value;
        }

        /// <summary>A 600 x 480 skin-coloured image with what <paramref name="draw"/> puts on it.</summary>
        private static Bitmap Skin(Action<Graphics> draw)
        {
            var image = new Bitmap(600, 480);
            using (var g = Graphics.FromImage(image))
            {
                g.Clear(Color.FromArgb(220, 170, 150));
                draw(g);
            }
            return image;
        }

        private static string Save(Bitmap image)
        {
            // A GUID file name keeps images from different calls apart.
            string file = Path.Combine(FileStructureHelper.TempFolder, Guid.NewGuid().ToString("N") + ".png");
            // The bitmap is disposed after saving, so callers pass a fresh image that they do not
            // use again.
            using (image) image.Save(file);
            return file;
        }

        /// <summary>Completes when the take's analysis has progressed, i.e. a value was stored.</summary>
        private static Task Progress(SkinAnalysisETakeViewModelBase take)
        {
            var progressed = new TaskCompletionSource<bool>();
            // TrySetResult is used because the event may fire again; only the first progress
            // counts.
            take.AnalysisProgressChanged += (s, e) => progressed.TrySetResult(true);
            return Guard(progressed.Task);
        }

        private static async Task Guard(Task task)
        {
            // Assert.Same fails if the 60-second delay finishes first; awaiting the task
            // afterwards rethrows its own exception.
            Assert.Same(task, await Task.WhenAny(task, Task.Delay(TimeSpan.FromSeconds(60))));
            await task;
        }

        /// <summary>The WPF busy dialog, which shows nothing here.</summary>
        private class NoBusyDialog : ISCSDialogService
        {
            public void ShowBusyDialog(string title = null, string subtext = null, double? progressPercentage = null, System.Windows.Input.ICommand cancelCommand = null, CancellationTokenSource cancellationTokenSource = null) { }
            public void CloseBusyDialog() { }
            public void UpdateBusyDialogTitle(string title) { }
            public void UpdateBusyDialogSubtext(string subtext) { }
            public void UpdateBusyDialogProgress(double progressPercentage) { }
        }

        /// <summary>The landmark detector as it answers with the face-mesh stand-in: no face, so the timeout.</summary>
        private class NoFaceFound : ILandmarkDetectorService
        {
            /// <summary>
            /// ImageCalculated has empty accessors, so handlers are never stored and the event
            /// never fires.
            /// </summary>
            public event EventHandler<LandmarkDetectorEventArgs> ImageCalculated { add { } remove { } }
            public event EventHandler ImageCalculateTimeout;
            /// <summary>
            /// Raises the timeout at once, on the caller's thread, for every image.
            /// </summary>
            public void CalculateImage(Bitmap image, VisiofaceAngle captureAngle) => ImageCalculateTimeout?.Invoke(this, null);
            public void Dispose() { }
        }
    }
}
