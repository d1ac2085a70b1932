/*
 * Drives a uEye-based liquid-lens camera: opening checks the API version, model and calibration
 * memory, reads factory gain, black level, lens range and scale factors from EEPROM, and starts
 * continuous capture. Each captured frame arrives at onFrameEvent, which first adopts the mode
 * requested through _PendingMode and turns trigger-line transitions into button events. It then
 * either renders the live image or runs a lens sweep. The sweep steps the lens from its minimum to
 * its maximum value, scores each frame with calculateSharpness, and leaves the lens at the
 * sharpest position before reporting that frame as snapped.
 */
namespace JALDATIX.Device.Camera
{
	public class DandruffMeter : GenericUEye
	{
		/// <summary>
		/// EEPROM-backed values are cached here on first read, so the hardware is queried once per
		/// instance unless a read throws.
		/// </summary>
		private System.Nullable<int> lenseAdjustMinValue;
		private System.Nullable<int> lenseAdjustMaxValue;
		private System.Nullable<double> normImageXScaleFactor2;
		private System.Nullable<double> normImageYScaleFactor2;

		public DandruffMeter()
		{
			try
			{
				// The camera starts idle with auto lens adjust on, so a LenseAdjust mode request
				// runs a full sweep unless a caller turns it off.
				_AutoLenseAdjust = true;

				_ActiveMode = OnFrameMode.Idle;
				_PendingMode = OnFrameMode.Idle;

				_AcceptedUEyeModels = UEye.Constants.AcceptedUEyeModelsVisioScanLiquidLense;
				_AcceptedCKCameraTypes = UEye.Constants.AcceptedCKCameraTypesVisioScanLiquidLense;

				_MasterGainScaled_FactoryValue_Supported = true;
				_MasterGainFactor_FactoryValue_Supported = true;
				_BlackLevel_FactoryValue_Supported = true;

				cam = new uEye.Camera();
				// Mirroring both up-down and left-right turns the image by 180 degrees.
				cam.RopEffect.Set(uEye.Defines.RopEffectMode.UpDown | uEye.Defines.RopEffectMode.LeftRight, true);
				cam.EventFrame += onFrameEvent;
				cam.EventDeviceRemove += Cam_EventDeviceRemove;
				cam.EventDeviceReconnect += Cam_EventDeviceReconnect;
			}
			catch (System.Exception)
			{
				throw;
			}
		}

		public override int LenseAdjust_MinValue
		{
			get
			{
				if (!lenseAdjustMinValue.HasValue)
					lenseAdjustMinValue = EEPROM_ReadByte(0x17);
				return lenseAdjustMinValue.Value;
			}
		}

		public override int LenseAdjust_MaxValue
		{
			get
			{
				if (!lenseAdjustMaxValue.HasValue)
					lenseAdjustMaxValue = EEPROM_ReadByte(0x18);
				return lenseAdjustMaxValue.Value;
			}
		}

		public override int LenseAdjust
		{
			get { return System.Convert.ToInt32(_LenseAdjust); }
			set
			{
				// Convert.ToByte throws OverflowException for values outside 0–255, so
				// out-of-range values never reach the I2C call.
				byte newValue = System.Convert.ToByte(value);
				// Listeners are notified only when the I2C write reports success.
				if (I2C_LenseAdjust_Set(newValue))
					notify(GenericCamera.PropertyNames.LenseAdjust);
			}
		}

		public override bool LenseAdjust_Supported
		{
			get { return true; }
		}

		public override bool AutoLenseAdjust
		{
			get { return _AutoLenseAdjust; }
			set
			{
				_AutoLenseAdjust = value;
				notify(GenericCamera.PropertyNames.AutoLenseAdjust);
			}
		}

		public override bool AutoLenseAdjust_Supported
		{
			get { return true; }
		}

		/// <summary>
		/// The normalized image area is fixed at 10 x 8 mm for this device, independent of the
		/// EEPROM scale factors below.
		/// </summary>
		public override double NormImageWidth_mm
		{
			get { return 10.0; }
		}

		public override double NormImageHeight_mm
		{
			get { return 8.0; }
		}

