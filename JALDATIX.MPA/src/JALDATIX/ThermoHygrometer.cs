/*
 * A continuous, application-triggered probe whose measurement reply carries two values in tenths.
 * Air pressure support depends on the leading digit of the firmware version: above 4 it is enabled
 * and preset to 1013 until ReadAirPressure fetches a value. Probe-specific error codes 10 and 11
 * get their own texts, and other codes fall back to the base class.
 */
using System;

namespace JALDATIX
{
    public class ThermoHygrometer : GenericSimpleProbe, ISimpleProbe
    {
        bool _ProvidesAirPressure;
        double _AirPressure;
        bool _WriteCalibrationDataPending;


        internal ThermoHygrometer(CKPort port, int typeId, string name, string sn, string version, byte address): base(port, typeId, name, sn, version, address)
        {
            IsContinuousMeasurement = true;
            UsedTriggerMode = TriggerMode.Application;


            // Throws if the version is empty or does not start with a digit; "5.1" enables
            // pressure and "4.9" does not.
            if (int.Parse(version.Substring(0,1)) > 4 )
            {
                ProvidesAirPressure = true;
                AirPressure = 1013;
            }
            else
            {
                ProvidesAirPressure = false;
            }

        }

        public bool ProvidesAirPressure
        {
            get
            {
                return _ProvidesAirPressure;
            }
            set
            {
                _ProvidesAirPressure = value;
            }
        }

        public double AirPressure
        {
            get
            {
                return _AirPressure;
            }
            set
            {
                _AirPressure = value;
            }
        }

        public bool WriteCalibrationDataPending
        {
            get
            {
                return _WriteCalibrationDataPending;
            }
            set
            {
                _WriteCalibrationDataPending = value;
            }
        }

        public ProbeMeasureValue ReadMeasureValue()
        {
            byte[] msg = new byte[] { 0xB1 };
            // Expects a six-byte reply in which byte 1 is the state and bytes 2 to 5 hold two
            // 16-bit raw values, each scaled by 0.1, so a raw 235 becomes 23.5.
            byte[] buffer = GetPort().DoCommand(6, msg);


            // byte 0 includes probe number


            ProbeState state = new ProbeState(buffer[1]);

            double value1 = 0.1 * Util.IntFromTwoByte(buffer[2], buffer[3]);
            double value2 = 0.1 * Util.IntFromTwoByte(buffer[4], buffer[5]);

            return new ProbeMeasureValue(state, new double[] { value1, value2 });
        }

        public ProbeState ReadAirPressure()
        {
            byte[] msg = new byte[] { 0xB5, 0x1B, 0x1C, 0x23 };

            // Expects nine bytes back, with the state at byte 4 and a 32-bit float at bytes 5 to
            // 8, read in the machine's byte order and divided by 10000.
            byte[] buffer = GetPort().DoCommand(msg.Length + 5, msg);

            ProbeState state = new ProbeState(buffer[4]);

            AirPressure = BitConverter.ToSingle(buffer, 5) / 10000.0;

            return state;
        }

        void SetEmptyReadbackDataPending()
        {
            byte[] msg = new byte[] { 0xB5, 0x0E, 0xEE, 0xEE };

            byte[] buffer = GetPort().DoCommand(msg.Length + 3, msg);

            ProbeState state = new ProbeState(buffer[4]);
        }

        public ProbeState WriteCalibrationOffset()
        {
            throw new NotSupportedException();
        }

        protected override string ErrorMessage(int code)
        {
            if (code == 10)
            {
                return ("Enviromental conditions out of Range");

            }
            else if (code == 11)
            {
                return ("Barometric pressure reading failed");
            }
            else
            {
                return base.ErrorMessage(code);
            }
        }
    }
}
