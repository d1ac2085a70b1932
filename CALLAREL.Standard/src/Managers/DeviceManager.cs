using JALDATIX.Device.Camera;
using JALDATIX.ProbeFramework;
using JALDATIX.ProbeFramework.Definitions.Enums;
using JALDATIX.ProbeFramework.Interfaces;
using JALDATIX.ProbeFramework.Serializables.MultiProbeAdapter;
using JALDATIX.ProbeFramework.Serializables.ProbeWrapper;
using JALDATIX.Standard;
using JALDATIX.Standard.Classes;
using JALDATIX.Standard.Services;
using GenericVisioFace;
using Microsoft.Extensions.Logging;
using MvvmCross;
using MvvmCross.Base;
using CALLAREL.DataModel.Serializables.Devices;
using CALLAREL.DataModel.Serializables.Settings;
using CALLAREL.Localization;
using CALLAREL.Standard.Definitions.Constants;
using CALLAREL.Standard.Definitions.Enums;
using CALLAREL.Standard.Device;
using CALLAREL.Standard.Helpers;
using CALLAREL.Standard.Services;
using CALLAREL.Standard.Transport;
using CALLAREL.Standard.ViewModels.Serializables.Devices;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using DeviceInfo = CALLAREL.DataModel.Serializables.Devices.DeviceInfo;

namespace CALLAREL.Standard.Managers
{
    /// <summary>
    /// Device Manager class. Handles all communication with the MPA9 and the CT-Mini
    /// </summary>
    public partial class DeviceManager : Notifier
    {
        #region Constants

        /// <summary>
        /// The address of the MDS 3000, from the device settings.
        /// </summary>
        private static string IPAddress => SettingsHelper.LoadApplicationSetting<DeviceSettings>().Mds3kIPAddress;

        private const string ProductKeyVisioscope = "Visioscope";
        private const string ProductKeyVisiopor = "Visiopor";
        private const string Mds3kDeviceName = "Multi Dermascope MDS 3000";
        private const string MpaDeviceName = "Multi Probe Adapter MPA";
        private const string MinimumUEyeDriverVersion = "4.90";

        // The names the MDS 3000 reports its probes under (the keys of its measurement events).
        private const string Sebum300 = ApplicationConstants.SM_815_PROBE_ID;
        private const string Corneometer = ApplicationConstants.CM_825_PROBE_ID;
        private const string Tewameter = ApplicationConstants.TM_300_PROBE_ID;
        private const string Mpa5 = "MPA 580";
        private const string Mexameter = ApplicationConstants.MX_18_PROBE_ID;
        private const string SkinIcTemperature = ApplicationConstants.ST_500_PROBE_ID;
        private const string Reviscometer = ApplicationConstants.CUTOMETER_DUO_PROBE_ID;

        #endregion

        #region Member Fields

        private readonly ILogger<DeviceManager> logger;
        private readonly INotificationService notificationService;
        private readonly ProbeFrameworkManagement probeFrameworkManagement;
        private readonly MeasurementTcpClient measurementClient;
        private readonly ImagingTcpClient imagingClient;
        private IMPAWrapper? mpaWrapper;
        private List<IProbeWrapper>? connectedProbes;
        private GenericCamera? handCamera;
        private GenericCamera? porphyrinCamera;
        private SdkInit? visiofaceSdk;
        private VisioFace? visioface;
        private MDSDevice? mdsDevice;
        private MeasurementTcpClient? mds3kClient;
        private JALDATIX.IP.Webcam.Webcam? webcam;
        private bool isLoadImageActive;
        private DeviceManagerStatus currentStatus;

        #endregion

        #region Events

        /// <summary>
        /// Occurs when the configuration status of the device manager was changed
        /// </summary>
        public event EventHandler? StatusChanged;

        /// <summary>
        /// Occurs when the MPA device is unexpectedly disconnected.
        /// </summary>
        public event EventHandler<MessageEventArgs>? MpaDeviceDisconnected;

        /// <summary>
        /// Occurs when the MPA device is unexpectedly reconnected.
        /// </summary>
        public event EventHandler<MessageEventArgs>? MpaDeviceConnected;

        /// <summary>
        /// Occurs when the connection status of a contained device was changed
        /// </summary>
        public event EventHandler<MessageEventArgs>? ProbeDevicesChanged;

        #endregion

        #region Public Properties

        /// <summary>
        /// The current <see cref="DeviceManagerStatus" /> of the device manager
        /// </summary>
        public DeviceManagerStatus CurrentStatus
        {
            get => this.currentStatus;
            set
            {
                // StatusChanged is raised only when the value actually changes, so setting the
                // same status twice notifies once.
                if (SetPropertyWhenChanged(ref this.currentStatus, value))
                {
                    this.OnStatusChanged();
                }
            }
        }

        #endregion

        public DeviceManager(ILogger<DeviceManager> logger, INotificationService notificationService,
            ProbeFrameworkManagement probeFrameworkManagement, MeasurementTcpClient measurementClient, ImagingTcpClient imagingClient)
        {
            this.logger = logger ?? throw new ArgumentNullException(nameof(logger));
            this.notificationService = notificationService ?? throw new ArgumentNullException(nameof(notificationService));
            this.probeFrameworkManagement = probeFrameworkManagement ?? throw new ArgumentNullException(nameof(probeFrameworkManagement));
            this.measurementClient = measurementClient ?? throw new ArgumentNullException(nameof(measurementClient));
            this.imagingClient = imagingClient ?? throw new ArgumentNullException(nameof(imagingClient));
        }

        #region Public API

