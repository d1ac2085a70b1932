/*
 * Detects and opens Visioline uEye cameras. Open skips the base open and calls openGenericUEyeCam.
 * That method checks the API version, initializes the camera by device ID and checks the
 * persistent-memory block. It picks the serial number from the firmware version, allocates image
 * memory, starts capture and applies lens and gain factory values. DetectCameras test-opens each
 * listed camera whose model is accepted and reports those whose init does not throw.
 */
using JALDATIX.Device.Camera.UEye;
using GenericCameraStd;
using GenericCameraStd.Dongle;
using System;
using System.Collections.Generic;
using System.Linq;
using uEye;
using uEye.Types;

namespace JALDATIX.Device.Camera
{
    public class Visioline : GenericUEye
    {
        #region Konstruktor

        /// <summary>
        /// Creates the camera object.
        /// </summary>
        public Visioline ()
        {
            try
            {
                _PendingMode = OnFrameMode.None;
                // No accepted camera-type list is set here, unlike the other model classes shown.
                _AcceptedUEyeModels = JALDATIX.Device.Camera.UEye.Constants.AcceptedUEyeModelsVisioline;

                _MasterGainScaled_FactoryValue_Supported = true;
                _MasterGainFactor_FactoryValue_Supported = true;

                cam = new uEye.Camera ();
                cam.RopEffect.Set (uEye.Defines.RopEffectMode.UpDown | uEye.Defines.RopEffectMode.LeftRight, true);

                cam.EventFrame += onFrameEvent;
                cam.EventDeviceRemove += new EventHandler (Cam_EventDeviceRemove);
                cam.EventDeviceReconnect += new EventHandler (Cam_EventDeviceReconnect);
            }
            catch ( Exception )
            {
                throw;
            }
        }

        #endregion Konstruktor

        #region Methoden

        public override double NormImageWidth_mm
        {
            get { return 8; }
        }

        public override double NormImageHeight_mm
        {
            get { return 8; }
        }

        /// <summary>
        /// Opens the camera object
        /// </summary>
        /// <param name="cameraInfo"></param>
        public override void Open (CameraInfo cameraInfo)
        {
            try
            {
                openGenericUEyeCam (cameraInfo);
            }
            catch ( Exception )
            {
                throw;
            }
        }

        /// <summary>
        /// Returns a list with camera-informations of all connected uEye Visioline cameras.
        /// </summary>
        /// <returns></returns>
        public override IEnumerable<CameraInfo> DetectCameras ()
        {
            uEye.Types.CameraInformation[] cameras;
            // Any status other than Success ends detection with an exception.
            if ( uEye.Info.Camera.GetCameraList (out cameras) != uEye.Defines.Status.Success )
                throw new Exception (CameraResources.Exception_CouldntGetAListOfConnectedUEyeCameras);

            List<CameraInfoUEye> allefunktionierenden = new List<CameraInfoUEye> ();
            foreach ( uEye.Types.CameraInformation ci in cameras )
            {
                // Filters on the shared Constants.AcceptedUEyeModels list, not on this instance's
                // _AcceptedUEyeModels.
                if ( Constants.AcceptedUEyeModels.Contains (ci.Model) )
                {
                    try
                    {
                        uEye.Camera cam = new uEye.Camera ();
                        // Uses the device ID with bit 32768 set, the same form openGenericUEyeCam
                        // uses. A camera whose init throws is silently left out of the result.
                        cam.Init ((int)(ci.DeviceID | 32768));

                        allefunktionierenden.Add( new CameraInfoUEye (ci)
                        {
                            CameraType = CKCameraType.LiveStream_Visioline,
                            SerialNumber = ci.SerialNumber
                        });
                        // The probe connection is closed again; Open later initializes this
                        // instance's own cam.
                        cam.Exit ();
                    }
                    catch ( Exception )
                    {

                    }
                }
            }

            return allefunktionierenden;
        }

        /// <summary>
        /// Reads the factory value of the master gain scale of the camara.
        /// </summary>
        /// <returns></returns>
        protected override byte tryReadCaliMasterGainScaled ()
        {
            try
            {
                return EEPROM_ReadByte (10);
            }
            catch (Exception )
            {
                throw;
            }
        }