		public override System.Nullable<double> NormImageXScaleFactor2
		{
			get
			{
				if (!normImageXScaleFactor2.HasValue)
					normImageXScaleFactor2 = EEPROM_ReadFloat(0x0f);
				return normImageXScaleFactor2;
			}
		}

		public override System.Nullable<double> NormImageYScaleFactor2
		{
			get
			{
				if (!normImageYScaleFactor2.HasValue)
					normImageYScaleFactor2 = EEPROM_ReadFloat(0x13);
				return normImageYScaleFactor2;
			}
		}

		public override bool NormImageScaleFactors2_Supported
		{
			get { return true; }
		}

		/// <summary>
		/// Listeners get the frame before it is drawn; the draw itself happens under locker because
		/// it renders whichever buffer is active at that moment into the window handle.
		/// </summary>
		private void renderLiveFrame()
		{
			Frame frame = SnapImageAsFrame();

			fireFrameEvent(new OnFrameEventArgs(frame));

			lock (locker)
			{
				int id;
				cam.Memory.GetActive(out id);
				cam.Display.Render(id, handle, uEye.Defines.DisplayRenderMode.FitToWindow);
			}
		}

		private void runAutoLenseAdjust()
		{
			// Resetting the pending mode first makes the sweep a one-shot: the next frame event
			// adopts Idle instead of sweeping again.
			_PendingMode = OnFrameMode.Idle;

			// With auto adjust off, the current lens position is kept and a single frame is
			// reported as snapped.
			if (!_AutoLenseAdjust)
			{
				Frame frame = SnapImageAsFrame();
				fireImageSnappedEvent(new OnImageSnappedEventArgs(frame));
				return;
			}

			// One frame period in milliseconds, e.g. 25 FPS gives 40 ms; the first position gets
			// two periods to settle.
			int waitTime = (int)(1000 / FPS);

			byte bestValue;

			I2C_LenseAdjust_Set((byte)LenseAdjust_MinValue);

			System.Threading.Thread.Sleep(waitTime * 2);

			bestValue = (byte)LenseAdjust_MinValue;
			// Starting below any non-negative score makes the first scored frame the initial best;
			// if the minimum exceeds the maximum the loop never runs and a null frame is reported.
			double bestScore = -1;

			Frame finalFrame = null;

			double score = 0;

			// start the testing
			for (int i = LenseAdjust_MinValue; i <= LenseAdjust_MaxValue; i++)
			{
				System.DateTime beforeTimeStamp = System.DateTime.Now;

				// Every integer passes this test, so every lens value in the range is sampled.
				if (i % 1 == 0)
				{
					Frame frame = SnapImageAsFrame();

					// The next lens value is written before scoring, so the lens settles while the
					// sharpness is computed.
					if (i < LenseAdjust_MaxValue)
						I2C_LenseAdjust_Set((byte)(i + 1));

					score = calculateSharpness(frame.PixelData, frame.Width, frame.Height);

					fireFrameEvent(new OnFrameEventArgs(frame.DeepCopy()));

					if (i < LenseAdjust_MaxValue)
					{
						// Only the part of the frame period not already spent on snapping and
						// scoring is slept, e.g. 40 ms minus 15 ms of processing sleeps 25 ms.
						System.TimeSpan afterProcessingSpan = System.TimeSpan.FromMilliseconds(waitTime) - (System.DateTime.Now - beforeTimeStamp);
						if (afterProcessingSpan > System.TimeSpan.FromMilliseconds(0))
							System.Threading.Thread.Sleep(afterProcessingSpan);
					}

					// Strictly greater keeps the lower lens value on ties; a NaN score never wins.
					if (score > bestScore)
					{
						bestScore = score;
						bestValue = (byte)i;
						finalFrame = frame.DeepCopy();
					}
				}
			}
			I2C_LenseAdjust_Set(bestValue);
			notify(GenericCamera.PropertyNames.LenseAdjust);
			fireImageSnappedEvent(new OnImageSnappedEventArgs(finalFrame));
		}