        /// <summary>
        /// IsSupportedProbe checks exact membership in this list. A probe type missing here is
        /// dropped during detection, even when GetDeviceType knows it.
        /// </summary>
        private readonly Type[] supportedProbeTypes = 
        {
            typeof(CM825Wrapper), typeof(TM300Wrapper), typeof(SM815Wrapper), typeof(MPA580Wrapper),
            typeof(CTMiniWrapper), typeof(MX18Wrapper), typeof(ST500Wrapper), typeof(PH905Wrapper)
        };

        /// <summary>
        /// The finalizer starts disconnecting all devices. DisconnectDevices is async void, so the
        /// finalizer does not wait for the MDS-3k disconnect to finish.
        /// </summary>
        ~DeviceManager()
        {
            this.DisconnectDevices();
        }

        /// <summary>
        /// Returns a list of probe wrappers that are currently connected.
        /// </summary>
        /// <returns></returns>
        public List<IProbeWrapper>? GetConnectedProbeWrappers()
        {
            return this.connectedProbes;
        }

        /// <summary>
        /// Returns the connected PH905Wrapper.
        /// </summary>
        /// <returns></returns>
        public PH905Wrapper? GetConnectedPhDevice()
        {
            // The match is on the exact type, so a subclass of PH905Wrapper is not returned.
            return this.connectedProbes?.Where(m => m.GetType().Equals(typeof(PH905Wrapper))).FirstOrDefault() as PH905Wrapper;
        }

        /// <summary>
        /// Returns the connected hand camera.
        /// </summary>
        /// <returns></returns>
        public GenericCamera? GetConnectedHandCamera()
        {
            return this.handCamera;
        }

        /// <summary>
        /// Returns the connected porphyrin camera.
        /// </summary>
        /// <returns></returns>
        public GenericCamera? GetConnectedPorphyrinCamera()
        {
            return this.porphyrinCamera;
        }

        /// <summary>
        /// Returns connected visioface.
        /// </summary>
        /// <returns></returns>
        public VisioFace? GetConnectedVisioface()
        {
            return this.visioface;
        }

        /// <summary>
        /// Returns connected mds3000 device.
        /// </summary>
        /// <returns></returns>
        public MDSDevice? GetConnectedMDSDevice()
        {
            return this.mdsDevice;
        }

        /// <summary>
        /// Returns the connected mds-3k probes.
        /// </summary>
        /// <returns></returns>
        public MeasurementTcpClient? GetConnectedMDS3kProbes()
        {
            return this.mds3kClient;
        }

        /// <summary>
        /// Returns a connected webcam.
        /// </summary>
        /// <returns></returns>
        public JALDATIX.IP.Webcam.Webcam? GetConnectedWebcam()
        {
            return this.webcam; 
        }

        /// <summary>
        /// Gets a value indicating whether any device is available.
        /// </summary>
        public bool IsAnyDeviceAvailable => this.mpaWrapper != null || this.mdsDevice != null || this.mds3kClient != null || this.handCamera != null ||
                                            this.porphyrinCamera != null || this.visioface != null || this.isLoadImageActive;

        /// <summary>
        ///     Gets a value indicating whether any probe device is connected.
        /// </summary>
        public bool IsProbeDeviceConnected => this.mpaWrapper != null || this.mdsDevice != null || this.mds3kClient != null;

        /// <summary>
        ///     Gets a value indicating whether any facialskintour device is connected.
        /// </summary>
        public bool IsAnyFacialSkinTourDeviceConnected => this.IsProbeDeviceConnected || this.handCamera != null;

        /// <summary>
        ///     Gets a value indicating whether any hand camera is connected.
        /// </summary>
        public bool IsAnyHandCameraConnected => this.handCamera != null || this.porphyrinCamera != null;

        /// <summary>
        ///     Gets a value indicating whether any porphyrin analysis device is connected.
        /// </summary>
        public bool IsAnyPorphyrinAnalysisDeviceConnected => this.porphyrinCamera != null;

        /// <summary>
        ///     Gets a value indicating whether any visioface analysis device is connected.
        /// </summary>
        public bool IsAnyVisiofaceAnalysisDeviceConnected => this.visioface != null || this.isLoadImageActive;

        /// <summary>
        ///     Gets a value indicating whether any webcam is available.
        /// </summary>
        public bool IsWebcamAvailable => this.webcam != null;

        /// <summary>
        /// A value indicating whether the LoadImage feature is activated.
        /// </summary>
        public bool IsLoadImageActive => this.isLoadImageActive;
#endregion
        /// <summary>
        /// Connects the devices
        /// </summary>
        public async Task ConnectDevicesAsync()
        {
            // Visioface is searched first and runs on its own; probe and camera searches follow,
            // and each step may change CurrentStatus before the final Idle.
            await this.ConnectVisioface();
            await this.ConnectMpaDevice();
            // The MDS-3k and MDS fallbacks run only when no MPA adapter was found, so an MPA
            // always takes precedence and at most one probe source is active.
            if (!this.IsProbeDeviceConnected)
            {
                await this.ConnectMDS3kDevices();
                if (this.mds3kClient == null)
                {
                    // The older MDS device is tried only when the MDS-3k measurement client did
                    // not connect.
                    this.ConnectMDSDevice();
                }
            }
            await this.ConnectHandCamera();
            await this.ConnectPorphyrinCamera();
            // The MDS-3k network cameras are searched only when neither USB camera opened.
            // ConnectMDS3kCameras closes both camera fields first, so calling it after a USB
            // camera connected would drop that camera.
            if (!IsAnyHandCameraConnected)
            {
                await this.ConnectMDS3kCameras();
            }
            await this.ConnectWebcam();
            // The warning also counts an active LoadImage feature as an available device, so no
            // warning is shown once LoadImage is on, even with no hardware.
            if (!IsAnyDeviceAvailable)
            {
                notificationService.ShowNotification(NotificationSeverity.Warning, StatusMessages.Text_NoDeviceFound);
            }

            // Idle is set only after every search step, so StatusChanged subscribers see Idle as
            // the signal that discovery has finished.
            this.CurrentStatus = DeviceManagerStatus.Idle;
        }

