/*
 * Drives one uEye camera together with the JALDATIX controller on its I2C bus. Open checks the SDK
 * version, initialises the device, reads firmware and serial number from the controller, allocates
 * image memory, starts capture and then applies the factory calibration from the camera's
 * persistent memory. The Start methods only set a pending mode. Each frame adopts that mode, turns
 * the trigger input into button events and, depending on the mode, copies the image into a Frame.
 * SDK failures become exceptions through check, while failures inside frame handling are reported
 * through UnhandledExceptionEvent.
 */
using JALDATIX.Device.Camera.UEye;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Status = uEye.Defines.Status;

namespace JALDATIX.Device.Camera
{
    /// <summary>
    /// Base of the USB hand cameras over the uEye SDK. A subclass creates <see cref="cam"/> and hooks
    /// its frame and device events to <see cref="onFrameEvent"/> and the Cam_ handlers. The image is
    /// captured continuously from Open on; the mode decides what a frame is used for.
    /// </summary>
    public abstract class GenericUEye : GenericCamera
    {
        #region Felder

        // The JALDATIX controller on the camera's I2C bus: firmware version, serial number, lens
        // and illumination.
        private const int ControllerAddress = 0x20;
        private const int RegisterMajorVersion = 0x00;
        private const int RegisterSubVersion = 0x01;
        private const int RegisterSerialNumber = 0x02;
        /// <summary>
        /// The serial number is read as eight bytes starting at RegisterSerialNumber;
        /// I2C_GetCKSerialNumber trims any trailing zero bytes.
        /// </summary>
        private const int SerialNumberLength = 8;
        private const int RegisterLenseAdjust = 0x10;
        private const int RegisterIllumination = 0x11;
        /// <summary>
        /// Values that SetRedMode and SetBlueMode write to RegisterIllumination.
        /// </summary>
        private const byte IlluminationRed = 1;
        private const byte IlluminationBlue = 2;

        /// <summary>
        /// A release within this time after the press is a short press; holding longer is a long press.
        /// </summary>
        private static readonly TimeSpan ShortPressTime = TimeSpan.FromMilliseconds(300);

        /// <summary>
        /// Set by the subclass; almost every property and method here calls into it, so it must
        /// exist before any property or Open is used.
        /// </summary>
        protected uEye.Camera cam;
        /// <summary>
        /// Taken by Close and SnapImageAsFrame, so the camera cannot be exited while a frame is
        /// being copied out of its memory.
        /// </summary>
        protected readonly object locker = new object();
        protected IntPtr handle;

        /// <summary>
        /// The Start methods write only the pending mode; onFrameEvent copies it into _ActiveMode
        /// at the start of each frame, so a change takes effect with the next frame, not at once.
        /// </summary>
        protected OnFrameMode _PendingMode = OnFrameMode.None;
        protected OnFrameMode _ActiveMode = OnFrameMode.None;

        /// <summary>
        /// DetectCameras keeps only cameras whose model is in _AcceptedUEyeModels and gives each
        /// the first entry of _AcceptedCKCameraTypes; that list needs an entry whenever any camera
        /// matches, or indexing [0] throws.
        /// </summary>
        protected List<string> _AcceptedUEyeModels;
        protected List<CKCameraType> _AcceptedCKCameraTypes;

        /// <summary>
        /// The subclass sets these flags; Open reads and stores factory values only where they are
        /// true, and the values stay null otherwise.
        /// </summary>
        protected bool _MasterGainScaled_FactoryValue_Supported;
        protected bool _MasterGainFactor_FactoryValue_Supported;
        protected bool _BlackLevel_FactoryValue_Supported;
        protected int? _MasterGainScaled_FactoryValue;
        protected int? _MasterGainFactor_FactoryValue;
        protected int? _BlackLevel_FactoryValue;

        protected bool _AutoLenseAdjust;
        /// <summary>
        /// Last lens value the controller accepted through I2C_LenseAdjust_Set.
        /// </summary>
        protected byte _LenseAdjust;

        protected CameraInfo _CamInfo;
        /// <summary>
        /// Built in Open on the camera's I2C channel with the firmware subversion.
        /// </summary>
        protected Dongle dongle;
        /// <summary>
        /// Read from the controller in Open; from version 2.30 on, the controller also supplies the
        /// serial number.
        /// </summary>
        protected int FWMajorVersion;
        protected int FWSubversion;

