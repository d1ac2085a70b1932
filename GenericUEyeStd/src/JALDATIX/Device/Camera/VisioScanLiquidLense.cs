/*
 * Controls a uEye camera whose liquid-lens focus value is set over I2C. The lens limits and two
 * scale factors are read lazily from the camera EEPROM and cached. Every camera frame passes
 * through onFrameEvent, which turns the trigger input into button events. Depending on the mode
 * requested through _PendingMode, it then snaps one frame or runs a sweep that steps the lens from
 * minimum to maximum, scores each frame's sharpness and leaves the lens at the best setting.
 */
using JALDATIX.Device.Camera.UEye;
using GenericCameraStd;
using GenericCameraStd.Dongle;
using System;
using uEye;
using uEye.Types;

namespace JALDATIX.Device.Camera
{
    public class VisioScanLiquidLense : GenericUEye
    {
        #region Felder

        /// <summary>
        /// These four stay null until first read. A failed EEPROM read leaves them null, so the
        /// next access tries again.
        /// </summary>
        private int? _LenseAdjust_MinValue = null;
        private int? _LenseAdjust_MaxValue = null;
        private double? _NormImageXScaleFactor2 = null;
        private double? _NormImageYScaleFactor2 = null;

        #endregion Felder

        #region Konstruktor

        /// <summary>
        /// Creates the camera object.
        /// </summary>
        public VisioScanLiquidLense ()
        {
            try
            {
                // Auto lens adjust is on by default, so a lens-adjust snap sweeps unless a caller
                // turns it off.
                _AutoLenseAdjust = true;
                _ActiveMode = OnFrameMode.None;
                _PendingMode = OnFrameMode.None;

                _AcceptedUEyeModels = JALDATIX.Device.Camera.UEye.Constants.AcceptedUEyeModelsVisioScanLiquidLense;

                _AcceptedCKCameraTypes = JALDATIX.Device.Camera.UEye.Constants.AcceptedCKCameraTypesVisioScanLiquidLense;

                _MasterGainScaled_FactoryValue_Supported = true;
                _MasterGainFactor_FactoryValue_Supported = true;
                // Unlike the other models shown, black level also has a factory value, read from
                // EEPROM byte 26 by tryReadCaliBlackLevel.
                _BlackLevel_FactoryValue_Supported = true;

                cam = new uEye.Camera ();
                cam.RopEffect.Set (uEye.Defines.RopEffectMode.UpDown | uEye.Defines.RopEffectMode.LeftRight, true);

                cam.EventFrame += onFrameEvent;
                cam.EventDeviceRemove += new EventHandler (Cam_EventDeviceRemove);
                cam.EventDeviceReconnect += new EventHandler (Cam_EventDeviceReconnect);
            }
            catch ( Exception )
            {
                throw;
            }
        }

        #endregion Konstruktor

        #region Properties

        public override int LenseAdjust_MinValue
        {
            get
            {
                try
                {
                    // EEPROM byte 0x17, read once and then cached. Exceptions pass through
                    // unchanged.
                    if ( _LenseAdjust_MinValue == null ) _LenseAdjust_MinValue = EEPROM_ReadByte (0x17);
                    return (int)_LenseAdjust_MinValue;
                }
                catch ( Exception )
                {
                    throw;
                }
            }
        }

        public override int LenseAdjust_MaxValue
        {
            get
            {
                try
                {
                    // EEPROM byte 0x18, cached the same way as the minimum.
                    if ( _LenseAdjust_MaxValue == null ) _LenseAdjust_MaxValue = EEPROM_ReadByte (0x18);
                    return (int)_LenseAdjust_MaxValue;
                }
                catch ( Exception )
                {
                    throw;
                }
            }
        }

        public override int LenseAdjust
        {
            get
            {
                return Convert.ToInt32 (_LenseAdjust);
            }
            set
            {
                // Convert.ToByte throws OverflowException outside 0 to 255. The change is
                // announced only when the I2C write reports success.
                byte v = Convert.ToByte (value);
                if (I2C_LenseAdjust_Set (v)) notify (PropertyNames.LenseAdjust);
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
                // Notifies on every assignment, even when the value stays the same.
                _AutoLenseAdjust = value;
                notify (PropertyNames.AutoLenseAdjust);
            }
        }