        /// <summary>
        /// Disconnects the devices
        /// </summary>
        public async void DisconnectDevices()
        {
            this.probeFrameworkManagement.DisconnectMPAs();
            // Clear empties the list in place, so any caller still holding the list from
            // GetConnectedProbeWrappers sees it empty.
            this.connectedProbes?.Clear();
            this.mpaWrapper = null;

            // The MPA state is cleared before this first await, so that part always completes
            // synchronously. The camera and visioface closes run after the MDS-3k disconnect
            // finishes.
            await this.DisconnectMDS3kProbes();

            this.handCamera?.Close();
            this.porphyrinCamera?.Close();
            this.visioface?.Close();
            this.mpaWrapper = null;
            this.handCamera = null;
            this.porphyrinCamera = null;
            this.visioface = null;
        }

        /// <summary>
        /// Gets connected device data to create a <see cref="DeviceInfo"/> which can be included in <see cref="CK.ProbeFramework.Serializables.PackageInfo"/>.
        /// </summary>
        /// <returns><see cref="List{T}"/> of <see cref="DeviceInfo"/></returns>
        public List<DeviceInfo>? GetConnectedDeviceInfo()
        {
            var devices = new List<DeviceInfo>();

            // A null or empty probe list adds nothing here. The null-conditional comparison is
            // false for null.
            if (this.connectedProbes?.Count > 0)
            {
                foreach (var device in this.connectedProbes)
                {
                    devices.Add(new DeviceInfo(this.GetDeviceType(device), device.SerialNumber, device.FirmwareFullVersion));
                }
            }

            if (this.mds3kClient != null)
            {
                // The MDS-3k base unit is listed before its probes, and each probe's type comes
                // from its name through the string overload of GetDeviceType.
                devices.Add(new DeviceInfo(DataModel.Definitions.Enums.CALLARELDeviceType.MDS3k, this.mds3kClient.DeviceInfo.SerialNumber, this.mds3kClient.DeviceInfo.FirmwareVersion));
                foreach (var probe in this.mds3kClient.ConnectedProbes)
                {
                    devices.Add(new DeviceInfo(this.GetDeviceType(probe.Name), probe.SerialNumber, probe.FirmwareVersion));
                }
            }

            if (this.mdsDevice != null)
            {
                devices.Add(new DeviceInfo(DataModel.Definitions.Enums.CALLARELDeviceType.MDS, this.mdsDevice.SerialNumber));
            }

            if (this.handCamera != null)
            {
                devices.Add(new DeviceInfo(DataModel.Definitions.Enums.CALLARELDeviceType.Visioscope));
            }

            if (this.porphyrinCamera != null)
            {
                devices.Add(new DeviceInfo(DataModel.Definitions.Enums.CALLARELDeviceType.Visiopor));
            }

            if (this.visioface != null)
            {
                devices.Add(new DeviceInfo(DataModel.Definitions.Enums.CALLARELDeviceType.Visioface));
            }

            // Returns null rather than an empty list when nothing is connected, so callers must
            // check for null.
            if (devices.Count <= 0)
            {
                return null;
            }

            return devices;
        }

        /// <summary>
        ///     Get the connected device information.
        /// </summary>
        public List<DeviceInfoViewModel>? GetConnectedDeviceInfoViewModels()
        {
            return this.GetConnectedDeviceInfo()?.Select(m => new DeviceInfoViewModel(m)).ToList();
        }

        /// <summary>
        /// Activate the MPA device only to poll the sensors
        /// </summary>
        public void ActivateMpaDevice()
        {
            if (this.mpaWrapper != null)
            {
                //Let us poll the sensors after sebum timer + some delay to avoid 409 (class = ProtocolError; message = Conflict.) when resulting measurement data 
                DeviceSettings deviceSettings = SettingsHelper.LoadApplicationSetting<DeviceSettings>();
                // Polling starts SebumTimer + 20 so it begins after the sebum measurement ends,
                // which avoids a conflict response while that measurement's data is collected. For
                // example, a SebumTimer of 30 gives 50.
                this.mpaWrapper.StartPolling(deviceSettings.SebumTimer + 20);
            }
        }
        /// <summary>
        /// Deactivate the MPA device which will no longer poll the sensors
        /// </summary>
        public void DeactivateMpaDevice()
        {
            if (this.mpaWrapper != null)
            {
                this.mpaWrapper.StopPolling();
            }
        }

        /// <summary>
        /// Disconnects the MPA devices and clears the detected probes.
        /// </summary>
        private void DisconnectMpaDevices()
        {
            this.probeFrameworkManagement.DisconnectMPAs();
            this.connectedProbes?.Clear();
            this.mpaWrapper = null;
        }

        /// <summary>
        /// Searches the multi probe adapters, keeps the first one found and detects its probes.
        /// </summary>
        private async Task ConnectMpaDevice()
        {
            this.DisconnectMpaDevices();
            this.CurrentStatus = DeviceManagerStatus.SearchingDevices;
            this.mpaWrapper = (await Task.Run(this.probeFrameworkManagement.FindMPAs)).FirstOrDefault();

            if (this.mpaWrapper != null)
            {
                this.probeFrameworkManagement.MpaConnectionLost -= this.OnMpaConnectionLost;
                this.probeFrameworkManagement.MpaConnectionLost += this.OnMpaConnectionLost;
                var message = string.Format(StatusMessages.FormatText_DeviceConnected, MpaDeviceName);
                this.notificationService.ShowNotification(NotificationSeverity.Info, message);
                await this.DetectDevices();
            }
        }

