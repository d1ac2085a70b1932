/*
 * Controls a Meibometer probe through its port: it starts the timer, sends a 0xB5 command whose
 * expected reply length grows with MaxTicks, reads a two-byte value, and supplies texts for error
 * codes 10 and 11. GetPort is hidden here by a method that returns a ProbeState, so every port
 * access in the class goes through base.GetPort().
 */
using App.Resources;

namespace JALDATIX
{
    public class Meibometer : Probe
    {
        public enum MeasurementMode
        {
            RelativeToZeroReference = 0x00,
            // nicht empfohlen: Die aktuell gemessenen Werte sind relativ zum zuletzt gespeicherten Offset.
            Raw = 0x01,      // Empfohlen: Die aktuell gemessenen Werte sind relativ zum eingestellten internen Referenzwert, d.h. bei 0 ist der Nullabgleich notwendig.
        }

        MeasurementMode _currentMeasurementMode = MeasurementMode.RelativeToZeroReference;
        int _maxticks = 30;
        internal Meibometer(CKPort port, int typeId, string name, string sn, string version, byte address) :
            base(port, typeId, name, sn, version, address)
        {
        }

        public int MaxTicks
        {
            get { return _maxticks; }
            // The value is clamped to 1..255, so 0 becomes 1 and 300 becomes 255. GetPort reads 2
            // + 3 * MaxTicks reply bytes, which is 92 for the default of 30.
            set
            {
                int tmc = value;
                if (tmc < 1) tmc = 1;
                if (tmc > 255) tmc = 255;
                _maxticks = tmc;
            }
        }

        public ProbeState StartTimer()
        {
            return new ProbeState(base.GetPort().DoCommand(2, new byte[] { 0xB2 })[1]);
        }
        public MeasurementMode CurrentMeasurementMode { get { return _currentMeasurementMode; } set { _currentMeasurementMode = value; } }
        internal new ProbeState GetPort()
        {
            return new ProbeState(base.GetPort().DoCommand(2 + _maxticks * 3, new byte[] { 0xB5 })[1]);
        }
        internal ProbeMeasureValue ReadMeasureValue()
        {
            byte[] res = base.GetPort().DoCommand(4, new byte[] { 0xB1 });
            return new ProbeMeasureValue(new ProbeState(res[1]), new double[] { Util.IntFromTwoByte(res[2], res[3]) });
        }
        protected override string ErrorMessage(int code)
        {
            // Codes 10 and 11 have probe-specific texts, and any other code is resolved by the
            // base class.
            switch (code)
            {
                case 10: return StringTable.Text277();
                case 11: return StringTable.Text278();
                default: return base.ErrorMessage(code);
            }
        }
    }
}
