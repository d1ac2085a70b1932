/*
 * Declares a camera contract: delegates for frame and snapped-image events, enums for acquisition
 * modes, frame formats and camera kinds, and the IGenericCamera interface. Many settable
 * parameters come with a _Supported flag and often with min, max or factory-value getters, so
 * callers can check capability before reading or writing. The interface extends
 * INotifyPropertyChanged and adds Open, Close and start methods plus events for frames, snapped
 * images, buttons, unhandled exceptions and device removal or reconnect.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection.Emit;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace JALDATIX.Device.Camera
{
	/// <summary>
	/// Takes only the OnFrameEventArgs argument, unlike the button events, which use the sender and
	/// EventArgs pair.
	/// </summary>
	public delegate void OnFrameEventHandler(OnFrameEventArgs args);
	
	public enum OnFrameMode : int
	{
		Live = 0,
		Standby,
		SnapImage,
		None,
		SnapAsFrame,
		SnapForLenseAdjustAsFrame,
		/// <summary>
		/// The last three members are aliases: values run 0 to 5, and Idle equals None (3),
		/// Straight equals SnapAsFrame (4) and LenseAdjust equals SnapForLenseAdjustAsFrame (5), so
		/// they compare equal and may print under either name.
		/// </summary>
		Idle = None,
		Straight = SnapAsFrame,
		LenseAdjust = SnapForLenseAdjustAsFrame,
	}
	
	public delegate void OnImageSnappedEventHandler(OnImageSnappedEventArgs args);
	
	public enum FrameType : int
	{
		Raw = 0,
		Jpeg,
		Standard,
	}
	
	/// <summary>
	/// Values follow declaration order from M = 0, so Unknown is 9 and the four members after it
	/// take 10 to 13; inserting a member shifts every later value.
	/// </summary>
	public enum CKCameraType : int
	{
		M = 0,
		P,
		H,
		B,
		V,
		C,
		L,
		O,
		DummyCam,
		Unknown,
		VisioScope,
		Visiopor,
		NortaLix,
		LiveStream_Visioline,
	}
	
	public interface IGenericCamera : INotifyPropertyChanged
	{
		OnFrameMode ActiveMode { get; }
		bool IsOpened { get; }
		
		CameraInfo CamInfo { get; }
		
		bool MasterGainBoost_Supported { get; }
		
		
		bool MasterGainBoost { get; set; }
		
		
		bool AutoMasterGain_Supported { get; }
		
		
		bool AutoMasterGain { get; set; }
		
		
		bool AutoLenseAdjust { get; set; }
		
		
		bool AutoLenseAdjust_Supported { get; }
		
		
		int LenseAdjust { get; set; }
		
		
		int LenseAdjust_MinValue { get; }
		
		
		int LenseAdjust_MaxValue { get; }
		
		
		bool LenseAdjust_Supported { get; }
		
		
		double Exposure_ms { get; set; }
		/// <summary>
		/// Nullable, unlike the other settings, while SetFlashMode takes a non-nullable
		/// FlashModeTypes.
		/// </summary>
		GenericCameraStd.FlashModeTypes? FlashMode { get; set; }
		double Exposure_ms_MinValue { get; }
		double Exposure_ms_MaxValue { get; }
		bool Exposure_ms_Supported { get; }
		
		
		bool AutoExposure_Supported { get; }
		
		
		bool AutoExposure { get; set; }
		int MasterGainScaled { get; set; }
		int MasterGainScaled_MinValue { get; }
		int MasterGainScaled_MaxValue { get; }
		bool MasterGainScaled_Supported { get; }
		/// <summary>
		/// Factory values are nullable and have their own _FactoryValue_Supported flag, separate
		/// from the parameter's own _Supported flag.
		/// </summary>
		int? MasterGainScaled_FactoryValue { get; }
		bool MasterGainScaled_FactoryValue_Supported { get; }
		int MasterGainFactor { get; set; }
		bool MasterGainFactor_Supported { get; }
		int? MasterGainFactor_FactoryValue { get; }
		bool MasterGainFactor_FactoryValue_Supported { get; }
		
		
		bool RedGain_Supported { get; }
		
		
		int RedGainScaled { get; set; }
		
		
		int RedGainFactor { get; set; }
		
		
		bool BlueGain_Supported { get; }
		
		
		int BlueGainScaled { get; set; }
		
		
		int BlueGainFactor { get; set; }
		
		
		bool GreenGain_Supported { get; }
		
		
		int GreenGainScaled { get; set; }
		
		
		int GreenGainFactor { get; set; }
		
		
		bool Gamma_Supported { get; }
		
		
		double Gamma { get; set; }
		
		
		bool BlackLevel_Supported { get; }
		
		
		int BlackLevel { get; set; }
		
		
		int? BlackLevel_FactoryValue { get; }
		
		
		bool BlackLevel_FactoryValue_Supported { get; }
		
		
		double FPS { get; set; }
		
		
		double FPS_MinValue { get; }
		
		
		double FPS_MaxValue { get; }
		
		
		bool FPS_Supported { get; }
		
		
		double? NormImageXScaleFactor1 { get; }
		
		
		double? NormImageYScaleFactor1 { get; }
		
		
		bool NormImageScaleFactors1_Supported { get; }
		
		
		double NormImageWidth_mm { get; }
		
		
		double NormImageHeight_mm { get; }
		
		
		double? NormImageXScaleFactor2 { get; }
		
		
		double? NormImageYScaleFactor2 { get; }
		
		
		bool NormImageScaleFactors2_Supported { get; }
		
		
		bool StdbyTimerIllumination_s_Supported { get; }
		
		
		double StdbyTimerIllumination_s { get; set; }
		
		
		bool PixelClock_Supported { get; }
		
		
		int PixelClock { get; set; }
		
		
		int PixelClockMin { get; }
		
		
		int PixelClockMax { get; }
		
		
		bool FindOptimalPixelClock_Supported { get; }
		
		
		bool LoadParametersFromFile_Supported { get; }
		
		
		bool SaveParametersToFile_Supported { get; }
		
		
		bool IlluminationUpTime_Supported { get; }
		
		
		TimeSpan IlluminationUpTime { get; }
		
		
		bool PowerUpTime_Supported { get; }
		
		
		TimeSpan PowerUpTime { get; }
		
		
		byte[] Data { get; }
		
		
		void CameraMirror(GenericCameraStd.RopEffectMode ropEffectMode, bool bEnable);
		
		
		/// <summary>
		/// Takes position, size and bits per pixel together; SetAOIParameter omits bits per pixel
		/// and AllocateMemory omits position.
		/// </summary>
		void ChangeResolution(int xPos, int yPos, int width, int height, int bitsPerPixel);
		
		
		void AllocateMemory(int width, int height, int bitsPerPixel);
		
		
		void SetAOIParameter(int xPos, int yPos, int width, int height);
		
		
		void SetFlashMode(GenericCameraStd.FlashModeTypes flashMode);
		
		
		void Open();
		
		
		/// <summary>
		/// Overload taking a CameraInfo, the same element type that DetectCameras returns.
		/// </summary>
		void Open(JALDATIX.Device.Camera.CameraInfo cameraInfo);
		
		
		void Close();
		
		void StartLive();
		
		
		void StartStandby();
		
		
		void StartSnapImage();
		
		
		IEnumerable<CameraInfo> DetectCameras();
		
		
		/// <summary>
		/// Default timeout is 5000 ms; the async variant has the same default, and
		/// FindOptimalPixelClock_Supported reports whether either applies.
		/// </summary>
		void FindOptimalPixelClock(int timeoutMilliseconds = 5000);
		
		
		Task FindOptimalPixelClockAsync(int timeoutMilliseconds = 5000);
		
		
		void LoadParametersFromFile(string fileName);
		
		void SaveParametersToFile(string fileName);
		event OnFrameEventHandler FrameEvent;
		
		event OnImageSnappedEventHandler ImageSnappedEvent;
		event EventHandler<EventArgs> ButtonPressedEvent;
		event EventHandler<EventArgs> ButtonReleasedEvent;
		event EventHandler<EventArgs> ButtonShortPressedEvent;
		event EventHandler<EventArgs> ButtonLongPressedEvent;
		/// <summary>
		/// Carries exceptions as UnhandledExceptionEventArgs rather than throwing them to the
		/// caller.
		/// </summary>
		event EventHandler<UnhandledExceptionEventArgs> UnhandledExceptionEvent;
		event EventHandler EventDeviceRemove;
		event EventHandler EventDeviceReconnect;
	}
}
