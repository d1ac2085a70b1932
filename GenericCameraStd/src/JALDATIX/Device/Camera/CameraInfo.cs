namespace JALDATIX.Device.Camera
{
    /// <summary>
    /// Camera infos
    /// </summary>
    public class CameraInfo
    {
        /// <summary>
        /// Camera type
        /// </summary>
        public CKCameraType CameraType { get; set; }

        /// <summary>
        /// Serial number
        /// </summary>
        public string SerialNumber { get; set; }
    }
}