        /// <summary>
        /// Trigger input of the previous frame: 1 while the button is released, 0 while it is held.
        /// </summary>
        protected int lastState = 1;
        /// <summary>
        /// Time of the last press, set on the frame where the trigger goes from 1 to 0; short and
        /// long presses are measured from it.
        /// </summary>
        protected DateTime buttonPressedTime;

        #endregion Felder

        #region Properties

        public override OnFrameMode ActiveMode => _ActiveMode;
        public override bool IsOpened => cam.IsOpened;
        public override CameraInfo CamInfo => _CamInfo;

        /// <summary>
        /// These accessors discard the status the SDK returns; only calls wrapped in check turn a
        /// failed call into an exception.
        /// </summary>
        public override bool MasterGainBoost_Supported => cam.Gain.Hardware.Boost.Supported;
        public override bool MasterGainBoost
        {
            get { cam.Gain.Hardware.Boost.GetEnable(out bool value); return value; }
            set { cam.Gain.Hardware.Boost.SetEnable(value); }
        }

        public override bool AutoMasterGain_Supported => true;
        public override bool AutoMasterGain
        {
            get { cam.AutoFeatures.Software.Gain.GetEnable(out bool value); return value; }
            set { cam.AutoFeatures.Software.Gain.SetEnable(value); }
        }

        public override bool Exposure_ms_Supported => true;
        public override double Exposure_ms
        {
            get { cam.Timing.Exposure.Get(out double value); return value; }
            // Setters that call notify report the change to listeners; the colour gain, gamma and
            // boost setters set the value without notifying.
            set { cam.Timing.Exposure.Set(value); notify(PropertyNames.Exposure_ms); }
        }

        public override bool AutoExposure_Supported => true;
        public override bool AutoExposure
        {
            get { cam.AutoFeatures.Software.Shutter.GetEnable(out bool value); return value; }
            set { cam.AutoFeatures.Software.Shutter.SetEnable(value); notify(PropertyNames.AutoExposure); }
        }

        public override bool MasterGainScaled_Supported => true;
        public override int MasterGainScaled
        {
            get { cam.Gain.Hardware.Scaled.Master.Get(out int value); return value; }
            set { cam.Gain.Hardware.Scaled.Master.Set(value); notify(PropertyNames.MasterGainScaled); }
        }
        /// <summary>
        /// Null until Open stores the gain the camera reports after the calibrated value was
        /// written.
        /// </summary>
        public override int? MasterGainScaled_FactoryValue => _MasterGainScaled_FactoryValue;
        public override bool MasterGainScaled_FactoryValue_Supported => _MasterGainScaled_FactoryValue_Supported;

        public override bool MasterGainFactor_Supported => true;
        public override int MasterGainFactor
        {
            get { cam.Gain.Hardware.Factor.Master.Get(out int value); return value; }
            set { cam.Gain.Hardware.Factor.Master.Set(value); notify(PropertyNames.MasterGainFactor); }
        }
        public override int? MasterGainFactor_FactoryValue => _MasterGainFactor_FactoryValue;
        public override bool MasterGainFactor_FactoryValue_Supported => _MasterGainFactor_FactoryValue_Supported;

        public override bool RedGain_Supported => true;
        public override int RedGainScaled
        {
            get { cam.Gain.Hardware.Scaled.Red.Get(out int value); return value; }
            set { cam.Gain.Hardware.Scaled.Red.Set(value); }
        }

        public override bool GreenGain_Supported => true;
        public override int GreenGainScaled
        {
            get { cam.Gain.Hardware.Scaled.Green.Get(out int value); return value; }
            set { cam.Gain.Hardware.Scaled.Green.Set(value); }
        }

        public override bool BlueGain_Supported => true;
        public override int BlueGainScaled
        {
            get { cam.Gain.Hardware.Scaled.Blue.Get(out int value); return value; }
            set { cam.Gain.Hardware.Scaled.Blue.Set(value); }
        }

        public override bool Gamma_Supported => true;
        public override double Gamma
        {
            get { cam.Gamma.Software.Get(out double value); return value; }
            set { cam.Gamma.Software.Set(value); }
        }

        public override bool BlackLevel_Supported => true;
        public override int BlackLevel
        {
            get { cam.BlackLevel.Offset.Get(out int value); return value; }
            set { cam.BlackLevel.Offset.Set(value); notify(PropertyNames.BlackLevel); }
        }
        public override int? BlackLevel_FactoryValue => _BlackLevel_FactoryValue;
        public override bool BlackLevel_FactoryValue_Supported => _BlackLevel_FactoryValue_Supported;