		public override void onFrameEvent(object sender, System.EventArgs e)
		{
			try
			{
				// Mode changes requested between frames take effect here, at the start of the next
				// frame.
				_ActiveMode = _PendingMode;

				int state;
				cam.Trigger.GetStatus(out state);

				// Trigger state 0 is the pressed level: 1→0 is a press, 0→1 a release, 0→0 a hold.
				bool pressed = (lastState == 1) && (state == 0);
				bool released = (lastState == 0) && (state == 1);
				bool held = (lastState == 0) && (state == 0);

				lastState = state;

				if (pressed)
				{
					buttonPressedTime = System.DateTime.Now;
					fireButtonPressedEvent();
				}

				if (released)
				{
					// A release within 300 ms of the press also counts as a short press; the
					// released event fires either way.
					if ((System.DateTime.Now - buttonPressedTime) < new System.TimeSpan(0, 0, 0, 0, 300))
					{
						fireButtonShortPressedEvent();
					}
					fireButtonReleasedEvent();
				}

				// Once 300 ms have passed, the long-press event fires again on every frame for as
				// long as the button stays down.
				if (held && ((System.DateTime.Now - buttonPressedTime) >= new System.TimeSpan(0, 0, 0, 0, 300)))
				{
					fireButtonLongPressedEvent();
				}

				switch (_ActiveMode)
				{
					case OnFrameMode.Straight:
						renderLiveFrame();
						break;

					case OnFrameMode.LenseAdjust:
						runAutoLenseAdjust();
						break;
				}
			}
			catch (System.Exception ex)
			{
				// Errors are reported through the unhandled-exception event rather than thrown out
				// of the frame handler.
				System.Exception myEx = new System.Exception(Error.Error.TransitionError, ex);
				fireUnhandledExceptionEvent(new System.UnhandledExceptionEventArgs(myEx, false));
			}
		}

		public override void Open(CameraInfo cameraInfo)
		{
			try
			{
				OpenDandruffMeter(cameraInfo);

				// Reading both limits here fills the cache while the camera is open, so later
				// sweeps do not read the EEPROM.
				var dummy = LenseAdjust_MinValue;
				dummy = LenseAdjust_MaxValue;

				cam.Gain.Hardware.Boost.SetEnable(true);
			}
			catch (System.Exception ex)
			{
				throw new System.Exception(Error.Error.LoadingFailedBecause, ex);
			}
		}

		public override void LoadParametersFromFile(string fileName)
		{
			base.LoadParametersFromFile(fileName);

			// Unlike Open, boost is only re-enabled here when the camera reports it as supported.
			if (cam.Gain.Hardware.Boost.Supported)
				cam.Gain.Hardware.Boost.SetEnable(true);
		}

