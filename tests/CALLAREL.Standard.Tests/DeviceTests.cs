/*
 * Tests the device layer against an MdsDeviceServer started in-process and configured through
 * command-line style options: probe values, cameras, serial number, firmware and ports. Some tests
 * go through the DeviceManager and real analysis screens via ConnectedScreen. Others talk directly
 * to the server's measurement and imaging ports through MeasurementTcpClient and ImagingTcpClient,
 * or to a bare TcpListener. The device pushes measurements when asked, and each test waits for the
 * resulting events with TaskCompletionSource objects. Within bounds every such wait to 30 seconds.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.DataModel.Entities;
using CALLAREL.DataModel.Serializables.Devices;
using CALLAREL.Localization;
using CALLAREL.Standard.Definitions.Constants;
using CALLAREL.Standard.Device;
using CALLAREL.Standard.Inventories;
using CALLAREL.Standard.Managers;
using CALLAREL.Standard.Services;
using CALLAREL.Standard.Transport;
using CALLAREL.Standard.ViewModels;
using CALLAREL.Standard.ViewModels.Entities.Take;
using JALDATIX.Device.Camera;
using JALDATIX.ProbeFramework.Serializables.DTO;
using JALDATIX.Standard.Services;
using MdsDevice;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Xunit;

namespace CALLAREL.Standard.Tests
{
    /// <summary>
    /// The probes and cameras of the MDS 3000, reached over TCP, against its stand-in
    /// (stubs/MdsDevice) started in-process.
    /// </summary>
    public class DeviceTests
    {
        /// <summary>
        /// Port 0 lets the operating system choose free ports, which the tests read back from
        /// MeasurementPort and ImagingPort. Tests that connect through the DeviceManager leave the
        /// server's ports at their defaults.
        /// </summary>
        private static readonly string[] FreePorts = { "--measurement-port", "0", "--imaging-port", "0" };

        /// <summary>
        /// A first connect with no server running must find nothing and leave a warning note. With
        /// the server running, the manager must list the base unit, its three probes and the
        /// camera, with the given serial number and firmware. It must also report the probe device
        /// connected and expose the camera as an ImagingTcpCamera.
        /// </summary>
        [Fact]
        public async Task DeviceManager_FindsNoDevice_ThenListsTheMds3000ItsProbesAndCamera()
        {
            using (var app = new AppHarness())
            {
                app.RegisterDatabases();
                app.RegisterDomain();
                var manager = app.Ioc.Resolve<DeviceManager>();

                await manager.ConnectDevicesAsync();
                Assert.Null(manager.GetConnectedDeviceInfo());
                Assert.Contains(NotificationSeverity.Warning + ": " + StatusMessages.Text_NoDeviceFound, app.Notes);

                using (Device("--probe", "CM 825=42.1", "--probe", "TM 300=12", "--probe", "PH 905=5.6", "--camera", "Visioscope=" + TestImage(), "--serial", "3K-0042", "--firmware", "2.1"))
                {
                    await manager.ConnectDevicesAsync();

                    var devices = manager.GetConnectedDeviceInfo();
                    // The base unit comes first, then the probes in the order they were given,
                    // then the camera.
                    Assert.Equal(new[] { CALLARELDeviceType.MDS3k, CALLARELDeviceType.MoistureProbe, CALLARELDeviceType.TEWLProbe, CALLARELDeviceType.PhProbe, CALLARELDeviceType.Visioscope }, devices.Select(d => d.DeviceType).ToArray());
                    Assert.Equal(("3K-0042", "2.1"), (devices[0].SerialNumber, devices[0].FirmwareVersion));
                    Assert.True(manager.IsProbeDeviceConnected);
                    Assert.True(app.Ioc.Resolve<ImagingTcpClient>().IsConnected);
                    Assert.Equal(ImgCamType.Visioscope, Assert.IsType<ImagingTcpCamera>(manager.GetConnectedHandCamera()).CameraType);
                }
            }
        }

        [Fact]
        public async Task MoistureTakeOfTheSkinTour_FinishesWithTheValuesTheDevicePushes()
        {
            using (var app = new AppHarness())
            using (var device = Device(FreePorts.Concat(new[] { "--probe", "CM 825=42.1,43.0" }).ToArray()))
            {
                app.Ioc.RegisterSingleton(new InterpretationsManager());
                // The map tells the client which DTO type to read for events from each probe id;
                // only the moisture probe is mapped here.
                var client = new MeasurementTcpClient(new Dictionary<string, Type> { { ApplicationConstants.CM_825_PROBE_ID, typeof(CM825MeasurementEventArgsDTO) } });
                await client.ConnectAsync("127.0.0.1", device.MeasurementPort);
                Assert.Equal(new[] { ApplicationConstants.CM_825_PROBE_ID }, client.ConnectedProbes.Select(p => p.Name));

                var take = new MoistureSkinTypeAnalysisETakeViewModel(new MoistureAnalysisETake(), AgeGroup.AgeGroup30to39, null, null, client);
                var complete = new TaskCompletionSource<bool>();
                // Once the last value is stored and interpreted, the selection wraps to the first point.
                take.CurrentMeasurePointChanged += (s, e) => { if (take.AnalysisComplete) complete.TrySetResult(true); };
                // The take is activated before the device pushes, so the pushed values reach it.
                take.IsActive = true;
                // The device pushes its configured values in order: 42.1, then 43.0.
                await device.MeasureAsync(ApplicationConstants.CM_825_PROBE_ID);
                await Within(complete.Task);

                Assert.Equal(new double?[] { 42.1, 43.0 }, take.MeasurePoints.Select(p => p.DefiningValue));
                Assert.All(take.MeasurePoints, p => Assert.NotNull(p.InterpretationRange.CurrentInterpretation));
                await client.DisconnectAsync();
            }
        }

        /// <summary>
        /// Measures the skin tour's first take, which is moisture, then selects the
        /// microcirculation take. The second probe's values must land in the newly selected take.
        /// The moisture take must keep its own values and no longer be active.
        /// </summary>
        [Fact]
        public async Task SkinTour_AfterTheFirstTake_MeasuresTheTakeSelectedNext()
        {
            using (var app = new AppHarness())
            using (var device = Device("--probe", "CM 825=38.5,61.2", "--probe", "ST 500=32.6,33.9"))
            {
                var tour = await ConnectedScreen<FacialSkinTourAnalysisViewModel>(app);

                var moisture = tour.CurrentTake;
                Assert.Equal(SkinAnalysisType.Moisture, moisture.SkinAnalysisType);
                // The completion wait is armed before the device pushes, so no measure point
                // change can be missed.
                var measured = Completed(moisture);
                await device.MeasureAsync(ApplicationConstants.CM_825_PROBE_ID);
                await Within(measured);
                // Selecting the next take through CurrentTake is the step under test.
                var microcirculation = tour.CurrentTake = tour.Takes.Single(t => t.SkinAnalysisType == SkinAnalysisType.Microcirculation);
                measured = Completed(microcirculation);
                await device.MeasureAsync(ApplicationConstants.ST_500_PROBE_ID);
                await Within(measured);

                Assert.Equal(new double?[] { 32.6, 33.9 }, microcirculation.MeasurePoints.Select(p => p.DefiningValue));
                Assert.Equal(new double?[] { 38.5, 61.2 }, moisture.MeasurePoints.Select(p => p.DefiningValue));
                Assert.False(moisture.IsActive);
            }
        }

        /// <summary>
        /// Hiding the tour screen and showing it again must leave the same takes, in the same
        /// order, with none added twice.
        /// </summary>
        [Fact]
        public async Task SkinTour_ShownAgain_ListsEachTakeOnce()
        {
            using (var app = new AppHarness())
            using (var device = Device("--probe", "CM 825=38.5", "--probe", "ST 500=32.6"))
            {
                var tour = await ConnectedScreen<FacialSkinTourAnalysisViewModel>(app);
                var types = tour.Takes.Select(t => t.SkinAnalysisType).ToArray();

                tour.ViewDisappearing();
                tour.ViewAppeared();

                Assert.Equal(types, tour.Takes.Select(t => t.SkinAnalysisType).ToArray());
            }
        }

        /// <summary>
        /// Choosing the forehead in the measure point dialog must produce one area holding a
        /// moisture take and a temperature take. After the temperature take is selected, the
        /// device's temperature value must be stored at that point and the report must become
        /// available.
        /// </summary>
        [Fact]
        public async Task FaceBodyMeasurements_TakeTheDevicesValueAtTheChosenArea()
        {
            // User matches the measure point dialog, the dialog this test answers itself.
            using (var app = new AppHarness { User = vm => vm is SelectMeasurePointsDialogViewModel })
            using (var device = Device("--probe", "CM 825=42.1", "--probe", "ST 500=33.2"))
            {
                // The wait for the dialog is armed before the screen opens, because opening the
                // screen shows that dialog.
                var dialog = app.Showing<SelectMeasurePointsDialogViewModel>();
                var screen = await ConnectedScreen<FaceBodyMeasurementsViewModel>(app);
                var ready = new TaskCompletionSource<bool>();
                screen.PropertyChanged += (s, e) => { if (e.PropertyName == nameof(screen.IsReportAvailable) && screen.CurrentTake != null) ready.TrySetResult(true); };

                var points = await Within(dialog);
                points.SelectMeasurePoints(new[] { PhysicalMeasurePoint.Forehead });
                points.Accept();
                await Within(ready.Task);

                var area = Assert.Single(screen.Wrappers);
                Assert.Equal(PhysicalMeasurePoint.Forehead, area.PhysicalMeasurePoint);
                // The types are sorted before comparing, so the order in which the area lists its
                // takes is not asserted.
                Assert.Equal(new[] { SkinAnalysisType.Moisture, SkinAnalysisType.Temperature }, area.Takes.Select(t => t.SkinAnalysisType).OrderBy(t => t).ToArray());
                var temperature = screen.CurrentTake = area.Takes.Single(t => t.SkinAnalysisType == SkinAnalysisType.Temperature);
                var stored = new TaskCompletionSource<bool>();
                temperature.CurrentMeasurePointChanged += (s, e) => stored.TrySetResult(true);
                await device.MeasureAsync(ApplicationConstants.ST_500_PROBE_ID);
                await Within(stored.Task);

                // The value is compared to 6 decimal places rather than for exact equality.
                Assert.Equal(33.2, Assert.Single(temperature.MeasurePoints).DefiningValue.Value, 6);
                Assert.True(screen.IsReportAvailable);
            }
        }

        /// <summary>
        /// A bare listener plays the device: it sends one Hello and then stays silent. With the
        /// short timings passed in the options, the client must first report itself connected and
        /// later report the connection dropped.
        /// </summary>
        [Fact]
        public async Task MeasurementClient_DropsADeviceThatStopsAnswering()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var options = new MeasurementTcpClient.Options(TimeSpan.FromMilliseconds(50), TimeSpan.FromMilliseconds(300), true, TimeSpan.FromSeconds(10));
            var client = new MeasurementTcpClient(new Dictionary<string, Type>(), options);
            // The drop wait is armed before connecting, so no state change can be missed.
            var dropped = Dropped(client);
            var connecting = client.ConnectAsync("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port);
            using (var silent = await listener.AcceptTcpClientAsync())
            {
                var hello = new Hello(new DeviceInfo(CALLARELDeviceType.MDS3k), new List<DeviceInfo>());
                await TcpJsonLine.WriteAsync(silent.GetStream(), MeasurementWire.Wrap(MeasurementWire.MessageType.Hello, hello), CancellationToken.None);
                // ConnectAsync is awaited only after the Hello has been written, and it is
                // expected to complete once that Hello arrives.
                await connecting;
                Assert.True(client.IsConnected);

                await Within(dropped);
                Assert.False(client.IsConnected);
            }
            listener.Stop();
        }

        /// <summary>
        /// Calling ConnectAsync a second time on a connected client must leave it connected.
        /// </summary>
        [Fact]
        public async Task MeasurementClient_KeepsItsSession_WhenConnectedAgain()
        {
            using (var device = Device(FreePorts.Concat(new[] { "--probe", "CM 825=42.1" }).ToArray()))
            {
                var client = new MeasurementTcpClient(new Dictionary<string, Type>());
                await client.ConnectAsync("127.0.0.1", device.MeasurementPort);
                await client.ConnectAsync("127.0.0.1", device.MeasurementPort);

                Assert.True(client.IsConnected);
                await client.DisconnectAsync();
            }
        }

        /// <summary>
        /// The probe map lists only a different probe. An event from the moisture probe must raise
        /// Faulted with a NotSupportedException and then end the connection.
        /// </summary>
        [Fact]
        public async Task MeasurementClient_EndsTheConnection_OnAnEventTypeNotInItsProbeMap()
        {
            using (var device = Device(FreePorts.Concat(new[] { "--probe", "CM 825=42.1" }).ToArray()))
            {
                var client = new MeasurementTcpClient(new Dictionary<string, Type> { { ApplicationConstants.TM_300_PROBE_ID, typeof(TM300MeasurementEventArgsDTO) } });
                var faulted = new TaskCompletionSource<Exception>();
                client.Faulted += e => faulted.TrySetResult(e);
                var dropped = Dropped(client);
                await client.ConnectAsync("127.0.0.1", device.MeasurementPort);
                Assert.True(client.IsConnected);

                await device.MeasureAsync(ApplicationConstants.CM_825_PROBE_ID);

                Assert.IsType<NotSupportedException>(await Within(faulted.Task));
                await Within(dropped);
            }
        }

        /// <summary>
        /// A live frame arrives as a 5 x 3 JPEG. A snapped frame arrives as raw 24-bit data whose
        /// bytes equal the source image's pixels in B, G, R order.
        /// </summary>
        [Fact]
        public async Task MdsCamera_ShowsLiveFrames_AndSnapsThePixelsOfTheGivenImage()
        {
            string file = TestImage();
            using (var device = Device(FreePorts.Concat(new[] { "--camera", "Visioscope=" + file }).ToArray()))
            {
                var client = new ImagingTcpClient();
                await client.ConnectAsync("127.0.0.1", device.ImagingPort);
                Assert.Equal(new[] { "Visioscope" }, client.ConnectedCameras);
                var camera = new ImagingTcpCamera(client, ImgCamType.Visioscope);
                var live = new TaskCompletionSource<Frame>();
                var snapped = new TaskCompletionSource<Frame>();
                camera.FrameEvent += e => live.TrySetResult(e.Frame);
                camera.ImageSnappedEvent += e => snapped.TrySetResult(e.Frame);

                camera.StartLive();
                var frame = await Within(live.Task);
                camera.StartSnapImage();
                var raw = await Within(snapped.Task);

                Assert.Equal(FrameType.Jpeg, frame.FrameType);
                using (var jpeg = new Bitmap(new MemoryStream(frame.PixelData)))
                {
                    Assert.Equal(new Size(5, 3), jpeg.Size);
                }
                using (var image = new Bitmap(file))
                {
                    // Rows are taken top to bottom and pixels left to right, three bytes each,
                    // giving 45 bytes with no padding at row ends.
                    var bgr = from y in Enumerable.Range(0, 3) from x in Enumerable.Range(0, 5) let c = image.GetPixel(x, y) from b in new[] { c.B, c.G, c.R } select b;
                    Assert.Equal((FrameType.Raw, 5, 3, 24), (raw.FrameType, raw.Width, raw.Height, raw.BitDepth));
                    Assert.Equal(bgr, raw.PixelData);
                }
                camera.Close();
            }
        }

        /// <summary>
        /// Connects the program to the device, gives the session a customer and opens the analysis
        /// screen, which has read the device's takes once it has appeared.
        /// </summary>
        private static async Task<T> ConnectedScreen<T>(AppHarness app) where T : IMvxViewModel
        {
            // Registers the databases and domain, connects the devices, then sets a customer in
            // the session inventory before the screen opens.
            app.RegisterDatabases();
            app.RegisterDomain();
            await app.Ioc.Resolve<DeviceManager>().ConnectDevicesAsync();
            app.Ioc.Resolve<AnalysisSessionInventory>().SetCustomer(new ESubject { FirstName = "Ada", BirthDate = new DateTime(1990, 5, 1) });
            // Showing is armed before Navigate, so the screen is caught when it appears.
            var shown = app.Showing<T>();
            await app.Ioc.Resolve<IMvxNavigationService>().Navigate<T>();
            return await Within(shown);
        }

        private static MdsDeviceServer Device(params string[] args) => new MdsDeviceServer(MdsDeviceOptions.Parse(args));

        /// <summary>
        /// A 5 x 3 image (rows of 15 bytes, so not a multiple of 4) with a colour of its own per pixel.
        /// </summary>
        private static string TestImage()
        {
            // A fresh GUID in the file name gives each call its own temporary file.
            string file = Path.Combine(Path.GetTempPath(), "mds-" + Guid.NewGuid().ToString("N") + ".png");
            using (var image = new Bitmap(5, 3))
            {
                for (int y = 0; y < 3; y++)
                {
                    for (int x = 0; x < 5; x++)
                    {
                        // Each pixel gets its own colour; for example, the pixel at (2, 1) gets
                        // red 100, green 100 and blue 250 - 20 - 1 = 229. Across the image, red
                        // runs 0 to 200, green 0 to 200 and blue 208 to 250.
                        image.SetPixel(x, y, Color.FromArgb(x * 50, y * 100, 250 - x * 10 - y));
                    }
                }
                image.Save(file, ImageFormat.Png);
            }
            return file;
        }

        /// <summary>Completes once every measure point of the take holds a value.</summary>
        private static Task<bool> Completed(SkinAnalysisETakeViewModelBase take)
        {
            var complete = new TaskCompletionSource<bool>();
            // The event fires for every measure point, so the task completes only at the first
            // change seen with the take complete; TrySetResult ignores any later calls.
            take.CurrentMeasurePointChanged += (s, e) => { if (take.AnalysisComplete) complete.TrySetResult(true); };
            return complete.Task;
        }

        private static Task<bool> Dropped(MeasurementTcpClient client)
        {
            var dropped = new TaskCompletionSource<bool>();
            // Only a change to the disconnected state completes the task.
            client.ConnectionStateChanged += connected => { if (!connected) dropped.TrySetResult(true); };
            return dropped.Task;
        }

        /// <summary>
        /// The task's result; the timeout only guards against a hang.
        /// </summary>
        private static async Task<T> Within<T>(Task<T> task)
        {
            // Assert.Same confirms that the task, not the 30-second delay, finished first;
            // awaiting it afterwards returns its result or rethrows its exception.
            Assert.Same(task, await Task.WhenAny(task, Task.Delay(TimeSpan.FromSeconds(30))));
            return await task;
        }
    }
}