        private void openGenericUEyeCam (CameraInfo cameraInfo)
        {
            Version requiredVersion = Constants.RequiredUEyeAPIVersion;
            Version version;
            uEye.Info.System.GetApiVersion (out version);
            // Rejects an installed API older than Constants.RequiredUEyeAPIVersion.
            if ( version.CompareTo (requiredVersion) < 0 ) throw new Exception (string.Format (CameraResources.Exception_TheInstalledVersionOfUEyeAPIIsLower0Than1, version, requiredVersion));
            // This is an exact type comparison, so a subclass of CameraInfoUEye is rejected as
            // well.
            if ( cameraInfo.GetType() != typeof (CameraInfoUEye)) throw new Exception (CameraResources.Exception_TheSpecifiedDeviceInfoIsntOfTheTypeOfCameraInfoUEye);

            uEye.Types.CameraInformation info = ((CameraInfoUEye)cameraInfo).UEyeCameraInformation;
            try
            {
                uEye.Defines.Status status;
                status = uEye.Defines.Status.NoSuccess;
                status = cam.Init ((int)(info.DeviceID | 32768));

                uint offset = 0x00;
                byte[] data;
                cam.PersistentMemory.Read (out data, offset);

                if ( data != null && data.Length == 64 )
                {
                    // Suppose the block is 64 bytes, byte 57 is not 86 and the model is not
                    // accepted. The camera is then closed and the method returns without an
                    // exception, leaving it unopened.
                    if ( data[57] != 86 && !_AcceptedUEyeModels.Contains (info.Model) ) { status = cam.Exit (); return; }
                    Data = data;
                }

                bool initFailed = false;
                if ( status == uEye.Defines.Status.Success )
                {
                    FWSubversion = I2C_GetFirmwareSubVersion ();
                    uEye.I2C i2c = new uEye.I2C (cam);
                    GenericCameraStd.Dongle.Dongle dongle = new GenericCameraStd.Dongle.Dongle ();
                    FWMajorVersion = getMajorVersion ();

                    // Firmware 2.29 keeps the uEye serial. Firmware 2.30 or any major version
                    // above 2 uses the serial read over I2C.
                    if ( FWMajorVersion == 2 && FWSubversion >= 30 || FWMajorVersion > 2 )
                    {
                        info.SerialNumber = I2C_GetCKSerialNumber ();
                    }
                }
                else
                {
                    initFailed = true;
                }

                // A failed init throws only when the camera is also not open.
                if ( !cam.IsOpened )
                {
                    if ( initFailed ) throw new Exception (CameraResources.Exception_InitOfUEyeCameraFailed + Environment.NewLine);
                }

                int memID;
                status = cam.Memory.Allocate (out memID, true);
                if ( status != uEye.Defines.Status.Success ) 
                {
                    throw new Exception (CameraResources.Exception_MemoryAllocationForUEyeCameraImageFailed);
                }

                status = cam.Acquisition.Capture ();

                // The serial chosen above is written back into the caller's cameraInfo before it
                // is stored.
                cameraInfo.SerialNumber = info.SerialNumber;
                _CamInfo = cameraInfo;

                try
                {
                    if ( eepromDataIsValid () )
                    {
                        if ( LenseAdjust_Supported ) LenseAdjust = LenseAdjust_MinValue;
                    }
                    else
                    {
                        // Without valid calibration data, only the LiveStream_Visioline type may
                        // stay open. Other types close the camera and throw.
                        if ( cameraInfo.CameraType != CKCameraType.LiveStream_Visioline )
                        {
                            cam.Exit ();
                            throw new Exception (CameraResources.Exception_DeviceHaveNoValidCalibrationData);
                        }
                    }

                    if ( MasterGainScaled_Supported )
                    {
                        if ( MasterGainScaled_FactoryValue_Supported )
                        {
                            // The EEPROM value is written to the camera first. The stored factory
                            // value is what the property reads back afterwards.
                            MasterGainScaled = tryReadCaliMasterGainScaled ();
                            _MasterGainScaled_FactoryValue = MasterGainScaled;
                        }
                        if ( MasterGainFactor_FactoryValue_Supported )
                        {
                            // The factor's factory value is the camera's current factor after the
                            // scaled gain was applied.
                            _MasterGainFactor_FactoryValue = MasterGainFactor;
                        }
                    }

                    if ( BlackLevel_FactoryValue_Supported && BlackLevel_Supported )
                    {
                        // Black level follows the same write-then-read-back pattern, only when
                        // both flags are set.
                        BlackLevel = tryReadCaliBlackLevel ();
                        _BlackLevel_FactoryValue = BlackLevel;
                    }
                }
                catch ( Exception )
                {
                    throw;
                }
            }
            catch ( Exception )
            {
                throw;
            }
        }

        private bool eepromDataIsValid ()
        {
            byte[] data;
            uEye.Defines.Status statusRet = cam.PersistentMemory.Read (out data, 0);
            // Data is assigned before the status check, so it holds the read result even when the
            // exception below follows.
            Data = data;
            if ( statusRet != 0 ) throw new Exception (statusRet.ToString ());
            // Valid only when the first two bytes are 0x43 and 0x4b.
            if ( data[0x00] == 0x43 && data[0x01] == 0x4b ) // JALDATIX
                return true;
            else return false;
        }

        #endregion Methoden
    }
}