        /// <summary>
        /// Attempts to detect CT-Mini devices and creates an MDS device with the latest firmware version.
        /// </summary>
        /// <returns></returns>
        private void ConnectMDSDevice()
        {
            this.CurrentStatus = DeviceManagerStatus.SearchingDevices;
            var device = new MDSDevice();
            device.Connect();

            if (device.IsConnected)
            {
                this.mdsDevice = device;
                var message = string.Format(StatusMessages.FormatText_DeviceConnected, UIText.Label_MeasurementDevice);
                this.notificationService.ShowNotification(NotificationSeverity.Info, message);
            }
        }

        /// <summary>
        /// Searches and connects to MDS-3k devices if any are available
        /// </summary>
        private async Task ConnectMDS3kDevices()
        {
            if (this.measurementClient != null)
            {
                this.CurrentStatus = DeviceManagerStatus.SearchingDevices;
                // The measurement client uses port 13000 and the imaging client uses port 13001,
                // both on the same fixed address.
                await this.measurementClient.ConnectAsync(IPAddress, 13000, CancellationToken.None);

                if (this.measurementClient.IsConnected)
                {
                    // mds3kClient is set only on a successful connect. It then refers to the same
                    // object as measurementClient, so disconnecting it disconnects the injected
                    // client.
                    this.mds3kClient = this.measurementClient;
                }
            }

            if (this.imagingClient != null)
            {
                this.CurrentStatus = DeviceManagerStatus.SearchingDevices;
                await this.imagingClient.ConnectAsync(IPAddress, 13001, CancellationToken.None);

                if (this.imagingClient.IsConnected)
                {
                    // Camera wrappers are created only for product keys that the imaging server
                    // reports. Both wrappers share the single imagingClient.
                    if (this.imagingClient.ConnectedCameras.Contains(ProductKeyVisioscope))
                    {
                        this.handCamera = new ImagingTcpCamera(imagingClient, ImgCamType.Visioscope);
                    }
                    if (this.imagingClient.ConnectedCameras.Contains(ProductKeyVisiopor))
                    {
                        this.porphyrinCamera = new ImagingTcpCamera(imagingClient, ImgCamType.Visiopor);
                    }
                }
            }

            // One combined MDS-3k notification is shown when either the measurement client or any
            // camera connected.
            if (this.mds3kClient != null || this.handCamera != null || this.porphyrinCamera != null)
            {
                var message = string.Format(StatusMessages.FormatText_DeviceConnected, Mds3kDeviceName);
                this.notificationService.ShowNotification(NotificationSeverity.Info, message);
            }
        }
        /// <summary>
        /// Disconnects the MDS-3k probes if they are connected
        /// </summary>
        private async Task DisconnectMDS3kProbes()
        {
            if (this.mds3kClient == null)
            {
                return;
            }

            await this.mds3kClient.DisconnectAsync();
            this.mds3kClient = null;
        }

        /// <summary>
        /// Searches and connects to Visioscope and Visiopor cameras if any are available
        /// </summary>
        private async Task ConnectMDS3kCameras()
        {
            if (this.imagingClient != null)
            {
                // Both camera fields are cleared before the network search so that a camera left
                // over from an earlier attempt is never kept alongside the new ones.
                await Task.Run(this.CloseHandCamera);
                await Task.Run(this.ClosePorphyrinCamera);
                this.CurrentStatus = DeviceManagerStatus.SearchingMDS3kCameras;
                await this.imagingClient.ConnectAsync(IPAddress, 13001, CancellationToken.None);

                if (this.imagingClient.IsConnected)
                {
                    if (this.imagingClient.ConnectedCameras.Contains(ProductKeyVisioscope))
                    {
                        this.handCamera = new ImagingTcpCamera(imagingClient, ImgCamType.Visioscope);
                    }
                    if (this.imagingClient.ConnectedCameras.Contains(ProductKeyVisiopor))
                    {
                        this.porphyrinCamera = new ImagingTcpCamera(imagingClient, ImgCamType.Visiopor);
                    }
                }
            }
            // The Visioscope name is shown whenever either camera exists, even when only the
            // Visiopor connected. A Visiopor therefore produces two notifications.
            if (handCamera != null || porphyrinCamera != null)
            {
                var deviceSettings = SettingsHelper.LoadApplicationSetting<DeviceSettings>();
                var message = string.Format(StatusMessages.FormatText_DeviceConnected, deviceSettings.VisioscopeName);
                Mvx.IoCProvider.Resolve<INotificationService>()
                    .ShowNotification(NotificationSeverity.Info, message);
            }
            if (porphyrinCamera != null)
            {
                var deviceSettings = SettingsHelper.LoadApplicationSetting<DeviceSettings>();
                var message = string.Format(StatusMessages.FormatText_DeviceConnected, deviceSettings.VisioporName);
                Mvx.IoCProvider.Resolve<INotificationService>()
                    .ShowNotification(NotificationSeverity.Info, message);
            }
        }

        /// <summary>
        /// Handles a notification of the MPA device.
        /// </summary>
        private void OnMpaDeviceNotification(object? sender, JALDATIX.DeviceNotificationEventArgs e)
        {
        }

        /// <summary>
        /// Handles a lost connection to the MPA device.
        /// </summary>
        private void OnMpaConnectionLost(object? sender, JALDATIX.DeviceNotificationEventArgs e)
        {
            // Internal state is cleared before notifying, so handlers of MpaDeviceDisconnected
            // already see IsProbeDeviceConnected as false unless an MDS device is set.
            this.DisconnectMpaDevices();
            var deviceName = string.Format(UIText.FormatLabel_Device, MpaDeviceName);
            var message = string.Format(StatusMessages.FormatText_DeviceConnectionLost, deviceName);
            this.notificationService.ShowNotification(NotificationSeverity.Warning, message);
            this.OnMpaDeviceDisconnected(new MessageEventArgs(message));
        }

