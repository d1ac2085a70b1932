/*
 * Sets up a Visiopor camera through the managed uEye wrapper. The constructor sets the Visiopor
 * model and camera-type lists, enables the master-gain factory values and creates a camera
 * mirrored on both axes, with frame, removal and reconnect handlers. Opening goes through the
 * GenericUEye base, the norm image is 8 x 8 mm, and the master-gain factory byte comes from EEPROM
 * address 10.
 */
using JALDATIX.Device.Camera.UEye;
using GenericCameraStd;
using GenericCameraStd.Dongle;
using System;
using uEye;
using uEye.Types;

namespace JALDATIX.Device.Camera
{
    public class Visiopor : GenericUEye
    {
        #region Konstruktor

        /// <summary>
        /// Creates the camera object.
        /// </summary>
        public Visiopor ()
        {
            try
            {
                _PendingMode = OnFrameMode.None;
                _AcceptedUEyeModels = JALDATIX.Device.Camera.UEye.Constants.AcceptedUEyeModelsVisiopor;

                _AcceptedCKCameraTypes = JALDATIX.Device.Camera.UEye.Constants.AcceptedCKCameraTypesVisiopor;

                _MasterGainScaled_FactoryValue_Supported = true;
                _MasterGainFactor_FactoryValue_Supported = true;

                cam = new uEye.Camera ();
                // Flipping up-down and left-right together turns the image by 180 degrees.
                cam.RopEffect.Set (uEye.Defines.RopEffectMode.UpDown | uEye.Defines.RopEffectMode.LeftRight, true);

                cam.EventFrame += onFrameEvent;
                cam.EventDeviceRemove += new EventHandler (Cam_EventDeviceRemove);
                cam.EventDeviceReconnect += new EventHandler (Cam_EventDeviceReconnect);
            }
            catch ( Exception )
            {
                // throw; rethrows with the original stack trace, so these try/catch blocks leave
                // behavior unchanged.
                throw;
            }
        }

        #endregion Konstruktor

        #region Properties

        public override double NormImageWidth_mm
        {
            get { return 8; }
        }

        public override double NormImageHeight_mm
        {
            get { return 8; }
        }

        #endregion Properties

        #region Methoden

        /// <summary>
        /// Opens the camera object
        /// </summary>
        /// <param name="cameraInfo"></param>
        public override void Open (CameraInfo cameraInfo)
        {
            try
            {
                base.Open (cameraInfo);
            }
            catch ( Exception )
            {
                throw;
            }
        }

        /// <summary>
        /// Reads the factory value of the master gain scale of the camara.
        /// </summary>
        /// <returns></returns>
        protected override byte tryReadCaliMasterGainScaled ()
        {
            try
            {
                // EEPROM address 10 holds the master-gain factory byte for this model.
                return EEPROM_ReadByte (10);
            }
            catch ( Exception )
            {
                throw;
            }
        }

        #endregion Methoden
    }
}
