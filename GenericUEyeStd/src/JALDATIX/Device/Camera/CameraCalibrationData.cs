namespace JALDATIX.Device.Camera
{
    /// <summary>
    /// Factory calibration of a hand camera for visible light.
    /// </summary>
    public struct CameraCalibrationData
    {
        public int MasterGainScaledVIS;
        public int BlackLevelOffsetVIS;
    }
}