        public override bool AutoLenseAdjust_Supported
        {
            get { return true; }
        }

        public override double NormImageWidth_mm
        {
            get { return 10; }
        }

        public override double NormImageHeight_mm
        {
            get { return 8; }
        }

        public override double? NormImageXScaleFactor2
        {
            get
            {
                try
                {
                    // Read as a float from EEPROM address 0x0F and cached. The Y factor uses
                    // address 0x13.
                    if ( _NormImageXScaleFactor2 == null ) _NormImageXScaleFactor2 = EEPROM_ReadFloat (0x0F);
                    return _NormImageXScaleFactor2;
                }
                catch ( Exception )
                {
                    throw;
                }
            }
        }

        public override double? NormImageYScaleFactor2
        {
            get
            {
                try
                {
                    if ( _NormImageYScaleFactor2 == null ) _NormImageYScaleFactor2 = EEPROM_ReadFloat (0x13);
                    return _NormImageYScaleFactor2;
                }
                catch ( Exception )
                {
                    throw;
                }
            }
        }

        public override bool NormImageScaleFactors2_Supported
        {
            get { return true; }
        }

        #endregion Properties

        #region Methoden

        private void snapImageAsFrame ()
        {
            // Fires the frame event first, then renders the active image memory into the window
            // handle while holding locker.
            Frame frame = SnapImageAsFrame ();
            fireFrameEvent (new OnFrameEventArgs (frame));

            lock ( locker )
            {
                int memoryID;
                cam.Memory.GetActive (out memoryID);
                cam.Display.Render (memoryID, handle, uEye.Defines.DisplayRenderMode.FitToWindow);
            }
        }

        private void snapImage_AutoLenseAdjust ()
        {
            // Cleared first because onFrameEvent copies _PendingMode into _ActiveMode on every
            // frame. Without this, each following frame would start the sweep again.
            _PendingMode = OnFrameMode.None;

            if ( !_AutoLenseAdjust )
            {
                Frame frame = SnapImageAsFrame ();
                fireImageSnappedEvent (new OnImageSnappedEventArgs(frame));
                return;
            }

            // One frame period in milliseconds, e.g. 1000 / 25 = 40 ms at 25 FPS.
            int msAutoAdjustTimeout = (int)((1000.0 / FPS) * 1);
            I2C_LenseAdjust_Set ((byte)LenseAdjust_MinValue);

            int minD = LenseAdjust_MaxValue;
            int maxD = LenseAdjust_MinValue;

            // Waits two frame periods (80 ms at 25 FPS) after moving the lens to its minimum,
            // before the first snap.
            System.Threading.Thread.Sleep (msAutoAdjustTimeout * 2);

            byte bestValue = (byte)LenseAdjust_MinValue;
            double bestScore = -1;
            Frame bestFrame = null;
            double score = 0;

            // Tries every setting from min to max inclusive; when min is above max the loop does
            // not run and bestFrame stays null.
            for ( int i = LenseAdjust_MinValue; i <= LenseAdjust_MaxValue; i++ )
            {
                DateTime stepStart = DateTime.Now;

                if ( i % 1 == 0 )
                {
                    Frame frame = SnapImageAsFrame ();

                    // The lens moves to the next value right after the snap, so it settles while
                    // this frame is scored and delivered.
                    if ( i < LenseAdjust_MaxValue ) I2C_LenseAdjust_Set ((byte)(i + 1));

                    score = TestForSharpness (frame.PixelData, frame.Width, frame.Height);

                    fireFrameEvent (new OnFrameEventArgs (frame.DeepCopy()));

                    if ( i < LenseAdjust_MaxValue )
                    {
                        // Pads each step to one frame period measured from stepStart: with a 40 ms
                        // period and 15 ms of work, it sleeps 25 ms. The last step does not wait.
                        TimeSpan restTime = new TimeSpan (0, 0, 0, 0, msAutoAdjustTimeout)
                            - (DateTime.Now - stepStart);

                        if ( restTime > new TimeSpan (0, 0, 0, 0) ) System.Threading.Thread.Sleep (restTime);
                    }

                    // A strict comparison keeps the lower lens value on a tie. A sweep from 20 to
                    // 60 snaps 41 frames and takes at least 41 * 40 ms = 1.64 s at 25 FPS.
                    if ( (score > bestScore) )
                    {
                        bestScore = score;
                        bestValue = (byte)i;

                        // A separate deep copy is kept, because a copy of this frame was also
                        // handed out through the frame event.
                        bestFrame = frame.DeepCopy ();
                    }
                }
            }
            // The lens ends on the best-scoring value, or on the minimum if no frame scored higher
            // than -1.
            I2C_LenseAdjust_Set (bestValue);
            notify (PropertyNames.LenseAdjust);
            fireImageSnappedEvent (new OnImageSnappedEventArgs(bestFrame));
        }

