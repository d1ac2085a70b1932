// Stand-in for EDSDK (the Canon camera SDK): the SDK starts, lists no camera, and every call on a camera finds no device.
using System;

/// <summary>
/// Every call returns a fixed code and touches no hardware or native library; out parameters get
/// their default values, and calls needing a camera report the device-not-found code.
/// </summary>
public enum EdsDataType : uint { }

public static class EDSDK
{
    public const uint EDS_ERR_OK = 0x00000000;
    public const uint EDS_ERR_DEVICE_NOT_FOUND = 0x00000080;
    public const uint EDS_ERR_OBJECT_NOTREADY = 0x0000A102;

    public const uint PropID_SaveTo = 1;
    public const uint PropID_Evf_Mode = 2;
    public const uint PropID_Evf_OutputDevice = 3;

    public const uint EdsSaveTo_Host = 2;

    public const uint StateEvent_All = 0;
    public const uint StateEvent_Shutdown = 1;
    public const uint StateEvent_WillSoonShutDown = 3;
    public const uint PropertyEvent_All = 0;
    public const uint PropertyEvent_PropertyChanged = 1;
    public const uint ObjectEvent_All = 0;
    public const uint ObjectEvent_DirItemCreated = 1;
    public const uint ObjectEvent_DirItemRequestTransfer = 2;

    public const uint CameraCommand_TakePicture = 0;
    public const uint CameraCommand_ExtendShutDownTimer = 1;
    public const uint CameraState_UILock = 0;

    public static class EvfOutputDevice
    {
        public const uint PC = 2;
    }

    public delegate uint EdsStateEventHandler(uint inEvent, uint inParameter, IntPtr inContext);
    public delegate uint EdsPropertyEventHandler(uint inEvent, uint inPropertyID, uint inParam, IntPtr inContext);
    public delegate uint EdsObjectEventHandler(uint inEvent, IntPtr inRef, IntPtr inContext);

    public struct EdsDeviceInfo
    {
        public string szDeviceDescription;
        public uint DeviceSubType;
    }

    public struct EdsPropertyDesc
    {
        public int NumElements;
        public int[] PropDesc;
    }

    public struct EdsDirectoryItemInfo
    {
        public uint Size;
        public int isFolder;
        public string szFileName;
    }

    public struct EdsVolumeInfo { }

    public struct EdsCapacity
    {
        public int NumberOfFreeClusters;
        public int BytesPerSector;
        public int Reset;
    }

    static uint NoDevice<T>(out T value)
    {
        value = default;
        return EDS_ERR_DEVICE_NOT_FOUND;
    }

    public static uint EdsInitializeSDK() => EDS_ERR_OK;

    public static uint EdsTerminateSDK() => EDS_ERR_OK;

    /// <summary> The list holds no camera. </summary>
    public static uint EdsGetCameraList(out IntPtr outCameraListRef)
    {
        // Gives success with a zero handle, where the SDK hands back a list reference that must be
        // released.
        outCameraListRef = IntPtr.Zero;
        return EDS_ERR_OK;
    }

    public static uint EdsGetChildCount(IntPtr inRef, out int outCount)
    {
        outCount = 0;
        return EDS_ERR_OK;
    }

    /// <summary>
    /// Always 0 here; the SDK's EdsRelease returns the remaining reference count, not an error
    /// code.
    /// </summary>
    public static uint EdsRelease(IntPtr inRef) => EDS_ERR_OK;

    public static uint EdsGetChildAtIndex(IntPtr inRef, int inIndex, out IntPtr outRef) => NoDevice(out outRef);

    public static uint EdsGetDeviceInfo(IntPtr inCameraRef, out EdsDeviceInfo outDeviceInfo) => NoDevice(out outDeviceInfo);

    public static uint EdsOpenSession(IntPtr inCameraRef) => EDS_ERR_DEVICE_NOT_FOUND;

    public static uint EdsCloseSession(IntPtr inCameraRef) => EDS_ERR_DEVICE_NOT_FOUND;

    public static uint EdsSetCameraStateEventHandler(IntPtr inCameraRef, uint inEvent, EdsStateEventHandler inStateEventHandler, IntPtr inContext) => EDS_ERR_DEVICE_NOT_FOUND;

    public static uint EdsSetPropertyEventHandler(IntPtr inCameraRef, uint inEvent, EdsPropertyEventHandler inPropertyEventHandler, IntPtr inContext) => EDS_ERR_DEVICE_NOT_FOUND;

    public static uint EdsSetObjectEventHandler(IntPtr inCameraRef, uint inEvent, EdsObjectEventHandler inObjectEventHandler, IntPtr inContext) => EDS_ERR_DEVICE_NOT_FOUND;

    public static uint EdsSendCommand(IntPtr inCameraRef, uint inCommand, int inParam) => EDS_ERR_DEVICE_NOT_FOUND;

    public static uint EdsGetPropertyData(IntPtr inRef, uint inPropertyID, int inParam, out uint outPropertyData) => NoDevice(out outPropertyData);

    public static uint EdsSetPropertyData(IntPtr inRef, uint inPropertyID, int inParam, int inPropertySize, object inPropertyData) => EDS_ERR_DEVICE_NOT_FOUND;

    public static uint EdsGetPropertySize(IntPtr inRef, uint inPropertyID, int inParam, out EdsDataType outDataType, out int outSize)
    {
        outSize = 0;
        return NoDevice(out outDataType);
    }

    public static uint EdsGetPropertyDesc(IntPtr inRef, uint inPropertyID, out EdsPropertyDesc outPropertyDesc) => NoDevice(out outPropertyDesc);

    public static uint EdsSetCapacity(IntPtr inCameraRef, EdsCapacity inCapacity) => EDS_ERR_DEVICE_NOT_FOUND;

    public static uint EdsGetVolumeInfo(IntPtr inVolumeRef, out EdsVolumeInfo outVolumeInfo) => NoDevice(out outVolumeInfo);

    public static uint EdsGetDirectoryItemInfo(IntPtr inDirItemRef, out EdsDirectoryItemInfo outDirItemInfo) => NoDevice(out outDirItemInfo);

    public static uint EdsDeleteDirectoryItem(IntPtr inDirItemRef) => EDS_ERR_DEVICE_NOT_FOUND;

    public static uint EdsDownload(IntPtr inDirItemRef, uint inReadSize, IntPtr outStream) => EDS_ERR_DEVICE_NOT_FOUND;

    public static uint EdsDownloadCancel(IntPtr inDirItemRef) => EDS_ERR_DEVICE_NOT_FOUND;

    public static uint EdsDownloadComplete(IntPtr inDirItemRef) => EDS_ERR_DEVICE_NOT_FOUND;

    /// <summary>
    /// The SDK creates memory streams without a camera, but this stub fails with the
    /// device-not-found code and a zero handle.
    /// </summary>
    public static uint EdsCreateMemoryStream(uint inBufferSize, out IntPtr outStream) => NoDevice(out outStream);

    public static uint EdsCreateMemoryStreamFromPointer(IntPtr inUserBuffer, uint inBufferSize, out IntPtr outStream) => NoDevice(out outStream);

    public static uint EdsGetPointer(IntPtr inStream, out IntPtr outPointer) => NoDevice(out outPointer);

    public static uint EdsCreateEvfImageRef(IntPtr inStreamRef, out IntPtr outEvfImageRef) => NoDevice(out outEvfImageRef);

    public static uint EdsDownloadEvfImage(IntPtr inCameraRef, IntPtr inEvfImageRef) => EDS_ERR_DEVICE_NOT_FOUND;
}
