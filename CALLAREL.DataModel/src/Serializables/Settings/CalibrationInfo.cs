/*
 * Records one calibration result for a device serial number and time as a plain settable data
 * holder.
 */
using System;

using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.DataModel.Serializables.Settings.Base;

namespace CALLAREL.DataModel.Serializables.Settings
{
    [Serializable]
    public class CalibrationInfo
    {
        public string DeviceSerialNumber { get; set; }

        public DateTime CalibrationTime { get; set; }

        public CalibrationResult CalibrationResult { get; set; }
    }
}
