/*
 * Declares P/Invoke bindings into the native camera library, plus a block of named integer and
 * flag constants passed to or compared with those calls. Every extern returns an int status, which
 * callers compare with Success and Failure. InitCamera writes a camera handle into its ref
 * argument, and the other calls take that handle as their first argument until ExitCamera is
 * called with it. Results come back through out and ref parameters, marshalled by value, or
 * through raw IntPtr buffers that the caller lays out itself.
 */
using System;
using System.Runtime.InteropServices;

namespace UeyeCamera
{
    static class UeyeApi
    {
        /// <summary>
        /// The runtime resolves this name the first time any extern below is called, not at
        /// startup, so a missing library only shows up as DllNotFoundException on that first call.
        /// </summary>
        public const string LibraryName = "libueye_api.so";

        public const int Value0          = 0;
        public const int Value1          = 1;
        public const int Value2          = 2;
        public const int Value3          = 3;
        public const int Level1          = 1;
        public const int Level2          = 2;
        public const int Level3          = 3;
        public const int Value6          = 6;
        public const int Value11         = 11;
        public const int Value12         = 12;
        public const int Index1          = 1;
        /// <summary>
        /// Status values for comparing the int each extern returns.
        /// </summary>
        public const int Success         = 0;
        public const int Failure         = -1;
        public const int Value34818      = 34818;
        public const int Value34816      = 34816;
        public const int Value34820      = 34820;
        /// <summary>
        /// These five flags are distinct single bits (1, 2, 16, 32, 64), so any combination joined
        /// with | can still be told apart by masking.
        /// </summary>
        public const uint FlagOne        = 1u;
        public const uint FlagTwo        = 2u;
        public const uint FlagSixteen    = 16u;
        public const uint FlagThirtyTwo  = 32u;
        public const uint FlagSixtyFour  = 64u;
        /// <summary>
        /// Wait argument of the capture calls: return only when the call is done.
        /// </summary>
        public const int Wait            = 1;