        public override bool FPS_Supported => true;
        public override double FPS
        {
            get { cam.Timing.Framerate.Get(out double value); return value; }
            set { cam.Timing.Framerate.Set(value); notify(PropertyNames.FPS); }
        }
        public override double FPS_MaxValue
        {
            // Upper end of the frame-rate range the SDK reports; FindOptimalPixelClock sets FPS to
            // it after each clock change.
            get { cam.Timing.Framerate.GetRange(out _, out double max, out _); return max; }
        }

        public override bool PixelClock_Supported => true;
        public override int PixelClock
        {
            get { cam.Timing.PixelClock.Get(out int value); return value; }
            set { cam.Timing.PixelClock.Set(value); notify(PropertyNames.PixelClock); }
        }

        public override bool FindOptimalPixelClock_Supported => true;
        public override bool LoadParametersFromFile_Supported => true;
        public override bool SaveParametersToFile_Supported => true;

        #endregion Properties

        #region Events

        public override event OnFrameEventHandler FrameEvent;
        public override event OnImageSnappedEventHandler ImageSnappedEvent;
        public override event EventHandler<EventArgs> ButtonPressedEvent;
        public override event EventHandler<EventArgs> ButtonReleasedEvent;
        public override event EventHandler<EventArgs> ButtonShortPressedEvent;
        public override event EventHandler<EventArgs> ButtonLongPressedEvent;
        public override event EventHandler<UnhandledExceptionEventArgs> UnhandledExceptionEvent;
        public override event EventHandler EventDeviceRemove;
        public override event EventHandler EventDeviceReconnect;

        /// <summary>
        /// Handlers are invoked synchronously, so frame, snap and button handlers run on the thread
        /// that calls onFrameEvent.
        /// </summary>
        protected void fireFrameEvent(OnFrameEventArgs args) => FrameEvent?.Invoke(args);
        protected void fireImageSnappedEvent(OnImageSnappedEventArgs args) => ImageSnappedEvent?.Invoke(args);
        protected void fireButtonPressedEvent() => ButtonPressedEvent?.Invoke(this, EventArgs.Empty);
        protected void fireButtonReleasedEvent() => ButtonReleasedEvent?.Invoke(this, EventArgs.Empty);
        protected void fireButtonShortPressedEvent() => ButtonShortPressedEvent?.Invoke(this, EventArgs.Empty);
        protected void fireButtonLongPressedEvent() => ButtonLongPressedEvent?.Invoke(this, EventArgs.Empty);
        protected void fireUnhandledExceptionEvent(UnhandledExceptionEventArgs args) => UnhandledExceptionEvent?.Invoke(this, args);

        /// <summary>
        /// Forward the SDK's removal and reconnection events with this object as sender; the
        /// subclass hooks them to cam.
        /// </summary>
        protected void Cam_EventDeviceRemove(object sender, EventArgs e) => EventDeviceRemove?.Invoke(this, e);
        protected void Cam_EventDeviceReconnect(object sender, EventArgs e) => EventDeviceReconnect?.Invoke(this, e);

        #endregion Events

        #region Methoden

        /// <summary>
        /// Asks the uEye driver to keep the CPU out of its idle states while a camera is open.
        /// </summary>
        public static bool TryDisableCPUIdleState()
        {
            // True only when the driver reports Status.Success.
            return uEye.Configuration.SetCpuIdleStatesDisableOnOpen(true) == Status.Success;
        }

        /// <summary>
        /// Lists the connected cameras of the accepted models, typed with the first accepted camera type.
        /// </summary>
        public override IEnumerable<CameraInfo> DetectCameras()
        {
            uEye.Types.CameraInformation[] cameras;
            if (uEye.Info.Camera.GetCameraList(out cameras) != Status.Success)
                throw new Exception(CameraResources.Exception_CouldntGetAListOfConnectedUEyeCameras);

            // ToList enumerates at once, so the camera type is assigned here and the returned list
            // does not query the SDK again. The serial number is the one the SDK reports; Open may
            // replace it with the controller's.
            return cameras.Where(c => _AcceptedUEyeModels.Contains(c.Model))
                .Select(c => new CameraInfoUEye(c) { CameraType = _AcceptedCKCameraTypes[0], SerialNumber = c.SerialNumber })
                .ToList();
        }

