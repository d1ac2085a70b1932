using System;

namespace JALDATIX.Device.Camera.UEye
{
    /// <summary>
    /// Licence check made when a hand camera opens: without the dongle the camera is refused.
    /// </summary>
    public class Dongle
    {
        public Dongle(uEye.I2C i2c, int firmwareSubversion)
        {
            if (!new GenericCameraStd.Dongle.Dongle().btnReadActiveCode_Click(0))
                throw new Exception(CameraResources.Exception_NoValidDongleFound);
        }
    }
}