		public void OpenDandruffMeter(CameraInfo cameraInfo)
		{
			var requiredVersion = UEye.Constants.RequiredUEyeAPIVersion;
			System.Version version;
			uEye.Info.System.GetApiVersion(out version);

			if (version.CompareTo(requiredVersion) < 0)
				throw new System.Exception(string.Format(Resources.Strings.UeyeApiVersionError, version, requiredVersion));

			// An exact type match is required; a subclass of CameraInfoUEye is rejected as well.
			if (cameraInfo.GetType() != typeof(UEye.CameraInfoUEye))
				throw new System.Exception(Resources.Strings.WrongCameraInfoType);

			uEye.Types.CameraInformation SelectedCamera = ((UEye.CameraInfoUEye)cameraInfo).UEyeCameraInformation;

			try
			{
				if (!_AcceptedUEyeModels.Contains(SelectedCamera.Model))
					throw new System.Exception(Resources.Strings.UeyeModelNotSupported);

				bool initFailed = false;
				int memId = 0;

				// Setting 0x8000 makes uEye Init select the camera by device ID rather than camera
				// ID.
				if (cam.Init((int)(SelectedCamera.DeviceID | 0x8000L)) == uEye.Defines.Status.SUCCESS)
				{
					FWSubversion = I2C_GetFirmwareSubVersion();
					uEye.I2C i2c = new uEye.I2C(cam);
					dongle = new UEye.Dongle(i2c, FWSubversion);
					FWMajorVersion = getMajorVersion();
					// The CK serial number replaces the uEye one only from firmware 2.30 on, e.g.
					// 2.29 keeps the uEye serial while 3.0 uses the CK one.
					if ((FWMajorVersion == 2 && FWSubversion >= 30) || FWMajorVersion > 2)
						SelectedCamera.SerialNumber = I2C_GetCKSerialNumber();
				}
				else
					initFailed = true;

				// initFailed is set only when Init failed, so this throws exactly on a failed Init.
				if (!cam.IsOpened && initFailed)
				{
					if (initFailed)
						throw new System.Exception(Resources.Strings.InitializingFailedBecause + System.Environment.NewLine);
				}

				// The allocated buffer is also made active, which renderLiveFrame relies on
				// through GetActive.
				if (cam.Memory.Allocate(out memId, true) != uEye.Defines.Status.SUCCESS)
					throw new System.Exception(Resources.Strings.MemoryAllocationFailed);

				cam.Acquisition.Capture();

				cameraInfo.SerialNumber = SelectedCamera.SerialNumber;
				_CamInfo = cameraInfo;

				try
				{
					bool ck64EEPromValid = CheckCK64EEpromValid();

					if (ck64EEPromValid)
					{
						if (LenseAdjust_Supported)
							LenseAdjust = LenseAdjust_MinValue;
					}
					else
					{
						// A camera without a type, as DetectCameras reports, is accepted even
						// without valid calibration memory and keeps its default lens value.
						if (cameraInfo.CameraType != CKCameraType.Unknown) // already has a type set therefore, its a must have property
						{
							cam.Exit(); // To get proper terminate the before initialized camera
							throw new System.Exception(Resources.Strings.EEpromValidationFailed);
						}
					}

					if (MasterGainScaled_Supported)
					{
						if (MasterGainScaled_FactoryValue_Supported)
						{
							// The EEPROM gain is applied and then recorded as the factory value;
							// the gain factor is taken from whatever the camera now reports.
							MasterGainScaled = tryReadCaliMasterGainScaled();
							_MasterGainScaled_FactoryValue = MasterGainScaled;
						}

						if (MasterGainFactor_FactoryValue_Supported)
						{
							_MasterGainFactor_FactoryValue = MasterGainFactor;
						}
					}

					if (BlackLevel_FactoryValue_Supported && BlackLevel_Supported)
					{
						BlackLevel = tryReadCaliBlackLevel();
						_BlackLevel_FactoryValue = BlackLevel;
					}
				}
				catch (System.Exception)
				{
					throw;
				}
			}
			catch (System.Exception)
			{
				throw;
			}
		}

		private bool CheckCK64EEpromValid()
		{
			byte[] ckValid;
			// Reads the persistent memory from offset 0 and fails with the status text if the read
			// does not succeed.
			uEye.Defines.Status ret = cam.PersistentMemory.Read(out ckValid, 0);
			if (ret != uEye.Defines.Status.SUCCESS)
				throw new System.Exception(ret.ToString());

			// Valid calibration memory starts with the ASCII marker "JALDATIX".
			return ((ckValid[0] == 'C') && (ckValid[1] == 'K'));
		}

		public override System.Collections.Generic.IEnumerable<CameraInfo> DetectCameras()
		{
			uEye.Types.CameraInformation[] CameraList;
			if (uEye.Info.Camera.GetCameraList(out CameraList) != uEye.Defines.Status.SUCCESS)
				throw new System.Exception(Resources.Strings.ListingAvailableCamerasFailed);

			System.Collections.Generic.List<UEye.CameraInfoUEye> retVal = new System.Collections.Generic.List<UEye.CameraInfoUEye>();

			foreach (uEye.Types.CameraInformation camInfo in CameraList)
			{
				// Filtering here uses AcceptedUEyeModels, not the liquid-lens list that
				// OpenDandruffMeter checks.
				if (UEye.Constants.AcceptedUEyeModels.Contains(camInfo.Model))
				{
					try
					{
						// Each candidate is opened and closed once to prove it is accessible;
						// cameras that fail Init are skipped silently.
						uEye.Camera _uEyeCamera = new uEye.Camera();
						if (_uEyeCamera.Init((int)(camInfo.DeviceID | 0x8000L)) != uEye.Defines.Status.SUCCESS)
							throw new System.Exception(Resources.Strings.InitializingFailedBecause);

						retVal.Add(new UEye.CameraInfoUEye(camInfo) { CameraType = CKCameraType.Unknown, SerialNumber = camInfo.SerialNumber });

						_uEyeCamera.Exit();
					}
					catch (System.Exception) // Some cameras can use this interface and are not accessible because they are 'illegal' (not Visioscan/QualityVision). Ignore them.
					{

					}
				}
			}

			return retVal;
		}

