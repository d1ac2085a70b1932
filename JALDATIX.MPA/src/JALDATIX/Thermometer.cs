/*
 * Reads a single temperature from a thermometer probe and offers a Celsius-to-Fahrenheit
 * conversion; writing calibration offsets is not supported.
 */
using System;

namespace JALDATIX
{
    /// <summary>
    /// A temperature sensing thermometer probe
    /// </summary>
    public class Thermometer : GenericSimpleProbe, ISimpleProbe
    {
        #region Constructors

        internal Thermometer(CKPort port, Int32 typeId,
                             String name, String sn, String version, Byte address)
            : base(port, typeId, name, sn, version, address)
        {
            // Unlike the continuous probes, this one takes single readings, triggered by reed
            // switch or application, at most once per second.
            IsContinuousMeasurement = false;
            UsedTriggerMode         = TriggerMode.ReedswitchAndApplication;
            MeasurementMinInterval  = TimeSpan.FromSeconds(1);
        }

        #endregion

        private Boolean _WriteCalibrationDataPending;
        public Boolean  WriteCalibrationDataPending
        {
            get { return _WriteCalibrationDataPending;}
            set { _WriteCalibrationDataPending = value;}
        }

        /// <summary>
        /// Reads Temperature
        /// </summary>
        public ProbeMeasureValue ReadMeasureValue()
        {
            // The 0xB1 reply holds the status in byte 1 and a two-byte value in bytes 2-3, divided
            // by 100, so a decoded 2150 gives 21.5 °C.
            Byte[] rspBuf = GetPort().DoCommand(4,
                                             new Byte[] { 0xB1 });
            ProbeState ps = new ProbeState(rspBuf[1]);
            Double temperature = Util.IntFromTwoByte(rspBuf[2], rspBuf[3]) / 100.0; // C
            return new ProbeMeasureValue(ps, new Double[] { temperature });
        }

        public ProbeState WriteCalibrationOffset()
        {
            // Calibration offsets cannot be written to this probe, so every call throws.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Converts Celsius into Fahrenheit
        /// </summary>
        public static void CelsiusToFahrenheit(double celsius, out double fahrenheit)
        {
            try
            {
                // For 37 °C: 37 * 9 / 5 + 32 = 98.6 °F.
                fahrenheit = (celsius * 9.0 / 5.0) + 32.0;
            }
            catch (Exception ex) { throw new Exception(ex.Message + ex.StackTrace); }
        }
    }
}
