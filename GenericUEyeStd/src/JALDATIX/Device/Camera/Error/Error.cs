/*
 * Holds two fixed English exception messages, for frame processing and for camera loading
 * failures.
 */
namespace JALDATIX.Device.Camera.Error
{
    internal static class Error
    {
        internal const string TransitionError = "An error occurred while the camera processed a frame.";
        internal const string LoadingFailedBecause = "Loading the camera failed because of the inner error.";
    }
}
