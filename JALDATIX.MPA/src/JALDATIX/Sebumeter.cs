/*
 * Reads a Sebumeter probe: it starts the timer and reads one two-byte measured value. In Raw mode
 * it sends 0xB3 before the read, and when Factory.mode is 0 it rescales the value to a 0..99
 * range. Error codes 10 and 11 get their own texts.
 */
using System;
using App.Resources;

namespace JALDATIX
{
    public class Sebumeter : Probe
    {
        public enum SebumeterMeasurementMode
        {
            RelativeToZeroReference = 0x00, // nicht empfohlen: Die aktuell gemessenen Werte sind relativ zum zuletzt gespeicherten Offset.
            Raw = 0x01,                 // Empfohlen: Die aktuell gemessenen Werte sind relativ zum eingestellten internen Referenzwert, d.h. bei 0 ist der Nullabgleich notwendig.
        }
        SebumeterMeasurementMode _currentMeasurementMode = SebumeterMeasurementMode.RelativeToZeroReference;
        int _maxticks = 30;
        internal Sebumeter(CKPort port, int typeId, string name, string sn, string version, byte address) :
            base(port, typeId, name, sn, version, address)
        {
        }
        /// <summary>
        /// The value is stored exactly as given, with no range check.
        /// </summary>
        public int MaxTicks { get { return this._maxticks; } set { this._maxticks = value; } }
        public ProbeState StartTimer()
        {
            return new ProbeState(this.GetPort().DoCommand(2, new byte[] { 0xB2 })[1]);
        }
        public SebumeterMeasurementMode CurrentMeasurementMode { get { return _currentMeasurementMode; } set { _currentMeasurementMode = value; } }
        public ProbeMeasureValue ReadMeasureValue()
        {
            byte b;
            // In Raw mode the 0xB3 command goes out before every 0xB1 read.
            if (this.CurrentMeasurementMode == SebumeterMeasurementMode.Raw)
                b = this.GetPort().DoCommand(2, new byte[] { 0xB3 })[1];
            byte[] ba = this.GetPort().DoCommand(4, new byte[] { 0xB1 });

            ProbeState ps = new ProbeState(ba[1]);
            Double d = Util.IntFromTwoByte(ba[2], ba[3]);

            // The raw count is mapped from the end points 0 and 320 onto 0 and 99, then rounded
            // and clamped, so a count of 400 yields 99 rather than about 124.
            if ((int)Factory.mode == 0)
            {
                // Type: Sebumeter SM 815
                d = Util.LinearInterPolation(0, 0.0, 320.0, 99.0, d);
                d = Util.Clamp(0.0, 99.0, Math.Round(d));
            }
            return new ProbeMeasureValue(ps, new double[1] { d });
        }

        /// <summary>
        /// Codes 10 and 11 have their own texts, and all other codes fall through to the base
        /// texts.
        /// </summary>
        protected override string ErrorMessage(int code)
        {
            switch (code)
            {
                case 10: return StringTable.Text277();
                case 11: return StringTable.Text278();
                default: return base.ErrorMessage(code);
            }
        }
    }
}