        /// <summary>
        /// Detects the probes connected to the MPA device.
        /// </summary>
        private async Task DetectDevices()
        {
            if (this.mpaWrapper != null)
            {
                this.CurrentStatus = DeviceManagerStatus.DetectingProbes;
                await Task.Run(this.DetectMpaProbes);

                // Distinct compares wrapper references, so the same physical probe can still
                // appear twice if GetProbes returns separate wrapper instances for it. Because
                // validProbes is a lazy query, the Any checks and ToList each run GetProbes again.
                var validProbes = this.mpaWrapper.GetProbes()
                    .Where(this.IsSupportedProbe)
                    .Distinct();

                // When both an MPA580 and a CT-Mini are found, the MPA580 entry is left out and
                // only the CT-Mini stays. With only one of them, it is kept as detected.
                if (validProbes.Any(m => m is MPA580Wrapper) && validProbes.Any(m => m is CTMiniWrapper))
                {
                    this.connectedProbes = validProbes.Where(m => !(m is MPA580Wrapper)).ToList();
                }
                else
                {
                    this.connectedProbes = validProbes.ToList();
                }

                // ProbeDevicesChanged is raised only when at least one supported probe was found.
                // An empty result raises no event and leaves connectedProbes as an empty list.
                if (this.connectedProbes != null && this.connectedProbes.Count > 0)
                {
                    this.OnProbeDevicesChanged(new MessageEventArgs(Constants.Device_ConnectMpaDevice));
                }
            }
        }

        /// <summary>
        /// Searches and connects to the visioface device.
        /// </summary>
        private async Task ConnectVisioface()
        {
            // Any earlier SDK and device are released first, so repeated connects never hold two
            // SDK instances.
            await Task.Run(this.ReleaseVisioface);
            this.CurrentStatus = DeviceManagerStatus.SearchingVisioface;
            // SDK initialisation runs on the main thread through the MvvmCross dispatcher, while
            // open, lights off and close run on worker threads.
            await Mvx.IoCProvider.Resolve<IMvxMainThreadAsyncDispatcher>()
                .ExecuteOnMainThreadAsync(this.InitVisioface);

            if (this.visioface != null)
            {
                this.CurrentStatus = DeviceManagerStatus.ConnectingVisioface;
                // The device is opened only to switch both lights off and is then closed again.
                // After this step the visioface field still holds a closed device.
                await Task.Run(this.OpenVisioface);
                await Task.Run(this.DisableVisiofaceLights);
                await Task.Run(this.CloseVisioface);
                var deviceSettings = SettingsHelper.LoadApplicationSetting<DeviceSettings>();
                var message = string.Format(StatusMessages.FormatText_DeviceConnected, deviceSettings.VisiofaceName);
                this.notificationService.ShowNotification(NotificationSeverity.Info, message);
            }
            else
            {
                // When no device is found, the SDK is closed so that no SDK instance stays open
                // without a device.
                this.visiofaceSdk?.Close();
                this.visiofaceSdk = null;
            }
        }

        /// <summary>
        /// LoadImage and display
        /// </summary>
        public void ActivateLoadImage()
        {
            // Activation is one-way. No member in this class sets the flag back to false.
            if (this.isLoadImageActive)
            {
                return;
            }

            this.isLoadImageActive = true;
            this.notificationService.ShowNotification(NotificationSeverity.Info, "Load Image Feature is Activated");
        }

        /// <summary>
        /// Initialises the visioface sdk and takes the first visioface found.
        /// </summary>
        private void InitVisioface()
        {
            this.visiofaceSdk = new SdkInit();
            // Only the first device reported by the SDK is used. Any others are ignored.
            this.visioface = this.visiofaceSdk.Init().FirstOrDefault();
        }

        /// <summary>
        /// Opens the visioface device
        /// </summary>
        private void OpenVisioface()
        {
            // The null-forgiving calls in these helpers rely on the caller checking visioface for
            // null first, as ConnectVisioface does.
            this.visioface!.Open();
        }

        /// <summary>
        /// Turns off both device lights of the visioface device
        /// </summary>
        private void DisableVisiofaceLights()
        {
            this.visioface!.SetBothLights(false);
        }

        /// <summary>
        /// Closes the visioface device
        /// </summary>
        private void CloseVisioface()
        {
            this.visioface!.Close();
        }

        /// <summary>
        /// Closes and releases the visioface sdk and device
        /// </summary>
        private void ReleaseVisioface()
        {
            this.visiofaceSdk?.Close();
            this.visioface?.Close();
            this.visiofaceSdk = null;
            this.visioface = null;
        }

        /// <summary>
        /// Closes the hand camera
        /// </summary>
        private void CloseHandCamera()
        {
            this.handCamera?.Close();
            this.handCamera = null;
        }

