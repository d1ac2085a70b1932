/*
 * Wraps an indentation-depth probe whose readings are single-shot, triggered only by the reed
 * switch and at least one second apart. ReadMeasureValue turns a four-byte 0xB1 reply into one
 * depth value. Codes 10, 11, 20 and 25 get specific texts.
 */
using App.Resources;
using System;

namespace JALDATIX
{
    public class Indentometer : GenericSimpleProbe, ISimpleProbe  
    {
        bool _writeCalibrationDataPending = false;

        internal Indentometer(CKPort port, int typeId, string name, string sn, string version, byte address) : base(port, typeId, name, sn, version, address)
        {
            this.IsContinuousMeasurement = false;
            this.UsedTriggerMode = TriggerMode.Reedswitch;
            this.MeasurementMinInterval = TimeSpan.FromSeconds(1.0);
        }

        public bool WriteCalibrationDataPending
        {
            get { return _writeCalibrationDataPending; }
            set { _writeCalibrationDataPending = value; }
        }
        public ProbeMeasureValue ReadMeasureValue()
        {
            // Byte 1 of the reply is the status byte, and bytes 2 and 3 hold the raw depth.
            byte[] bytes = GetPort().DoCommand(4, new byte[] { 0xB1 });
            ProbeState pState = new ProbeState(bytes[1]);
            // The raw count is divided by 10000, so 2500 gives 0.25, and the following check turns
            // any negative result into 0.0.
            double depth = Util.IntFromTwoByte(bytes[2], bytes[3])/10000.0;
            if (depth<0)
                depth = 0.0;
            return new ProbeMeasureValue(pState, depth);
        }

        public ProbeState WriteCalibrationOffset()
        {
            throw new NotSupportedException();
        }
        protected override string ErrorMessage(int code)
        {
            if (code == 10)
                return StringTable.Text338();
            else if (code == 11)
                return StringTable.Text339();
            else if (code == 20)
                return StringTable.Text340();
            else if (code == 25)
                return StringTable.Text066();
            else
                return base.ErrorMessage(code);
        }
    }
}
