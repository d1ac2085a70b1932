/*
 * Wraps a pH probe. ReadMeasureValue decodes a four-byte 0xB1 reply. Calibration takes two steps:
 * SetCalibrationData stores a target pH and raises WriteCalibrationDataPending, and
 * WriteCalibration then sends it with command byte 0xB2. Codes 10 to 16 map to specific texts.
 */
using App.Resources;
using System;

namespace JALDATIX
{
    public class Phmeter : GenericSimpleProbe, ISimpleProbe
    {
        bool _writeCalibrationDataPending = false;
        /// <summary>
        /// Stays null until SetCalibrationData is called, and while it is null WriteCalibration
        /// returns null without sending anything.
        /// </summary>
        int? _calibrationDataPH = null;

        internal Phmeter(CKPort port, int typeId, string name, string sn, string version, byte address) : base(port, typeId, name, sn, version, address)
        {
            this.IsContinuousMeasurement = false;
            this.UsedTriggerMode = TriggerMode.ReedswitchAndApplication;
            this.MeasurementMinInterval = TimeSpan.FromSeconds(1.0);
        }

        public bool WriteCalibrationDataPending
        {
            get { return _writeCalibrationDataPending; }
            set { _writeCalibrationDataPending = value; }
        }
        public ProbeMeasureValue ReadMeasureValue()
        {
            byte[] bytes = GetPort().DoCommand(4, new byte[] { 0xB1 });
            ProbeState pState = new ProbeState(bytes[1]);
            int rawValue = Util.IntFromTwoByte(bytes[2], bytes[3]);
            // The raw count is in hundredths, so 725 gives a pH of 7.25.
            double ph = 0.01 * rawValue;
            return new ProbeMeasureValue(pState, ph);
        }
        public void SetCalibrationData(int pHValue)
        {
            _calibrationDataPH = pHValue;
            this.WriteCalibrationDataPending = true;
        }
        public ProbeMeasureValue WriteCalibration()
        {
            if (!_calibrationDataPH.HasValue)
                return null;
            // The whole-number pH is sent in hundredths, so 7 goes out as 700 split into two
            // bytes.
            byte[] valueBytes = Util.TwoBytesFromInt(_calibrationDataPH.Value * 100);
            byte[] bytes = GetPort().DoCommand(8, new byte[] { 0xB2, valueBytes[0], valueBytes[1] });
            // Both returned pH values, at bytes 4–5 and 6–7, are in tenths, unlike the hundredths
            // of a normal reading, and the status is at byte 1. Neither the stored value nor the
            // pending flag is reset here.
            double pHValueWrong = Util.IntFromTwoByte(bytes[4], bytes[5])/ 10.0;
            double pHValueCorrect = Util.IntFromTwoByte(bytes[6], bytes[7])/ 10.0;
            return new ProbeMeasureValue(new ProbeState(bytes[1]), pHValueWrong, pHValueCorrect);
        }

        public ProbeState WriteCalibrationOffset()
        {
            throw new NotSupportedException();
        }
        protected override string ErrorMessage(int code)
        {
            if (code == 10)
                return StringTable.Text328();
            else if (code == 11)
                return StringTable.Text329();
            else if (code == 12)
                return StringTable.Text349();
            else if (code == 13)
                return StringTable.Text350();
            else if (code == 14)
                return StringTable.Text351();
            else if (code == 15)
                return StringTable.Text352();
            else if (code == 16)
                return StringTable.Text353();
            else
                return base.ErrorMessage(code);
        }
    }
}