        /// <summary>
        /// Closes the porphyrin camera
        /// </summary>
        private void ClosePorphyrinCamera()
        {
            this.porphyrinCamera?.Close();
            this.porphyrinCamera = null;
        }
        /// <summary>
        /// Attempts to optimize the pixelclock on a hand camera asynchron
        /// </summary>
        /// <returns></returns>
        public Task OptimizePixelclockAsync()
        {
            // The returned Task completes when the search and the saved settings are done, and
            // carries any exception of the search to the caller.
            return Task.Run(this.FindAndStorePixelclockAsync);
        }
        /// <summary>
        /// Attempts to optimize the pixelclock on a hand camera
        /// </summary>
        /// <returns></returns>
        public async void OptimizePixelclock()
        {
            await this.FindAndStorePixelclockAsync();
        }
        /// <summary>
        /// Searches the optimal pixelclock on the hand camera and stores the result
        /// </summary>
        private async Task FindAndStorePixelclockAsync()
        {
            if (this.handCamera != null)
            {
                if (this.handCamera.FindOptimalPixelClock_Supported)
                {
                    ISettingsService settingsService = Mvx.IoCProvider.Resolve<ISettingsService>();
                    // 4000 is passed straight to FindOptimalPixelClockAsync. The result is saved
                    // so that later connects reuse it instead of searching again.
                    await this.handCamera.FindOptimalPixelClockAsync(4000);
                    settingsService.SetSetting(Setting.OptimalPixelclock, this.handCamera.PixelClock);
                    settingsService.SetSetting(Setting.IsOptimalPixelclockDetermined, true);
                }
            }
        }
        /// <summary>
        /// Sets the hand camera parameters
        /// </summary>
        /// <returns></returns>
        public void SetHandCameraParameters()
        {
            if (this.handCamera is VisioScope visioscope)
            {
                // Initialise Settings of camera calibration
                if (visioscope.TryReadCameraCalibrationData(out var calData) && calData != null)
                {
                    SetDefaultHandCameraParameters(visioscope);
                    // CalibrationData Values are only set in cases where cal data was available
                    if (visioscope.MasterGainScaled_Supported)
                    {
                        visioscope.MasterGainScaled = calData.Value.MasterGainScaledVIS;
                    }
                    if (visioscope.BlackLevel_Supported)
                    {
                        visioscope.BlackLevel = calData.Value.BlackLevelOffsetVIS;
                    }
                }
                else
                {
                    // In case no calibration data available, set defaults:             
                    SetDefaultHandCameraParameters(visioscope);
                }
            }
        }
        /// <summary>
        /// Sets the default hand camera parameters
        /// </summary>
        /// <returns></returns>
        private static void SetDefaultHandCameraParameters(GenericUEye visioscope)
        {
            // Every property is guarded by its _Supported flag, so cameras without a feature skip
            // that setting instead of failing.
            if (visioscope.AutoExposure_Supported)
            {
                visioscope.AutoExposure = true;
            }
            if (visioscope.AutoMasterGain_Supported)
            {
                visioscope.AutoMasterGain = false;
            }
            if (visioscope.MasterGainBoost_Supported)
            {
                visioscope.MasterGainBoost = true;
            }
            if (visioscope.Gamma_Supported)
            {
                visioscope.Gamma = 1.0d;
            }
            if (visioscope.MasterGainScaled_Supported)
            {
                visioscope.MasterGainScaled = 23;
            }
            if (visioscope.BlackLevel_Supported)
            {
                visioscope.BlackLevel = 0;
            }
            if (visioscope.RedGain_Supported)
            {
                visioscope.RedGainScaled = 15;
            }
            if (visioscope.GreenGain_Supported)
            {
                visioscope.GreenGainScaled = 0;
            }
            if (visioscope.BlueGain_Supported)
            {
                visioscope.BlueGainScaled = 25;
            }
        }

        /// <summary>
        /// Searches and connects to the visiospcope hand camera.
        /// </summary>
        private async Task ConnectHandCamera()
        {
            // Any previously opened hand camera is closed before detection, so a failed search
            // leaves handCamera null.
            await Task.Run(this.CloseHandCamera);

            // USB cameras are searched only when the uEye driver is installed and its version is
            // at least MinimumUEyeDriverVersion. A null version fails this check.
            if (this.IsUEyeDriverSupported())
            {
                this.CurrentStatus = DeviceManagerStatus.SearchingHandCamera;
                var deviceInfos = await Task.Run(this.DetectHandCameras);
                // Only the first detected camera is opened. Others are ignored.
                var defaultDevice = deviceInfos.FirstOrDefault();
                if (defaultDevice != null)
                {
                    this.CurrentStatus = DeviceManagerStatus.ConnectingHandCamera;
                    // Try to prevent that UI updates influence the UEye driver. There have been cases where UI updates resulted in an UEye driver crash.
                    // When doing this before the thread is executed, then this seems to prevent that a crash occurs.
                    GenericUEye.TryDisableCPUIdleState();
                    // Connect
                    var visioscope = await Task.Run(() => this.OpenHandCamera(defaultDevice));
                    if (visioscope != null)
                    {
                        var settingsService = Mvx.IoCProvider.Resolve<ISettingsService>();
                        this.handCamera = visioscope;
                        var deviceSettings = SettingsHelper.LoadApplicationSetting<DeviceSettings>();
                        var message = string.Format(StatusMessages.FormatText_DeviceConnected, deviceSettings.VisioscopeName);
                        Mvx.IoCProvider.Resolve<INotificationService>()
                                .ShowNotification(NotificationSeverity.Info, message);

                        // Configuration
                        this.CurrentStatus = DeviceManagerStatus.ConfiguringHandCamera;
                        if (this.handCamera.LoadParametersFromFile_Supported)     // Not supported by MDS network VisioScope
                        {
                            this.handCamera.LoadParametersFromFile(FileStructureHelper.VisioscopeConfigFileNamePath);
                        }

                        if (this.handCamera.FindOptimalPixelClock_Supported)  // Not supported by MDS network VisioScope
                        {
                            object? settings = settingsService.GetSetting(Setting.IsOptimalPixelclockDetermined);

                            // A stored false starts the pixel clock search. A missing setting or
                            // true uses the stored clock, and is skipped if no int is stored.
                            if (settings is bool val && val == false)
                            {
                                await this.OptimizePixelclockAsync();
                            }
                            else
                            {
                                settings = settingsService.GetSetting(Setting.OptimalPixelclock);
                                if (settings is int optimalPixelClock)
                                {
                                    // The pixel clock is set before the frame rate, because
                                    // FPS_MaxValue is read after the clock change and so reflects
                                    // the new clock.
                                    this.handCamera.PixelClock = optimalPixelClock;
                                    this.handCamera.FPS = this.handCamera.FPS_MaxValue;
                                }
                            }
                        }
                        else
                        {
                            if (this.handCamera.PixelClock_Supported)  // Not supported by MDS network VisioScope
                            {
                                // When there is no clock search, a fixed 20 clock and 12 fps are
                                // applied wherever each is supported.
                                this.handCamera.PixelClock = 20;
                            }
                            if (this.handCamera.FPS_Supported) // Not supported by MDS network VisioScope
                            {
                                this.handCamera.FPS = 12.0;
                            }                            
                        }
                        // The gain and colour parameters are applied last, after the parameter
                        // file and pixel clock, so they override values loaded from the file.
                        await Task.Run(this.SetHandCameraParameters);
                    }
                }
            }
        }

