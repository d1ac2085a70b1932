/*
 * Base for camera drivers in which every capability is a virtual member. In this class the
 * _Supported flags return false, the factory values return null, and the value accessors and
 * actions throw NotImplementedException, so a subclass overrides only what its hardware offers.
 * Checking the matching _Supported flag first avoids the exception on cameras without that
 * feature. Changes reach listeners through INotifyPropertyChanged, by passing a name from
 * PropertyNames to notify.
 */
using GenericCameraStd;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using JALDATIX.Device.Camera;

namespace JALDATIX.Device.Camera
{
    /// <summary>
    /// Generic Camera Class
    /// </summary>
    public abstract class GenericCamera : IGenericCamera, INotifyPropertyChanged
    {
        /// <summary>
        /// Used only as a holder of static strings: each value equals its field name through
        /// nameof, and every one names a property declared below, so notify(PropertyNames.FPS)
        /// raises PropertyChanged for "FPS".
        /// </summary>
        public struct PropertyNames
        {
            public static readonly string IsOpened = nameof(IsOpened);
            public static readonly string ActiveMode = nameof(ActiveMode);
            public static readonly string AutoLenseAdjust = nameof(AutoLenseAdjust);
            public static readonly string AutoLenseAdjust_Supported = nameof(AutoLenseAdjust_Supported);
            public static readonly string LenseAdjust = nameof(LenseAdjust);
            public static readonly string LenseAdjust_MinValue = nameof(LenseAdjust_MinValue);
            public static readonly string LenseAdjust_MaxValue = nameof(LenseAdjust_MaxValue);
            public static readonly string LenseAdjust_Supported = nameof(LenseAdjust_Supported);
            public static readonly string Exposure_ms = nameof(Exposure_ms);
            public static readonly string Exposure_ms_MinValue = nameof(Exposure_ms_MinValue);
            public static readonly string Exposure_ms_MaxValue = nameof(Exposure_ms_MaxValue);
            public static readonly string Exposure_ms_Supported = nameof(Exposure_ms_Supported);
            public static readonly string AutoExposure = nameof(AutoExposure);
            public static readonly string AutoExposure_Supported = nameof(AutoExposure_Supported);
            public static readonly string MasterGainScaled = nameof(MasterGainScaled);
            public static readonly string MasterGainScaled_MinValue = nameof(MasterGainScaled_MinValue);
            public static readonly string MasterGainScaled_MaxValue = nameof(MasterGainScaled_MaxValue);
            public static readonly string MasterGainScaled_Supported = nameof(MasterGainScaled_Supported);
            public static readonly string MasterGainScaled_FactoryValue = nameof(MasterGainScaled_FactoryValue);
            public static readonly string MasterGainScaled_FactoryValue_Supported = nameof(MasterGainScaled_FactoryValue_Supported);
            public static readonly string MasterGainFactor = nameof(MasterGainFactor);
            public static readonly string MasterGainFactor_Supported = nameof(MasterGainFactor_Supported);
            public static readonly string MasterGainFactor_FactoryValue = nameof(MasterGainFactor_FactoryValue);
            public static readonly string MasterGainFactor_FactoryValue_Supported = nameof(MasterGainFactor_FactoryValue_Supported);
            public static readonly string BlackLevel_Supported = nameof(BlackLevel_Supported);
            public static readonly string BlackLevel = nameof(BlackLevel);
            public static readonly string BlackLevel_FactoryValue = nameof(BlackLevel_FactoryValue);
            public static readonly string BlackLevel_FactoryValue_Supported = nameof(BlackLevel_FactoryValue_Supported);
            public static readonly string FPS = nameof(FPS);
            public static readonly string FPS_MinValue = nameof(FPS_MinValue);
            public static readonly string FPS_MaxValue = nameof(FPS_MaxValue);
            public static readonly string FPS_Supported = nameof(FPS_Supported);
            public static readonly string CamInfo = nameof(CamInfo);
            public static readonly string NormImageXScaleFactor1 = nameof(NormImageXScaleFactor1);
            public static readonly string NormImageYScaleFactor1 = nameof(NormImageYScaleFactor1);
            public static readonly string NormImageScaleFactors1_Supported = nameof(NormImageScaleFactors1_Supported);
            public static readonly string NormImageWidth_mm = nameof(NormImageWidth_mm);
            public static readonly string NormImageHeight_mm = nameof(NormImageHeight_mm);
            public static readonly string NormImageXScaleFactor2 = nameof(NormImageXScaleFactor2);
            public static readonly string NormImageYScaleFactor2 = nameof(NormImageYScaleFactor2);
            public static readonly string NormImageScaleFactors2_Supported = nameof(NormImageScaleFactors2_Supported);
            public static readonly string StdbyTimerIllumination_s_Supported = nameof(StdbyTimerIllumination_s_Supported);
            public static readonly string StdbyTimerIllumination_s = nameof(StdbyTimerIllumination_s);
            public static readonly string PixelClock_Supported = nameof(PixelClock_Supported);
            public static readonly string PixelClock = nameof(PixelClock);
            public static readonly string PixelClockMin = nameof(PixelClockMin);
            public static readonly string PixelClockMax = nameof(PixelClockMax);
            public static readonly string FindOptimalPixelClock_Supported = nameof(FindOptimalPixelClock_Supported);
            public static readonly string LoadParametersFromFile_Supported = nameof(LoadParametersFromFile_Supported);
            public static readonly string SaveParametersToFile_Supported = nameof(SaveParametersToFile_Supported);
        }