        /// <summary>
        /// Opens a camera found by DetectCameras and starts capturing. A camera that fails after Init
        /// is closed again before the error is thrown.
        /// </summary>
        public override void Open(CameraInfo cameraInfo)
        {
            Version version;
            uEye.Info.System.GetApiVersion(out version);
            // The installed API must be at least Constants.RequiredUEyeAPIVersion before any
            // device call is made.
            if (version.CompareTo(Constants.RequiredUEyeAPIVersion) < 0)
                throw new Exception(string.Format(CameraResources.Exception_TheInstalledVersionOfUEyeAPIIsLower0Than1, version, Constants.RequiredUEyeAPIVersion));
            // The type must match exactly, so an object of a subclass of CameraInfoUEye is
            // rejected too.
            if (cameraInfo.GetType() != typeof(CameraInfoUEye))
                throw new Exception(CameraResources.Exception_TheSpecifiedDeviceInfoIsntOfTheTypeOfCameraInfoUEye);

            uEye.Types.CameraInformation info = ((CameraInfoUEye)cameraInfo).UEyeCameraInformation;
            // 0x8000 makes Init take the device ID instead of the camera ID.
            if (cam.Init((int)(info.DeviceID | 0x8000)) != Status.Success)
                throw new Exception(CameraResources.Exception_InitOfUEyeCameraFailed);

            // From here on the device is initialised, so any failure exits the camera in the catch
            // before the exception leaves Open.
            try
            {
                // Read first because the Dongle is built with it.
                FWSubversion = I2C_GetFirmwareSubVersion();
                dongle = new Dongle(new uEye.I2C(cam), FWSubversion);
                FWMajorVersion = getMajorVersion();
                // For example, firmware 2.29 keeps the SDK's serial number, while 2.30 or 3.0
                // reads the eight-byte serial from the controller.
                if ((FWMajorVersion == 2 && FWSubversion >= 30) || FWMajorVersion > 2)
                    info.SerialNumber = I2C_GetCKSerialNumber();

                int memoryId;
                // Image memory has to exist before Capture starts continuous acquisition into it.
                if (cam.Memory.Allocate(out memoryId, true) != Status.Success)
                    throw new Exception(CameraResources.Exception_MemoryAllocationForUEyeCameraImageFailed);
                cam.Acquisition.Capture();

                // Copies the serial back into the caller's object, which is kept as CamInfo.
                cameraInfo.SerialNumber = info.SerialNumber;
                _CamInfo = cameraInfo;

                // With valid calibration the lens is moved to its lowest value when supported.
                // Without it, only a camera of unknown type may go on, and the gain and black
                // level below are still read in that case.
                if (eepromDataIsValid())
                {
                    if (LenseAdjust_Supported) LenseAdjust = LenseAdjust_MinValue;
                }
                else if (cameraInfo.CameraType != CKCameraType.Unknown)
                {
                    // Only a camera of unknown type may go on without calibration.
                    throw new Exception(CameraResources.Exception_DeviceHaveNoValidCalibrationData);
                }

                if (MasterGainScaled_Supported)
                {
                    if (MasterGainScaled_FactoryValue_Supported)
                    {
                        // The calibrated gain is written first and the factory value is read back
                        // from the camera, so it holds what the hardware accepted rather than the
                        // raw returned byte. The factor stored next is whatever factor the camera
                        // reports after that write.
                        MasterGainScaled = tryReadCaliMasterGainScaled();
                        _MasterGainScaled_FactoryValue = MasterGainScaled;
                    }
                    if (MasterGainFactor_FactoryValue_Supported) _MasterGainFactor_FactoryValue = MasterGainFactor;
                }

                if (BlackLevel_FactoryValue_Supported && BlackLevel_Supported)
                {
                    // Same write-then-read-back order as the gain; the base class supplies 0
                    // unless a subclass overrides tryReadCaliBlackLevel.
                    BlackLevel = tryReadCaliBlackLevel();
                    _BlackLevel_FactoryValue = BlackLevel;
                }
            }
            catch (Exception)
            {
                // Throwing without an argument keeps the original stack trace.
                cam.Exit();
                throw;
            }
        }

        public override void Close()
        {
            lock (locker)
            {
                // Waits for a frame copy in progress to finish before exiting the camera.
                cam.Exit();
            }
        }

