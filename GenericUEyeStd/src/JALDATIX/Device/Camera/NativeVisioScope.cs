/*
 * Declares a concrete native camera class that adds nothing, so all of its behavior comes from
 * NativeUEye.
 */
using JALDATIX.Device.Camera.UEye;
using GenericCameraStd;
using GenericCameraStd.Dongle;
using uEye;
using uEye.Types;

namespace JALDATIX.Device.Camera
{
    public class NativeVisioScope : NativeUEye
    {
        #region Konstruktor

        public NativeVisioScope ()
        {

        }

        #endregion Konstruktor
    }
}