        /// <summary>
        /// Sends this camera as sender, and the null-conditional call does nothing when no handler
        /// is attached. Being protected, it can only be called from this class and its subclasses.
        /// </summary>
        protected void notify(string propertyName)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// These three have no default and throw until a subclass overrides them, so even basic
        /// state queries need a concrete camera.
        /// </summary>
        public virtual OnFrameMode ActiveMode { get { throw new NotImplementedException(); } }
        public virtual bool IsOpened { get { throw new NotImplementedException(); } }
        public virtual CameraInfo CamInfo { get { throw new NotImplementedException(); } }

        /// <summary>
        /// Each feature is a pair: a flag that is false here and a value whose base accessors
        /// throw. A subclass that overrides the value should also override the flag to return true.
        /// </summary>
        public virtual bool MasterGainBoost_Supported { get { return false; } }
        public virtual bool MasterGainBoost
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        /// <summary>
        /// Same pattern as the gain boost: flag false, both accessors throw.
        /// </summary>
        public virtual bool AutoMasterGain_Supported { get { return false; } }
        public virtual bool AutoMasterGain
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        /// <summary>
        /// Flag and value are separate members, so a subclass can offer automatic lens adjustment
        /// without manual LenseAdjust, or the other way round.
        /// </summary>
        public virtual bool AutoLenseAdjust
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }
        public virtual bool AutoLenseAdjust_Supported { get { return false; } }
        /// <summary>
        /// Manual lens position, which a subclass keeps within LenseAdjust_MinValue and
        /// LenseAdjust_MaxValue when it supports it.
        /// </summary>
        public virtual int LenseAdjust
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }
        /// <summary>
        /// Value representing "Objective mounted" e.g. flange focal distance
        /// </summary>
        public virtual int LenseAdjust_MinValue { get { throw new NotImplementedException(); } }
        /// <summary>
        /// Value representing "Objective mounted with greates diameter and greates quantity spacers"
        /// </summary>
        public virtual int LenseAdjust_MaxValue { get { throw new NotImplementedException(); } }

        public virtual bool LenseAdjust_Supported { get { return false; } }


        /// <summary>
        /// Exposure and its limits all throw here, so a caller reads Exposure_ms_MinValue and
        /// Exposure_ms_MaxValue only after Exposure_ms_Supported is true.
        /// </summary>
        public virtual double Exposure_ms
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }
        /// <summary>
        /// Range limits have no default value, unlike the flags, and throw until overridden.
        /// </summary>
        public virtual double Exposure_ms_MinValue { get { throw new NotImplementedException(); } }
        public virtual double Exposure_ms_MaxValue { get { throw new NotImplementedException(); } }
        public virtual bool Exposure_ms_Supported { get { return false; } }

        /// <summary>
        /// Automatic exposure has its own flag, independent of Exposure_ms_Supported.
        /// </summary>
        public virtual bool AutoExposure
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }
        public virtual bool AutoExposure_Supported { get { return false; } }


        /// <summary>
        /// Gain comes in two forms, a scaled value with a min/max range and a factor without range
        /// members. Each has its own support flag.
        /// </summary>
        public virtual int MasterGainScaled
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }
        public virtual int MasterGainScaled_MinValue { get { throw new NotImplementedException(); } }
        public virtual int MasterGainScaled_MaxValue { get { throw new NotImplementedException(); } }
        public virtual bool MasterGainScaled_Supported { get { return false; } }
        /// <summary>
        /// Null here, matching MasterGainScaled_FactoryValue_Supported being false. A subclass
        /// returns a number only when it also reports factory values as supported.
        /// </summary>
        public virtual int? MasterGainScaled_FactoryValue { get { return null; } }
        public virtual bool MasterGainScaled_FactoryValue_Supported { get { return false; } }

        /// <summary>
        /// Gain factor has no min or max members, unlike the scaled gain.
        /// </summary>
        public virtual int MasterGainFactor
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }
        public virtual bool MasterGainFactor_Supported { get { return false; } }
        /// <summary>
        /// Null by default for the same reason as the scaled factory value.
        /// </summary>
        public virtual int? MasterGainFactor_FactoryValue { get { return null; } }
        public virtual bool MasterGainFactor_FactoryValue_Supported { get { return false; } }

        /// <summary>
        /// One flag covers both the scaled and the factor form of red gain.
        /// </summary>
        public virtual bool RedGain_Supported { get { return false; } }
        public virtual int RedGainScaled
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }
        /// <summary>
        /// Factor form of red gain, guarded by the same RedGain_Supported flag.
        /// </summary>
        public virtual int RedGainFactor
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        /// <summary>
        /// Blue gain follows the red pattern: one flag for both forms.
        /// </summary>
        public virtual bool BlueGain_Supported { get { return false; } }
        public virtual int BlueGainScaled
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }
        public virtual int BlueGainFactor
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        /// <summary>
        /// Green gain follows the same pattern.
        /// </summary>
        public virtual bool GreenGain_Supported { get { return false; } }
        public virtual int GreenGainScaled
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }
        public virtual int GreenGainFactor
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }
        /// <summary>
        /// Gamma has a flag and a value but no range members.
        /// </summary>
        public virtual bool Gamma_Supported { get { return false; } }
        public virtual double Gamma
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }
        /// <summary>
        /// Black level has a flag, a value and an optional factory value, but no range members.
        /// </summary>
        public virtual bool BlackLevel_Supported { get { return false; } }
        /// <summary>
        /// Black Level offset
        /// </summary>
        public virtual int BlackLevel
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }
        /// <summary>
        /// Null by default, like the gain factory values.
        /// </summary>
        public virtual int? BlackLevel_FactoryValue { get { return null; } }
        public virtual bool BlackLevel_FactoryValue_Supported { get { return false; } }

        /// <summary>
        /// Frame rate follows the exposure pattern: a value, min and max, all throwing here, plus a
        /// flag that is false.
        /// </summary>
        public virtual double FPS
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }
        public virtual double FPS_MinValue { get { throw new NotImplementedException(); } }
        public virtual double FPS_MaxValue { get { throw new NotImplementedException(); } }
        public virtual bool FPS_Supported { get { return false; } }


        // Normalization factors are read only
        public virtual double? NormImageXScaleFactor1 { get { throw new NotImplementedException(); } }
        /// <summary>
        /// The first normalization set is nullable per axis and shares one support flag.
        /// </summary>
        public virtual double? NormImageYScaleFactor1 { get { throw new NotImplementedException(); } }
        public virtual bool NormImageScaleFactors1_Supported { get { return false; } }

        /// <summary>
        /// Physical image size used with the normalization factors. These two throw here and have
        /// no flag of their own.
        /// </summary>
        public virtual double NormImageWidth_mm { get { throw new NotImplementedException(); } }
        public virtual double NormImageHeight_mm { get { throw new NotImplementedException(); } }
        /// <summary>
        /// The second set of factors works like the first, with its own flag.
        /// </summary>
        public virtual double? NormImageXScaleFactor2 { get { throw new NotImplementedException(); } }
        public virtual double? NormImageYScaleFactor2 { get { throw new NotImplementedException(); } }
        public virtual bool NormImageScaleFactors2_Supported { get { return false; } }


        /// <summary>
        /// Standby timer, a flag plus a read-write value.
        /// </summary>
        public virtual bool StdbyTimerIllumination_s_Supported { get { return false; } }
        public virtual double StdbyTimerIllumination_s
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        /// <summary>
        /// Pixel clock has a value, min and max, plus a separate flag telling whether
        /// FindOptimalPixelClock can be used.
        /// </summary>
        public virtual bool PixelClock_Supported { get { return false; } }
        public virtual int PixelClock
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }
        public virtual int PixelClockMin { get { throw new NotImplementedException(); } }
        public virtual int PixelClockMax { get { throw new NotImplementedException(); } }
        public virtual bool FindOptimalPixelClock_Supported { get { return false; } }

        /// <summary>
        /// These flags say whether LoadParametersFromFile and SaveParametersToFile are overridden.
        /// Both are false here, while the methods throw.
        /// </summary>
        public virtual bool LoadParametersFromFile_Supported { get { return false; } }
        public virtual bool SaveParametersToFile_Supported { get { return false; } }


        /// <summary>
        /// Read-only counters, each behind its own support flag.
        /// </summary>
        public virtual bool IlluminationUpTime_Supported { get { return false; } }
        public virtual TimeSpan IlluminationUpTime { get { throw new NotImplementedException(); } }

        public virtual bool PowerUpTime_Supported { get { return false; } }
        public virtual TimeSpan PowerUpTime { get { throw new NotImplementedException(); } }

        /// <summary>
        /// The one field-backed member. Only this class and subclasses can replace the buffer. The
        /// getter hands out the stored array itself, so readers can change its contents and see a
        /// replacement only on their next read.
        /// </summary>
        public virtual byte[] Data
        {
            get { return _data; }
            protected set { _data = value; }
        }

        public FlashModeTypes? FlashMode
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        /// <summary>
        /// All events are virtual and raised by no code here; subclasses decide when they fire.
        /// notify raises this class's PropertyChanged.
        /// </summary>
        public virtual event OnFrameEventHandler FrameEvent;
        public virtual event OnImageSnappedEventHandler ImageSnappedEvent;
        public virtual event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Button events for short and long presses are separate from plain press and release, so a
        /// handler subscribes only to the kind it needs.
        /// </summary>
        public virtual event EventHandler<EventArgs> ButtonPressedEvent;
        public virtual event EventHandler<EventArgs> ButtonReleasedEvent;
        public virtual event EventHandler<EventArgs> ButtonShortPressedEvent;
        public virtual event EventHandler<EventArgs> ButtonLongPressedEvent;
        /// <summary>
        /// Exceptions from the camera can be reported through this event.
        /// </summary>
        public virtual event EventHandler<UnhandledExceptionEventArgs> UnhandledExceptionEvent;
        /// <summary>
        /// Device loss and return are separate events with plain EventArgs.
        /// </summary>
        public virtual event EventHandler EventDeviceRemove;
        public virtual event EventHandler EventDeviceReconnect;


        private byte[] _data;


        /// <summary>
        /// Every lifecycle and control method below throws here. A subclass overrides those it
        /// supports.
        /// </summary>
        public virtual void Close()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns descriptions that carry a type and a serial number.
        /// </summary>
        public virtual IEnumerable<CameraInfo> DetectCameras()
        {
            throw new NotImplementedException();
        }

        public virtual void Open()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// This overload takes a CameraInfo, which holds a camera type and serial number to name
        /// the device. Both Open overloads throw in this class.
        /// </summary>
        public virtual void Open(CameraInfo cameraInfo)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Live capture and single snap are separate entry points with separate events, FrameEvent
        /// and ImageSnappedEvent.
        /// </summary>
        public virtual void StartLive()
        {
            throw new NotImplementedException();
        }

        public virtual void StartSnapImage()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The camera is switched to standby only when a subclass overrides this.
        /// </summary>
        public virtual void StartStandby()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The timeout defaults to 5000 ms. Pair an override with FindOptimalPixelClock_Supported
        /// returning true.
        /// </summary>
        public virtual void FindOptimalPixelClock(int timeoutMilliseconds = 5000)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Runs the synchronous FindOptimalPixelClock on a thread-pool thread through Task.Run.
        /// Virtual dispatch picks up a subclass override. An exception from it, including
        /// NotImplementedException from this base, shows up when the task is awaited, not at this
        /// call.
        /// </summary>
        public virtual Task FindOptimalPixelClockAsync(int timeoutMilliseconds = 5000)
        {
            return Task.Run(() => FindOptimalPixelClock(timeoutMilliseconds));
        }

        /// <summary>
        /// Liest geräte- und typabhängige Parameter ein, dazu zählt auch die Normalisierung
        /// </summary>
        /// <param name="fileName"></param>
        public virtual void LoadParametersFromFile(string fileName)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Schreibt die aktuellen geräte- und typabhängigen Parameter in eine Datei
        /// </summary>
        /// <param name="fileName"></param>
        public virtual void SaveParametersToFile(string fileName)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Virtual setter for the flash mode; the base throws.
        /// </summary>
        public virtual void SetFlashMode(FlashModeTypes flashMode)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Takes an area origin, size and pixel depth together. The base throws.
        /// </summary>
        public virtual void ChangeResolution(int xPos, int yPos, int width, int height, int bitsPerPixel)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Mirroring is switched per effect mode, on or off through bEnable.
        /// </summary>
        public virtual void CameraMirror(RopEffectMode ropEffectMode, bool bEnable)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Takes image size and depth. The base throws.
        /// </summary>
        public virtual void AllocateMemory(int width, int height, int bitsPerPixel)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Same area arguments as ChangeResolution but without the pixel depth.
        /// </summary>
        public virtual void SetAOIParameter(int xPos, int yPos, int width, int height)
        {
            throw new NotImplementedException();
        }
    }
}
