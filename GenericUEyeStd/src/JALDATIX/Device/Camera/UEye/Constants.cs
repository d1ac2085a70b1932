using System;
using System.Collections.Generic;
using System.Linq;

namespace JALDATIX.Device.Camera.UEye
{
    /// <summary>
    /// The uEye models each hand camera accepts, and the camera type its detected cameras get.
    /// </summary>
    public static class Constants
    {
        public static readonly Version RequiredUEyeAPIVersion = new Version(4, 90);

        public static readonly List<string> AcceptedUEyeModelsVisioScope = new List<string> { "VisioScope" };
        public static readonly List<string> AcceptedUEyeModelsVisiopor = new List<string> { "Visiopor" };
        public static readonly List<string> AcceptedUEyeModelsNortaLix = new List<string> { "NortaLix" };
        public static readonly List<string> AcceptedUEyeModelsVisioline = new List<string> { "Visioline" };
        public static readonly List<string> AcceptedUEyeModelsVisioScanLiquidLense = new List<string> { "VisioScan" };

        /// <summary>
        /// Every model of the lists above.
        /// </summary>
        public static readonly List<string> AcceptedUEyeModels = AcceptedUEyeModelsVisioScope.Concat(AcceptedUEyeModelsVisiopor)
            .Concat(AcceptedUEyeModelsNortaLix).Concat(AcceptedUEyeModelsVisioline).Concat(AcceptedUEyeModelsVisioScanLiquidLense).ToList();

        public static readonly List<CKCameraType> AcceptedCKCameraTypesVisioScope = new List<CKCameraType> { CKCameraType.VisioScope };
        public static readonly List<CKCameraType> AcceptedCKCameraTypesVisiopor = new List<CKCameraType> { CKCameraType.Visiopor };
        public static readonly List<CKCameraType> AcceptedCKCameraTypesNortaLix = new List<CKCameraType> { CKCameraType.NortaLix };
        /// <summary>
        /// Unknown as in DandruffMeter's detection: such a camera opens without valid calibration data.
        /// </summary>
        public static readonly List<CKCameraType> AcceptedCKCameraTypesVisioScanLiquidLense = new List<CKCameraType> { CKCameraType.Unknown };
    }
}
