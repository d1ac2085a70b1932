/*
 * Wraps a probe that reports melanin and erythema readings. The constructor sets single-shot
 * measurement triggered by reed switch or application. ReadMeasureValue decodes a six-byte 0xB1
 * reply into two values and rescales them in some configurations. Codes 10 and 11 map to specific
 * texts, and any other code goes to the base class.
 */
using App.Resources;
using System;

namespace JALDATIX
{
    public class Mexameter : GenericSimpleProbe, ISimpleProbe
    {
        bool _writeCalibrationDataPending = false;

        internal Mexameter(CKPort port, int typeId, string name, string sn, string version, byte address) : base(port, typeId, name, sn, version, address)
        {
            this.IsContinuousMeasurement = false;
            this.UsedTriggerMode = TriggerMode.ReedswitchAndApplication;
        }

        public bool WriteCalibrationDataPending
        {
            get { return _writeCalibrationDataPending; }
            set { _writeCalibrationDataPending = value; }
        }

        public ProbeMeasureValue ReadMeasureValue()
        {
            byte[] bytes = GetPort().DoCommand(6, new byte[] { 0xB1 });
            ProbeState pState = new ProbeState(bytes[1]);
            double melaninValue = Util.IntFromTwoByte(bytes[2], bytes[3]);
            double erythemaValue = Util.IntFromTwoByte(bytes[4], bytes[5]);

            // Rescaling happens only when Factory.mode cast to int is 0 or Probe.TypeId is 19.
            // Util.LinearInterPolation gets 0, 0, 990, 99 for melanin and 0, 0, 800, 99 for
            // erythema, and each result is rounded and then limited by Util.Clamp with bounds 0.0
            // and 99.0.
            if ((int)Factory.mode == 0 || Probe.TypeId == 19)
            {
                melaninValue = Util.LinearInterPolation(0, 0, 990, 99, melaninValue);
                melaninValue = Util.Clamp(0.0, 99.0, Math.Round(melaninValue));
                erythemaValue = Util.LinearInterPolation(0, 0, 800, 99, erythemaValue);
                erythemaValue = Util.Clamp(0.0, 99.0, Math.Round(erythemaValue));
            }

            // This check applies in every mode, so unscaled raw values below zero also become 0.
            if (melaninValue < 0)
                melaninValue = 0;
            if (erythemaValue < 0)
                erythemaValue = 0;

            return new ProbeMeasureValue(pState, melaninValue, erythemaValue);
        }

        public ProbeState WriteCalibrationOffset()
        {
            throw new NotSupportedException();
        }
        protected override string ErrorMessage(int code)
        {
            if (code == 10)
                return StringTable.Text348();
            else if (code == 11)
                return StringTable.Text280();
            else
                return base.ErrorMessage(code);
        }
    }
}
