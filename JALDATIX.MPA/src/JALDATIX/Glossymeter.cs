/*
 * Wraps a gloss-measuring probe on a CKPort. The constructor sets single-shot measurement,
 * triggered by reed switch or application, with at least one second between readings.
 * ReadMeasureValue sends command byte 0xB1 and decodes the reply into a ProbeMeasureValue holding
 * three numbers. Device error codes 10 and 11 get their own texts, and any other code goes to the
 * base class.
 */
using App.Resources;
using System;

namespace JALDATIX
{
    public class Glossymeter : GenericSimpleProbe, ISimpleProbe
    {
        bool _writeCalibrationDataPending = false;

        internal Glossymeter(CKPort port, int typeId, string name, string sn, string version, byte address) : base(port, typeId, name, sn, version, address)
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
            ProbeState pState = null;
            double gloss = 0.0;
            double second = 0.0;
            double third = 0.0;

            // With a null or empty Version no command is sent, and the result carries a null state
            // and three zeros.
            if (!string.IsNullOrEmpty(Version))
            {
                // Reply length and scaling depend on Version. Any other value reads a six-byte
                // reply with two unscaled values, and the third stays 0.0. The matching value
                // reads eight bytes scaled by 0.01, 0.1 and 0.01, so a raw gloss of 1234 becomes
                // 12.34.
                if (Version != StringTable.Text335())
                {
                    byte[] bytes = GetPort().DoCommand(6, new byte[] { 0xB1 });
                    pState = new ProbeState(bytes[1]);
                    gloss = Util.IntFromTwoByte(bytes[2], bytes[3]);
                    second = Util.IntFromTwoByte(bytes[4], bytes[5]);
                }
                else
                {
                    byte[] bytes = GetPort().DoCommand(8, new byte[] { 0xB1 });
                    pState = new ProbeState(bytes[1]);
                    gloss = Util.IntFromTwoByte(bytes[2], bytes[3]) * 0.01;
                    second = Util.IntFromTwoByte(bytes[4], bytes[5]) * 0.1;
                    third = Util.IntFromTwoByte(bytes[6], bytes[7]) * 0.01;
                }
            }

            return new ProbeMeasureValue(pState, gloss, second, third);
        }

        public ProbeState WriteCalibrationOffset()
        {
            throw new NotSupportedException();
        }

        protected override string ErrorMessage(int code)
        {
            if (code == 10)
                return StringTable.Text336();
            else if (code == 11)
                return StringTable.Text337();
            else
                return base.ErrorMessage(code);
        }
    }
}
