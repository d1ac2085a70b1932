/*
 * Drives a Cutometer probe over its port: SetAutoMode sends 0xB2 and returns its status,
 * ReadAutoModeMeasureValue sends 0xB3 and decodes a two-byte value, ResetAutoMode sends 0xB4, and
 * ReadDisplacement sends 0xB1. Every command goes through base.GetPort(), because GetPort in this
 * class is hidden by the blink-flag getter. The trigger and request flags and Position are only
 * held here for callers.
 */
using App.Resources;

namespace JALDATIX
{
    public class Cutometer : Probe
    {
        bool _blink = false;
        bool _TriggerWithReedswitch = false;
        bool _RequestStartMeasurement = false;
        bool _RequestSetPressure = false;

        CutometerDualPos _cutpos;

        /// <summary>
        /// Hides the base GetPort and returns the blink flag, so the port is reached through
        /// base.GetPort().
        /// </summary>
        internal new bool GetPort() { return _blink; }
        internal void SetBlinkFlag(bool isSet) { _blink = isSet; }
        public bool TriggerWithReedswitch { get { return _TriggerWithReedswitch; } set { _TriggerWithReedswitch = value; } }
        public bool RequestStartMeasurement { get { return _RequestStartMeasurement; } set { _RequestStartMeasurement = value; } }
        public bool RequestSetPressure { get { return _RequestSetPressure; } set { _RequestSetPressure = value; } }
        public CutometerDualPos Position { get { return _cutpos; } set { _cutpos = value; } }
        internal Cutometer(CKPort port, int typeId, string name, string sn, string version, byte address) :
            base(port, typeId, name, sn, version, address)
        {
        }
        /// <summary>
        /// Codes 10 to 14 get Cutometer texts; any other code, including those below 10, falls
        /// through to the base message.
        /// </summary>
        protected override string ErrorMessage(int code)
        {
            switch (code)
            {
                case 10:  return StringTable.Text279();
                case 11:  return StringTable.Text280();
                case 12:  return StringTable.Text281();
                case 13:  return StringTable.Text282();
                case 14:  return StringTable.Text283();
                default:  return base.ErrorMessage(code);
            }
        }

        /// <summary>
        /// With no argument the flag is cleared; SetBlinkFlag writes the same field.
        /// </summary>
        public void SetBlink(bool isSet = false)
        {
            this._blink = isSet;
        }

        public ProbeState SetAutoMode()
        {
            // A two-byte reply is read, and byte 1 becomes the returned status.
            return new ProbeState(base.GetPort().DoCommand(2, new byte[] { 0xB2 })[1]);
        }
        public void ResetAutoMode()
        {
            base.GetPort().DoCommand(1, new byte[] { 0xB4 });
        }
        public ProbeMeasureValue ReadAutoModeMeasureValue()
        {
            // The reply has the status in byte 1 and the value in bytes 2 and 3, returned
            // unscaled, unlike ReadDisplacement.
            byte[] res = base.GetPort().DoCommand(4, new byte[] { 0xB3 });
            return new ProbeMeasureValue(new ProbeState(res[1]), new double[] { Util.IntFromTwoByte(res[2], res[3]) });
        }

        /// <summary>
        /// Hole roh von Sonde
        /// </summary>
        internal ProbeMeasureValue ReadDisplacement()
        {
            byte[] res = base.GetPort().DoCommand(4, new byte[] { 0xB1 });
            // The raw count is divided by 1000, so 1500 gives 1.5.
            return new ProbeMeasureValue(new ProbeState(res[1]), new double[] { Util.IntFromTwoByte(res[2], res[3]) / 1000.0 });
        }
    }
}
