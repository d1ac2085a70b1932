/*
 * Sets up a NortaLix camera on top of VisioScope. After the VisioScope constructor has run, it
 * swaps in the NortaLix model and camera-type lists and creates its own uEye.Camera, mirrored on
 * both axes. It also wires the frame, removal and reconnect handlers. Opening, the 8 x 8 mm norm
 * image size and the master-gain factory byte at EEPROM address 10 match VisioScope.
 */
using JALDATIX.Device.Camera.UEye;
using GenericCameraStd;
using GenericCameraStd.Dongle;
using System;
using uEye;
using uEye.Types;

namespace JALDATIX.Device.Camera
{
    public class NortaLix : VisioScope
    {
        #region Konstruktor

        /// <summary>
        /// Creates the camera object.
        /// </summary>
        public NortaLix ()
        {
            try
            {
                _PendingMode = OnFrameMode.None;
                _AcceptedUEyeModels = JALDATIX.Device.Camera.UEye.Constants.AcceptedUEyeModelsNortaLix;

                _AcceptedCKCameraTypes = JALDATIX.Device.Camera.UEye.Constants.AcceptedCKCameraTypesNortaLix;

                _MasterGainScaled_FactoryValue_Supported = true;
                _MasterGainFactor_FactoryValue_Supported = true;

                // Replaces the camera object the VisioScope constructor already created and
                // subscribed. The handlers below are attached to the new instance.
                cam = new uEye.Camera ();
                // Flipping up-down and left-right together turns the image by 180 degrees.
                cam.RopEffect.Set (uEye.Defines.RopEffectMode.UpDown | uEye.Defines.RopEffectMode.LeftRight, true);

                cam.EventFrame += onFrameEvent;
                cam.EventDeviceRemove += new EventHandler (Cam_EventDeviceRemove);
                cam.EventDeviceReconnect += new EventHandler (Cam_EventDeviceReconnect);
            }
            catch ( Exception )
            {
                // throw; rethrows with the original stack trace, so this try/catch leaves behavior
                // unchanged.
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
                // Delegates to the VisioScope open path with no extra steps.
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
                // EEPROM address 10, the same byte VisioScope, Visioline and Visiopor read.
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
