/*
 * Constant message texts for failures while finding, opening and preparing a uEye camera; being
 * const, each text is copied into the code that uses it within this assembly.
 */
namespace JALDATIX.Device.Camera.Resources
{
    internal static class Strings
    {
        /// <summary>
        /// Needs two format arguments: the installed API version as {0} and the required one as
        /// {1}.
        /// </summary>
        internal const string UeyeApiVersionError = "The installed uEye API version {0} is lower than the required version {1}.";
        internal const string WrongCameraInfoType = "The camera info is not of the type CameraInfoUEye.";
        internal const string UeyeModelNotSupported = "This uEye camera model is not supported.";
        internal const string InitializingFailedBecause = "Initializing the camera failed because it could not be opened.";
        internal const string MemoryAllocationFailed = "Allocating the image memory of the camera failed.";
        internal const string EEpromValidationFailed = "The camera's EEPROM holds no valid calibration data.";
        internal const string ListingAvailableCamerasFailed = "Listing the available uEye cameras failed.";
    }
}