        /// <summary>
        /// Searches and connects to the porhyrin analysis camera.
        /// </summary>
        private async Task ConnectPorphyrinCamera()
        {
            await Task.Run(this.ClosePorphyrinCamera);

            if (this.IsUEyeDriverSupported())
            {
                this.CurrentStatus = DeviceManagerStatus.SearchingPorphyrinCamera;
                var deviceInfos = await Task.Run(this.DetectPorphyrinCameras);
                var defaultDevice = deviceInfos.FirstOrDefault();
                if (defaultDevice != null)
                {
                    this.CurrentStatus = DeviceManagerStatus.ConnectingPorphyrinCamera;
                    // Try to prevent that UI updates influence the UEy driver. There have been cases where UI updates resulted in an UEye driver crash.
                    // When doing this before the thread is executed, then this seems to prevent that a crash occurs.
                    GenericUEye.TryDisableCPUIdleState();
                    // Connect
                    Visiopor? visiopor = await Task.Run(() => this.OpenPorphyrinCamera(defaultDevice));
                    if (visiopor != null)
                    {
                        this.porphyrinCamera = visiopor;
                        var deviceSettings = SettingsHelper.LoadApplicationSetting<DeviceSettings>();
                        var message = string.Format(StatusMessages.FormatText_DeviceConnected, deviceSettings.VisioporName);
                        this.notificationService.ShowNotification(NotificationSeverity.Info, message);
                        // Configuration
                        this.CurrentStatus = DeviceManagerStatus.ConfiguringPorphyrinCamera;
                        if (this.porphyrinCamera.LoadParametersFromFile_Supported)     // Not supported by MDS network VisioScope => This handcamera check is only executed in MDS 4k mode, so this should always be supported
                        {
                            // The Visiopor loads the Visioscope configuration file path before its
                            // own fixed values below replace the loaded settings.
                            this.porphyrinCamera.LoadParametersFromFile(FileStructureHelper.VisioscopeConfigFileNamePath);
                        }

                        // ApplyDefaultValues (make sure to keep the the FPS > 0; for example FPS alter could be done within Visiopor5Parameters)
                        this.porphyrinCamera.PixelClock = 11;
                        this.porphyrinCamera.FPS = 6.0;
                        this.porphyrinCamera.AutoMasterGain = false;
                        this.porphyrinCamera.MasterGainScaled = 80;
                        this.porphyrinCamera.MasterGainBoost = true;
                        this.porphyrinCamera.RedGainScaled = 48;
                        this.porphyrinCamera.GreenGainScaled = 50;
                        this.porphyrinCamera.BlueGainScaled = 90;
                        this.porphyrinCamera.Gamma = 1.43;
                        this.porphyrinCamera.Exposure_ms = 145;
                    }
                }
            }            
        }

        /// <summary>
        /// Detects, configures and connects to the webcam
        /// </summary>
        private async Task ConnectWebcam()
        {
            await Task.Run(this.DisconnectWebcam);
            this.CurrentStatus = DeviceManagerStatus.SearchingWebcam;
            // A webcam that fails to connect is not kept and is not disposed here.
            JALDATIX.IP.Webcam.Webcam webcam = new JALDATIX.IP.Webcam.Webcam();
            if (await webcam.ConnectAsync())
            {
                this.webcam = webcam;
            }
        }

        /// <summary>
        /// Disconnects the webcam
        /// </summary>
        private void DisconnectWebcam()
        {
            if (this.webcam != null)
            {
                // The webcam is disconnected before it is disposed, and the field is cleared so
                // IsWebcamAvailable reports false.
                this.webcam.Disconnect();
                this.webcam.Dispose();
                this.webcam = null;
            }
        }

        #region Subscriptions

        private void OnStatusChanged()
        {
            EventHandler? handler = this.StatusChanged;
            handler?.Invoke(this, EventArgs.Empty);
        }

        private void OnMpaDeviceDisconnected(MessageEventArgs m)
        {
            EventHandler<MessageEventArgs>? handler = this.MpaDeviceDisconnected;
            handler?.Invoke(this, m);
        }

        private void OnMpaDeviceConnected(MessageEventArgs m)
        {
            EventHandler<MessageEventArgs>? handler = this.MpaDeviceConnected;
            handler?.Invoke(this, m);
        }

        private void OnProbeDevicesChanged(MessageEventArgs m)
        {
            EventHandler<MessageEventArgs>? handler = this.ProbeDevicesChanged;
            handler?.Invoke(this, m);
        }

        #endregion

        #region Helper