        /// <summary>
        /// Field order and types must match the native structure exactly, because Sequential layout
        /// copies them in declaration order. With Ansi and SizeConst 32 the label takes 32 bytes
        /// inline, and the eight ints add 32 more, for 64 bytes with no padding.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public struct CameraInfo
        {
            /// <summary>
            /// ByValTStr keeps one of the 32 slots for the terminator, so at most 31 characters
            /// make the round trip. Longer text is cut off.
            /// </summary>
            [MarshalAsAttribute(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string Label;
            public int Code1;
            public int Code2;
            public int Code3;
            public int Code4;
            public int Code5;
            public int Code6;
            public int Code7;
            public int Code8;
        }

        /// <summary>
        /// The handle is passed by ref, so the native side both reads the value passed in and
        /// writes the handle back into it.
        /// </summary>
        [DllImport(LibraryName, EntryPoint = "is_InitCamera")]
        public static extern int InitCamera(ref IntPtr camera, IntPtr window);

        [DllImport(LibraryName, EntryPoint = "is_ExitCamera")]
        public static extern int ExitCamera(IntPtr camera);

        /// <summary>
        /// Nothing is marshalled for this pointer, so the caller must allocate the list buffer,
        /// fill in any header the native side expects, and free it afterwards.
        /// </summary>
        [DllImport(LibraryName, EntryPoint = "is_GetCameraList")]
        public static extern int GetCameraList(IntPtr cameraList);

        [DllImport(LibraryName, EntryPoint = "is_GetCameraInfo")]
        public static extern int GetCameraInfo(IntPtr camera, out CameraInfo info);

        /// <summary>
        /// The memory pointer and memoryId come back as a pair, and SetImageMem and FreeImageMem
        /// both take that same pair.
        /// </summary>
        [DllImport(LibraryName, EntryPoint = "is_AllocImageMem")]
        public static extern int AllocImageMem(
            IntPtr camera, int width, int height, int bitsPerPixel, out IntPtr memory, out int memoryId);

        [DllImport(LibraryName, EntryPoint = "is_SetImageMem")]
        public static extern int SetImageMem(
            IntPtr camera, IntPtr memory, int memoryId);

        [DllImport(LibraryName, EntryPoint = "is_FreeImageMem")]
        public static extern int FreeImageMem(
            IntPtr camera, IntPtr memory, int memoryId);

        [DllImport(LibraryName, EntryPoint = "is_CaptureVideo")]
        public static extern int CaptureVideo(
            IntPtr camera, int wait);

        [DllImport(LibraryName, EntryPoint = "is_StopLiveVideo")]
        public static extern int StopLiveVideo(
            IntPtr camera, int wait);

        /// <summary>
        /// Both doubles are passed by ref, so the native call can read them as inputs and overwrite
        /// them with results.
        /// </summary>
        [DllImport(LibraryName, EntryPoint = "is_SetAutoParameter")]
        public static extern int SetAutoParameter(
            IntPtr camera, int parameter, ref double value1, ref double value2);

        [DllImport(LibraryName, EntryPoint = "is_SetColorMode")]
        public static extern int SetColorMode(
            IntPtr camera, int mode);

        [DllImport(LibraryName, EntryPoint = "is_SetRopEffect")]
        public static extern int SetRopEffect(
            IntPtr camera, uint effect, uint parameter, uint reserved);

        [DllImport(LibraryName, EntryPoint = "is_GetRopEffect")]
        public static extern int GetRopEffect(
            IntPtr camera, out uint effect);

        /// <summary>
        /// Only one double is passed by ref here, so the buffer the native side sees behind
        /// parameter is 8 bytes, and size should describe that.
        /// </summary>
        [DllImport(LibraryName, EntryPoint = "is_Exposure")]
        public static extern int Exposure(
            IntPtr camera, int command, ref double parameter, int size);

        [DllImport(LibraryName, EntryPoint = "is_SetHardwareGain")]
        public static extern int SetHardwareGain(
            IntPtr camera, int master, int red, int green, int blue);

        [DllImport(LibraryName, EntryPoint = "is_GetHardwareGain")]
        public static extern int GetHardwareGain(
            IntPtr camera, out int master, out int red, out int green, out int blue);

        /// <summary>
        /// The rate actually applied comes back in newFrameRate and can differ from the one
        /// requested, so read the out value rather than the argument.
        /// </summary>
        [DllImport(LibraryName, EntryPoint = "is_SetFrameRate")]
        public static extern int SetFrameRate(
            IntPtr camera, double frameRate, out double newFrameRate);

        [DllImport(LibraryName, EntryPoint = "is_GetFrameRateRange")]
        public static extern int GetFrameRateRange(
            IntPtr camera, out double minimum, out double maximum);

        [DllImport(LibraryName, EntryPoint = "is_GetPixelClockRange")]
        public static extern int GetPixelClockRange(
            IntPtr camera, out int minimum, out int maximum);

        [DllImport(LibraryName, EntryPoint = "is_SetPixelClock")]
        public static extern int SetPixelClock(
            IntPtr camera, int clock);

        [DllImport(LibraryName, EntryPoint = "is_GetPixelClock")]
        public static extern int GetPixelClock(
            IntPtr camera, out int clock);

        [DllImport(LibraryName, EntryPoint = "is_EnableEvent")]
        public static extern int EnableEvent(
            IntPtr camera, int eventId);

        [DllImport(LibraryName, EntryPoint = "is_WaitEvent")]
        public static extern int WaitEvent(
            IntPtr camera, int eventId, int timeout);

        [DllImport(LibraryName, EntryPoint = "is_FreezeVideo")]
        public static extern int FreezeVideo(
            IntPtr camera, int wait);

        [DllImport(LibraryName, EntryPoint = "is_EnableAutoExit")]
        public static extern int EnableAutoExit(
            IntPtr camera, int enable);

        [DllImport(LibraryName, EntryPoint = "is_SetSensorConfiguration")]
        public static extern int SetSensorConfiguration(
            IntPtr camera, int scaling, int formatId, int subSampling, int binning);

        /// <summary>
        /// As with SetFrameRate, newExposure reports the exposure actually set.
        /// </summary>
        [DllImport(LibraryName, EntryPoint = "is_SetExposureTime")]
        public static extern int SetExposureTime(
            IntPtr camera, double exposure, out double newExposure);
    }
}