        public override void onFrameEvent (Object sender, EventArgs e)
        {
            try
            {
                // Promotes the requested mode for this frame. Both snap handlers set _PendingMode
                // back to None.
                _ActiveMode = _PendingMode;

                int triggerState;
                cam.Trigger.GetStatus (out triggerState);

                // Trigger status 0 counts as pressed: 1 to 0 is a press, 0 to 1 a release and 0 to
                // 0 a hold.
                bool pressed = lastState == 1 && triggerState == 0;
                bool released = lastState == 0 && triggerState == 1;
                bool held = lastState == 0 && triggerState == 0;

                lastState = triggerState;

                if ( pressed )
                {
                    buttonPressedTime = DateTime.Now;
                    fireButtonPressedEvent ();
                }

                if ( released )
                {
                    // A release within 300 ms of the press raises a short press before the release
                    // event.
                    if ( DateTime.Now - buttonPressedTime < new TimeSpan (0, 0, 0, 0, 300) ) fireButtonShortPressedEvent ();
                    fireButtonReleasedEvent ();
                }

                // Once 300 ms have passed, this fires on every frame while held, so it repeats,
                // e.g. about 25 times per second at 25 FPS.
                if ( held && DateTime.Now - buttonPressedTime >= new TimeSpan (0, 0, 0, 0, 300) )
                {
                    fireButtonLongPressedEvent ();
                }

                switch ( _ActiveMode )
                {
                    case OnFrameMode.SnapAsFrame:
                        snapImageAsFrame ();
                        break;

                    case OnFrameMode.SnapForLenseAdjustAsFrame:
                        snapImage_AutoLenseAdjust ();
                        break;
                }
            }
            catch ( Exception ex )
            {
                // Exceptions do not go back to the camera event source. They are wrapped and
                // reported with isTerminating false.
                Exception innerException = new Exception (CameraResources.Exception_DuringFrameEventProcessing, ex);
                fireUnhandledExceptionEvent 
                    (new UnhandledExceptionEventArgs (innerException, false));
            }
        }

        /// <summary>
        /// Opens the camera object
        /// </summary>
        /// <param name="cameraInfo"></param>
        public override void Open (CameraInfo cameraInfo)
        {
            try
            {
                base.Open (cameraInfo);
                // Reading the limits here fills the cache, so an EEPROM failure makes Open fail.
                // Like any other failure here, it is wrapped in the liquid-lens open exception.
                _ = LenseAdjust_MinValue;
                _ = LenseAdjust_MaxValue;
                cam.Gain.Hardware.Boost.SetEnable (true);
            }
            catch ( Exception exc)
            {
                throw new Exception (CameraResources.Exception_OpeningProcessForVisioScanWithLiquidLensFailed, exc);
            }
        }

        public override void LoadParametersFromFile (string fileName)
        {
            base.LoadParametersFromFile (fileName);
            // Boost is enabled again after the parameters load, and only when the hardware reports
            // support.
            if( cam.Gain.Hardware.Boost.Supported )
                cam.Gain.Hardware.Boost.SetEnable (true);
        }

        protected override byte tryReadCaliMasterGainScaled ()
        {
            try
            {
                // EEPROM byte 11, unlike byte 10 used by the other models.
                return EEPROM_ReadByte (11);
            }
            catch ( Exception )
            {
                throw;
            }
        }

        protected override byte tryReadCaliBlackLevel ()
        {
            return EEPROM_ReadByte (26);
        }

