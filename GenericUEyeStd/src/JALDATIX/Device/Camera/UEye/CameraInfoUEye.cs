namespace JALDATIX.Device.Camera.UEye
{
    /// <summary>
    /// Camera infos of a uEye camera, with the uEye SDK's own description of it.
    /// </summary>
    public class CameraInfoUEye : CameraInfo
    {
        public uEye.Types.CameraInformation UEyeCameraInformation { get; private set; }

        public CameraInfoUEye(uEye.Types.CameraInformation cameraInformation)
        {
            UEyeCameraInformation = cameraInformation;
        }
    }
}