        /// <summary>
        /// Gets the device type of a probe wrapper.
        /// </summary>
        /// <param name="probe">Device to get type of</param>
        /// <returns>DeviceType</returns>
        private DataModel.Definitions.Enums.CALLARELDeviceType GetDeviceType(IProbeWrapper probe)
        {
            // The type pattern matches the runtime type, including subclasses, whereas
            // IsSupportedProbe needs an exact type match.
            return probe switch
            {
                CM825Wrapper => DataModel.Definitions.Enums.CALLARELDeviceType.MoistureProbe,
                TM300Wrapper => DataModel.Definitions.Enums.CALLARELDeviceType.TEWLProbe,
                SM815Wrapper => DataModel.Definitions.Enums.CALLARELDeviceType.SebumProbe,
                MPA580Wrapper => DataModel.Definitions.Enums.CALLARELDeviceType.ElasticityProbe,
                MX18Wrapper => DataModel.Definitions.Enums.CALLARELDeviceType.PigmentationProbe,
                ST500Wrapper => DataModel.Definitions.Enums.CALLARELDeviceType.TemperatureProbe,
                PH905Wrapper => DataModel.Definitions.Enums.CALLARELDeviceType.PhProbe,
                CTMiniWrapper => DataModel.Definitions.Enums.CALLARELDeviceType.ElasticityProbeMini,
                _ => DataModel.Definitions.Enums.CALLARELDeviceType.Undefined,
            };
        }

        /// <summary>
        /// Gets the device type of a device name.
        /// </summary>
        /// <param name="probeName">Device to get type of</param>
        /// <returns>DeviceType</returns>
        private DataModel.Definitions.Enums.CALLARELDeviceType GetDeviceType(string? probeName)
        {
            switch (probeName)
            {
                case Sebum300:
                    return DataModel.Definitions.Enums.CALLARELDeviceType.SebumProbe;
                case Corneometer:
                    return DataModel.Definitions.Enums.CALLARELDeviceType.MoistureProbe;
                case Tewameter:
                    return DataModel.Definitions.Enums.CALLARELDeviceType.TEWLProbe;
                case Mpa5:
                    return DataModel.Definitions.Enums.CALLARELDeviceType.ElasticityProbe;
                case Mexameter:
                    return DataModel.Definitions.Enums.CALLARELDeviceType.PigmentationProbe;
                case SkinIcTemperature:
                    return DataModel.Definitions.Enums.CALLARELDeviceType.TemperatureProbe;
                // The colorimeter name is matched as a string literal, while the other cases use
                // named constants.
                case "CL-400":
                    return DataModel.Definitions.Enums.CALLARELDeviceType.PigmentationProbe;
                case Reviscometer:
                    return DataModel.Definitions.Enums.CALLARELDeviceType.ElasticityProbeMini;
                case ApplicationConstants.PH_905_PROBE_ID:
                    return DataModel.Definitions.Enums.CALLARELDeviceType.PhProbe;
                default:
                    return DataModel.Definitions.Enums.CALLARELDeviceType.Undefined;
            }
        }

        #region Probe Search

        /// <summary>
        /// Detects new probes available at the MPA device.
        /// </summary>
        private void DetectMpaProbes()
        {
            this.mpaWrapper!.DetectProbes();
        }

        /// <summary>
        /// Indicates whether a probe is supported by the SkinColorCatch system.
        /// </summary>
        /// <param name="probe">Probe to check.</param>
        /// <returns>Boolean</returns>
        private bool IsSupportedProbe(IProbeWrapper probe)
        {
            // Only exact runtime types in supportedProbeTypes count, so a subclass of a supported
            // wrapper is rejected.
            return this.supportedProbeTypes.Contains(probe.GetType());
        }

        #endregion

        #region Device Search

        /// <summary>
        /// Indicates whether a supported UEye driver is installed.
        /// </summary>
        private bool IsUEyeDriverSupported()
        {
            var systemInterfaceService = Mvx.IoCProvider.Resolve<ISystemInterfaceService>();
            if (!systemInterfaceService.IsUEyeDriverInstalled())
            {
                return false;
            }

            return systemInterfaceService.GetUEyeDriverVersion()?.CompareTo(MinimumUEyeDriverVersion) >= 0;
        }

        /// <summary>
        /// Detects the connected Visioscope hand cameras.
        /// </summary>
        private List<CameraInfo> DetectHandCameras()
        {
            var detector = new VisioScope();
            // NortaLix cameras count as hand cameras together with VisioScope.
            return detector.DetectCameras()
                .Where(m => m.CameraType == CKCameraType.VisioScope || m.CameraType == CKCameraType.NortaLix)
                .ToList();
        }

        /// <summary>
        /// Detects the connected Visiopor cameras.
        /// </summary>
        private List<CameraInfo> DetectPorphyrinCameras()
        {
            var detector = new Visiopor();
            return detector.DetectCameras()
                .Where(m => m.CameraType == CKCameraType.Visiopor)
                .ToList();
        }

        /// <summary>
        /// Opens a detected hand camera.
        /// </summary>
        private VisioScope? OpenHandCamera(CameraInfo cameraInfo)
        {
            try
            {
                VisioScope? camera = null;
                switch (cameraInfo.CameraType)
                {
                    case CKCameraType.VisioScope:
                        camera = new VisioScope();
                        break;
                    case CKCameraType.NortaLix:
                        camera = new NortaLix();
                        break;
                }

                // A CameraInfo of any other type leaves camera null. The resulting exception is
                // caught and null is returned, as for any open failure.
                camera!.Open(cameraInfo);
                // A camera that does not report IsOpened after Open is treated as not found.
                return camera.IsOpened ? camera : null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Opens a detected Visiopor camera.
        /// </summary>
        private Visiopor? OpenPorphyrinCamera(CameraInfo cameraInfo)
        {
            try
            {
                Visiopor? camera = null;
                if (cameraInfo.CameraType == CKCameraType.Visiopor)
                {
                    camera = new Visiopor();
                }

                // A non-Visiopor CameraInfo leads to a null dereference, which the catch block
                // turns into a null result.
                camera!.Open(cameraInfo);
                return camera.IsOpened ? camera : null;
            }
            catch (Exception)
            {
                return null;
            }
        }
        #endregion
        #endregion
    }
}