		protected override byte tryReadCaliMasterGainScaled()
		{
			try
			{
				return EEPROM_ReadByte(0x0b);
			}
			catch (System.Exception)
			{
				throw;
			}
		}

		protected override byte tryReadCaliBlackLevel()
		{
			return EEPROM_ReadByte(0x1a);
		}

		/// <summary>
		/// Scores focus over five windows: four corner windows spanning 10–30% and 70–90% of each
		/// axis and a centre window at 40–60%. For 640x480 the top-left window covers x 64–191, y
		/// 48–143. Each pixel adds its absolute difference to the pixels 3 to the right, 3 down,
		/// and 3 diagonally.
		/// </summary>
		private static double calculateSharpness(byte[] pixelData, int width, int height)
		{
			bool bNormalize = true;
			long lTotalGrayLevelSum = 0;

			long lSum = 0;
			int iShift = 3;

			// The 3-pixel offsets stay inside the buffer because no window reaches past 90% of the
			// width or height.
			for (int y = height / 10; y < height / 10 * 3; y++)
				for (int x = width / 10; x < width / 10 * 3; x++)
				{
					lTotalGrayLevelSum += pixelData[x + y * width];
					lSum += System.Math.Abs(pixelData[x + y * width] - pixelData[x + y * width + iShift]);
					lSum += System.Math.Abs(pixelData[x + y * width] - pixelData[x + iShift + (y + iShift) * width]);
					lSum += System.Math.Abs(pixelData[x + y * width] - pixelData[x + (y + iShift) * width]);
				}

			for (int y = height / 10 * 7; y < height / 10 * 9; y++)
				for (int x = width / 10; x < width / 10 * 3; x++)
				{
					lTotalGrayLevelSum += pixelData[x + y * width];
					lSum += System.Math.Abs(pixelData[x + y * width] - pixelData[x + y * width + iShift]);
					lSum += System.Math.Abs(pixelData[x + y * width] - pixelData[x + iShift + (y + iShift) * width]);
					lSum += System.Math.Abs(pixelData[x + y * width] - pixelData[x + (y + iShift) * width]);
				}

			for (int y = height / 10 * 4; y < height / 10 * 6; y++)
				for (int x = width / 10 * 4; x < width / 10 * 6; x++)
				{
					lTotalGrayLevelSum += pixelData[x + y * width];
					lSum += System.Math.Abs(pixelData[x + y * width] - pixelData[x + y * width + iShift]);
					lSum += System.Math.Abs(pixelData[x + y * width] - pixelData[x + iShift + (y + iShift) * width]);
					lSum += System.Math.Abs(pixelData[x + y * width] - pixelData[x + (y + iShift) * width]);
				}

			for (int y = height / 10; y < height / 10 * 3; y++)
				for (int x = width / 10 * 7; x < width / 10 * 9; x++)
				{
					lTotalGrayLevelSum += pixelData[x + y * width];
					lSum += System.Math.Abs(pixelData[x + y * width] - pixelData[x + y * width + iShift]);
					lSum += System.Math.Abs(pixelData[x + y * width] - pixelData[x + iShift + (y + iShift) * width]);
					lSum += System.Math.Abs(pixelData[x + y * width] - pixelData[x + (y + iShift) * width]);
				}

			for (int y = height / 10 * 7; y < height / 10 * 9; y++)
				for (int x = width / 10 * 7; x < width / 10 * 9; x++)
				{
					lTotalGrayLevelSum += pixelData[x + y * width];
					lSum += System.Math.Abs(pixelData[x + y * width] - pixelData[x + y * width + iShift]);
					lSum += System.Math.Abs(pixelData[x + y * width] - pixelData[x + iShift + (y + iShift) * width]);
					lSum += System.Math.Abs(pixelData[x + y * width] - pixelData[x + (y + iShift) * width]);
				}

			// Dividing by total brightness makes the score independent of exposure; an all-black
			// sample divides by zero and yields NaN or infinity.
			if (bNormalize)
				return (double)lSum / lTotalGrayLevelSum;

			return lSum;
		}
	}
}