        public override void StartLive()
        {
            // From the next frame on, every frame is copied and passed to FrameEvent.
            _PendingMode = OnFrameMode.SnapAsFrame;
        }

        public override void StartStandby()
        {
            // Frames keep arriving and button events are still raised, but no image is copied.
            _PendingMode = OnFrameMode.None;
        }

        public override void StartSnapImage()
        {
            // The next frame is copied once into ImageSnappedEvent, after which the mode returns
            // to None.
            _PendingMode = OnFrameMode.SnapForLenseAdjustAsFrame;
        }

        public void SetRedMode()
        {
            // The result of the write is discarded, so a failed write goes unreported here.
            i2cWrite(RegisterIllumination, IlluminationRed);
        }

        public void SetBlueMode()
        {
            i2cWrite(RegisterIllumination, IlluminationBlue);
        }

        /// <summary>
        /// Takes the fastest pixel clock at which a frame still arrives within the timeout.
        /// </summary>
        public override void FindOptimalPixelClock(int timeoutMilliseconds = 5000)
        {
            int min, max, increment;
            check(cam.Timing.PixelClock.GetRange(out min, out max, out increment));
            // Tries clocks from the highest down; Math.Max keeps the step at least 1, so a zero
            // increment cannot loop forever. For a range of 5 to 40 with increment 5 it tries 40,
            // 35, and so on down to 5.
            for (int clock = max; clock >= min; clock -= Math.Max(increment, 1))
            {
                cam.Timing.PixelClock.Set(clock);
                // FPS is set after each clock change, taking FPS_MaxValue as read at that moment.
                FPS = FPS_MaxValue;
                // Freeze waits up to the timeout for one frame. On success, Capture is called
                // again to resume continuous acquisition and the new clock is announced. If no
                // clock yields a frame, the lowest clock tried stays set and an exception is
                // thrown.
                if (cam.Acquisition.Freeze(timeoutMilliseconds) == Status.Success)
                {
                    cam.Acquisition.Capture();
                    notify(PropertyNames.PixelClock);
                    return;
                }
            }
            throw new Exception(CameraResources.Exception_NoPixelClockDeliveredAFrame);
        }

        public override void LoadParametersFromFile(string fileName)
        {
            // check throws with the SDK status name as the message when loading fails.
            check(cam.Parameter.Load(fileName));
        }

        public override void SaveParametersToFile(string fileName)
        {
            check(cam.Parameter.Save(fileName));
        }

