/*
 * Constant exception texts for the uEye hand-camera code, read by name where exceptions are
 * thrown, as Dongle does when its licence check fails.
 */
namespace JALDATIX.Device.Camera.UEye
{
    internal static class CameraResources
    {
        internal const string Exception_CouldntGetAListOfConnectedUEyeCameras = "Couldn't get a list of the connected uEye cameras.";
        /// <summary>
        /// Both parts are format placeholders, so the text must be formatted with the installed
        /// version first and the lower bound second.
        /// </summary>
        internal const string Exception_TheInstalledVersionOfUEyeAPIIsLower0Than1 = "The installed version of the uEye API ({0}) is lower than {1}.";
        internal const string Exception_TheSpecifiedDeviceInfoIsntOfTheTypeOfCameraInfoUEye = "The specified device info isn't of the type CameraInfoUEye.";
        internal const string Exception_InitOfUEyeCameraFailed = "Init of the uEye camera failed.";
        internal const string Exception_MemoryAllocationForUEyeCameraImageFailed = "Memory allocation for the uEye camera image failed.";
        internal const string Exception_DeviceHaveNoValidCalibrationData = "The device has no valid calibration data.";
        internal const string Exception_DuringFrameEventProcessing = "An error occurred during the frame event processing.";
        internal const string Exception_OpeningProcessForVisioScanWithLiquidLensFailed = "Opening the VisioScan with liquid lens failed.";
        /// <summary>
        /// The Dongle constructor throws a plain Exception with this text whenever
        /// btnReadActiveCode_Click(0) returns false.
        /// </summary>
        internal const string Exception_NoValidDongleFound = "No valid dongle was found.";
        internal const string Exception_NoPixelClockDeliveredAFrame = "No pixel clock delivered a frame within the timeout.";
    }
}