        private static int Compute(System.Drawing.Bitmap bmp)
        {
            int sumOfGrad = 0;
            for (int y = 0; y < bmp.Height; y++)
            {
                for (int x = 0; x < bmp.Width - 1; x++)
                    sumOfGrad += System.Math.Abs(bmp.GetPixel(x, y).R - bmp.GetPixel(x + 1, y).R);
            }
            return sumOfGrad;
        }

        private static double TestForSharpness(byte[] data, int width, int height)
        {
            // Scores sharpness over five regions, each covering 2/10 of the width and height: four
            // near the corners and one in the centre. Each pixel adds its gray value, plus
            // absolute differences to the pixels 3 to the right, 3 below and 3 diagonally. The
            // result is differences divided by gray sum, so higher means more contrast regardless
            // of brightness. At width 1280, the left regions span x 128 to 383, the centre 512 to
            // 767 and the right 896 to 1151. Data is indexed as one byte per pixel at x + y *
            // width.
            bool normalize = true;

            long grayLevelSum = 0;
            long derivation = 0;
            int offset = 3;

            // Oben links
            for (int y = height / 10; y < ((height / 10) * 3); y++)
            {
                for (int x = width / 10; x < ((width / 10) * 3); x++)
                {
                    grayLevelSum += data[x + y * width];
                    derivation += System.Math.Abs(data[x + y * width] - data[x + y * width + offset]);
                    derivation += System.Math.Abs(data[x + y * width] - data[x + offset + ((y + offset) * width)]);
                    derivation += System.Math.Abs(data[x + y * width] - data[x + ((y + offset) * width)]);
                }
            }

            // Unten links
            for (int y = (height / 10) * 7; y < ((height / 10) * 9); y++)
            {
                for (int x = width / 10; x < ((width / 10) * 3); x++)
                {
                    grayLevelSum += data[x + y * width];
                    derivation += System.Math.Abs(data[x + y * width] - data[x + y * width + offset]);
                    derivation += System.Math.Abs(data[x + y * width] - data[x + offset + ((y + offset) * width)]);
                    derivation += System.Math.Abs(data[x + y * width] - data[x + ((y + offset) * width)]);
                }
            }

            // In der Mitte
            for (int y = (height / 10) * 4; y < ((height / 10) * 6); y++)
            {
                for (int x = (width / 10) * 4; x < ((width / 10) * 6); x++)
                {
                    grayLevelSum += data[x + y * width];
                    derivation += System.Math.Abs(data[x + y * width] - data[x + y * width + offset]);
                    derivation += System.Math.Abs(data[x + y * width] - data[x + offset + ((y + offset) * width)]);
                    derivation += System.Math.Abs(data[x + y * width] - data[x + ((y + offset) * width)]);
                }
            }

            // Oben rechts
            for (int y = height / 10; y < ((height / 10) * 3); y++)
            {
                for (int x = (width / 10) * 7; x < (width / 10) * 9; x++)
                {
                    grayLevelSum += data[x + y * width];
                    derivation += System.Math.Abs(data[x + y * width] - data[x + y * width + offset]);
                    derivation += System.Math.Abs(data[x + y * width] - data[x + offset + ((y + offset) * width)]);
                    derivation += System.Math.Abs(data[x + y * width] - data[x + ((y + offset) * width)]);
                }
            }

            // Unten rechts
            for (int y = (height / 10) * 7; y < ((height / 10) * 9); y++)
            {
                for (int x = (width / 10) * 7; x < (width / 10) * 9; x++)
                {
                    grayLevelSum += data[x + y * width];
                    derivation += System.Math.Abs(data[x + y * width] - data[x + y * width + offset]);
                    derivation += System.Math.Abs(data[x + y * width] - data[x + offset + ((y + offset) * width)]);
                    derivation += System.Math.Abs(data[x + y * width] - data[x + ((y + offset) * width)]);
                }
            }

            // A fully black area makes grayLevelSum zero, giving NaN or infinity, which never beats the
            // best score.
            if (normalize)
                return (double)derivation / grayLevelSum;
            else
                return derivation;
        }

        #endregion Methoden
    }
}