        /// <summary>
        /// Reads the factory calibration; false when the camera holds none or can't be read.
        /// </summary>
        public bool TryReadCameraCalibrationData(out CameraCalibrationData? cal)
        {
            // cal stays null whenever false is returned; read errors are caught rather than
            // thrown.
            cal = null;
            try
            {
                if (!eepromDataIsValid()) return false;
                cal = new CameraCalibrationData { MasterGainScaledVIS = tryReadCaliMasterGainScaled(), BlackLevelOffsetVIS = tryReadCaliBlackLevel() };
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Takes over the pending mode, reports the camera button and serves the mode: live frames, or
        /// one snapped image after which the camera falls back to no mode.
        /// </summary>
        public virtual void onFrameEvent(object sender, EventArgs e)
        {
            try
            {
                // Adopted before anything else, so a mode set since the last frame applies to this
                // one.
                _ActiveMode = _PendingMode;

                int state;
                // State 0 means the button is held and 1 means released, as lastState records.
                cam.Trigger.GetStatus(out state);
                // Measured before the press check, so on a press frame it still refers to the
                // previous press; it is only used on release and hold frames, after the new press
                // time is set. Example: a press at 0 ms and release at 200 ms gives a short press
                // and then a release, while a release at 500 ms gives only the release.
                TimeSpan held = DateTime.Now - buttonPressedTime;
                if (lastState == 1 && state == 0)
                {
                    buttonPressedTime = DateTime.Now;
                    fireButtonPressedEvent();
                }
                if (lastState == 0 && state == 1)
                {
                    if (held < ShortPressTime) fireButtonShortPressedEvent();
                    fireButtonReleasedEvent();
                }
                // Fires on every frame while the button stays down past 300 ms, not once per
                // press; at 30 frames per second a one-second hold raises it about 21 times.
                if (lastState == 0 && state == 0 && held >= ShortPressTime) fireButtonLongPressedEvent();
                lastState = state;

                // In None mode no image is copied.
                switch (_ActiveMode)
                {
                    case OnFrameMode.SnapAsFrame:
                        fireFrameEvent(new OnFrameEventArgs(SnapImageAsFrame()));
                        break;

                    case OnFrameMode.SnapForLenseAdjustAsFrame:
                        // Reset before the event is raised, so a handler that calls a Start method
                        // again sets the mode for the next frame.
                        _PendingMode = OnFrameMode.None;
                        fireImageSnappedEvent(new OnImageSnappedEventArgs(SnapImageAsFrame()));
                        break;
                }
            }
            catch (Exception ex)
            {
                // Reported with IsTerminating false and not rethrown, so the next frame is
                // processed as usual.
                fireUnhandledExceptionEvent(new UnhandledExceptionEventArgs(new Exception(CameraResources.Exception_DuringFrameEventProcessing, ex), false));
            }
        }

        /// <summary>
        /// Copies the active image memory into a new frame.
        /// </summary>
        protected Frame SnapImageAsFrame()
        {
            lock (locker)
            {
                int memoryId, width, height, bitsPerPixel;
                byte[] data;
                // Size and bit depth are read for the active memory and passed with its data to
                // the Frame.
                cam.Memory.GetActive(out memoryId);
                cam.Memory.Inquire(memoryId, out width, out height, out bitsPerPixel);
                cam.Memory.CopyToArray(memoryId, out data);
                return new Frame(data, width, height, bitsPerPixel);
            }
        }

        /// <summary>
        /// Supplied by the subclass; Open and TryReadCameraCalibrationData use it for the factory
        /// gain.
        /// </summary>
        protected abstract byte tryReadCaliMasterGainScaled();

        /// <summary>
        /// Cameras without a stored black level are calibrated to offset 0.
        /// </summary>
        protected virtual byte tryReadCaliBlackLevel()
        {
            return 0;
        }

        protected byte EEPROM_ReadByte(int offset)
        {
            // Reads the block at offset and returns its first byte.
            return eepromRead(offset)[0];
        }

        protected float EEPROM_ReadFloat(int offset)
        {
            // Interprets the first four bytes at offset as a float in the machine's byte order.
            return BitConverter.ToSingle(eepromRead(offset), 0);
        }

        protected int getMajorVersion()
        {
            // One byte from the major-version register.
            return i2cRead(RegisterMajorVersion, 1)[0];
        }

        protected int I2C_GetFirmwareSubVersion()
        {
            return i2cRead(RegisterSubVersion, 1)[0];
        }

        protected string I2C_GetCKSerialNumber()
        {
            // Trailing zero bytes are removed; for example "1234" followed by four zero bytes
            // becomes "1234".
            return Encoding.ASCII.GetString(i2cRead(RegisterSerialNumber, SerialNumberLength)).TrimEnd('\0');
        }

        /// <summary>
        /// Moves the lens; true when the controller took the value.
        /// </summary>
        protected bool I2C_LenseAdjust_Set(byte value)
        {
            // _LenseAdjust changes only when the write succeeds.
            if (!i2cWrite(RegisterLenseAdjust, value)) return false;
            _LenseAdjust = value;
            return true;
        }

        /// <summary>
        /// A valid calibration starts with the marker "CK".
        /// </summary>
        private bool eepromDataIsValid()
        {
            // Reads the block at offset 0; its first two bytes must be the ASCII letters C and K.
            byte[] data = eepromRead(0);
            return data[0] == 'C' && data[1] == 'K';
        }

        private byte[] eepromRead(int offset)
        {
            byte[] data;
            // A failing read throws through check.
            check(cam.PersistentMemory.Read(out data, (uint)offset));
            return data;
        }

        private byte[] i2cRead(int register, int count)
        {
            byte[] data;
            // A new I2C wrapper is built for each read; it returns count bytes from the
            // controller's register and throws through check on failure.
            check(new uEye.I2C(cam).Read(ControllerAddress, register, out data, count));
            return data;
        }

        private bool i2cWrite(int register, byte value)
        {
            // Unlike i2cRead, a failed write returns false instead of throwing.
            return new uEye.I2C(cam).Write(ControllerAddress, register, new[] { value }) == Status.Success;
        }

        private static void check(Status status)
        {
            // The message is only the status name; the failing call shows only in the stack trace.
            if (status != Status.Success) throw new Exception(status.ToString());
        }

        #endregion Methoden
    }
}
