/*
 * Drives a probe that reports one TEWL value and four further readings, triggers and reads its
 * zero offsets, and turns device error codes 10 to 16 into localized text. Commands 0xB1, 0xB2 and
 * 0xB3 go through GetPort().DoCommand with a count equal to the highest reply index read plus one.
 * A status byte from each reply is wrapped in ProbeState, and the static helpers sum a sample
 * series with the trapezoid rule.
 */
using System;
using System.Threading.Tasks;
using App.Resources;

namespace JALDATIX
{
    public class TewameterProviskin : GenericSimpleProbe, ISimpleProbe
    {
        #region Constructors

        internal TewameterProviskin(CKPort port, Int32 typeId,
                                    String name, String sn, String version, Byte address)
        : base(port, typeId, name, sn, version, address)
        {
            // The probe measures continuously, triggered by reed switch or application, at most
            // once per second.
            IsContinuousMeasurement = true;
            UsedTriggerMode = TriggerMode.ReedswitchAndApplication;
            MeasurementMinInterval = TimeSpan.FromSeconds(1);
        }

        #endregion

        private Boolean _WriteCalibrationDataPending;
        /// <summary>
        /// A plain flag that nothing in this class reads or sets.
        /// </summary>
        public  Boolean  WriteCalibrationDataPending
        {
            get  { return _WriteCalibrationDataPending; }
            set  { _WriteCalibrationDataPending = value; }
        }
        #region Public methods

        /// <summary>
        /// The 0xB1 reply holds the status in byte 1 and TEWL in bytes 2-3; the 0xB2 reply holds
        /// four readings in bytes 2 to 9. Every value is divided by 100, so a decoded 3456 gives
        /// 34.56, and the result carries only the first reply's state.
        /// </summary>
        public ProbeMeasureValue ReadMeasureValue()
        {
            Byte[] pfRspBuf;
            pfRspBuf = GetPort().DoCommand(4,
                                        new Byte[] { 0xB1 });
            ProbeState pfPS = new ProbeState(pfRspBuf[1]);
            Double TEWL = Util.IntFromTwoByte(pfRspBuf[2], pfRspBuf[3]) / 100.0; // g/h/m²

            Task.Delay(2);

            Byte[] tfRspBuf;
            tfRspBuf = GetPort().DoCommand(10,
                                        new Byte[] { 0xB2 });
            ProbeState tfPS = new ProbeState(tfRspBuf[1]);
            Double t1 = Util.IntFromTwoByte(tfRspBuf[2], tfRspBuf[3]) / 100.0;
            Double t2 = Util.IntFromTwoByte(tfRspBuf[4], tfRspBuf[5]) / 100.0;
            Double t3 = Util.IntFromTwoByte(tfRspBuf[6], tfRspBuf[7]) / 100.0;
            Double t4 = Util.IntFromTwoByte(tfRspBuf[8], tfRspBuf[9]) / 100.0;
            // A TEWL above 650 becomes 0; readings one and three are capped at 50, readings two
            // and four at 100, so a decoded 120.5 in t2 is returned as 100.
            if (TEWL > 650) { TEWL = 0; }
            if (t1 > 50) { t1 = 50; }
            if (t3 > 50) { t3 = 50; }
            if (t2 > 100) { t2 = 100; }
            if (t4 > 100) { t4 = 100; }
            return new ProbeMeasureValue(pfPS, new Double[] { TEWL, t1, t2, t3, t4 });
        }

        /// <summary>
        /// Returns the error message for a given error code
        /// </summary>
        /// <param name="code">Error code to translate</param>
        /// <returns>Sensor-specific error message</returns>
        protected override String ErrorMessage(Int32 code)
        {
            // Codes 10 to 16 get probe-specific texts, and any other code falls back to the base
            // class.
            if      (code == 10) return StringTable.Text341();
            else if (code == 11) return StringTable.Text342();
            else if (code == 12) return StringTable.Text343();
            else if (code == 13) return StringTable.Text344();
            else if (code == 14) return StringTable.Text345();
            else if (code == 15) return StringTable.Text346();
            else if (code == 16) return StringTable.Text347();
            return base.ErrorMessage(code);
        }

        /// <summary>
        /// Trigger a Calibration of the ProviskinTEWL Probe - no offset, only Probetype and ID
        /// </summary>
        public ProbeState DoZeroCalibrationOffset()
        {
            // The probe is selected first; if that fails, its error state is returned and no
            // command is sent.
            ProbeState ps = SelectProbe();

            if (ps.isError)
            {
                return ps;
            }
            else
            {
                Byte[] data = new Byte[] { 0xB3 };

                // The status comes from byte 2 of a three-byte reply, whereas
                // WriteCalibrationOffset sends the same 0xB3 without selecting and reads byte 1 of
                // two.
                Byte[] rspBuf = GetPort().DoCommand(3, data);
                ps = new ProbeState(rspBuf[2]);
                return ps;
            }
        }

        /// <summary>
        /// Reads the zero offsets from the probe and returns a ProbeMeasureValue
        /// </summary>
        /// <returns>Values being read</returns>
        public ProbeMeasureValue ReadZeroOffsets()
        {
            Int16 SenseSites       = 2;
            Int16 WavelenghtNo     = 2;
            Int16 NoOfBytesPerWave = 4;
            // The four slots stay zero until filled, so both error paths return an all-zero array
            // together with their state.
            Double[] measData = new Double[SenseSites * WavelenghtNo];
            ProbeState probeState;

            probeState = SelectProbe();
            if (probeState.isError == false)
            {
                Byte[] data = new Byte[] { 0xB3, 0x01 };
                Byte[] rspBuf = GetPort().DoCommand(3 + NoOfBytesPerWave * WavelenghtNo, data);

                probeState = new ProbeState(rspBuf[2]);

                if (probeState.isError == true)
                {
                    // Measurements not received.
                    return new ProbeMeasureValue(probeState, measData);
                }
                else
                {
                    // Each pass reads four bytes: for i = 0, bytes 3-4 go to slot 0 and bytes 5-6
                    // to slot 2; for i = 1, bytes 7-8 go to slot 1 and bytes 9-10 to slot 3, each
                    // scaled by 0.01.
                    for (Int16 i = 0; i < WavelenghtNo; i++)
                    {
                        measData[0 + i] = Util.IntFromTwoByte(rspBuf[3 + i * NoOfBytesPerWave],
                                                              rspBuf[4 + i * NoOfBytesPerWave]) * 0.01;
                        measData[WavelenghtNo + i] = Util.IntFromTwoByte(rspBuf[5 + i * NoOfBytesPerWave],
                                                                         rspBuf[6 + i * NoOfBytesPerWave]) * 0.01;
                    }
                    return new ProbeMeasureValue(probeState, measData);
                }
            }
            else
            {
                return new ProbeMeasureValue(probeState, measData);
            }
        }

        public ProbeState WriteCalibrationOffset()
        {
            Byte[] data = new Byte[] { 0xB3 };
            Byte[] rspBuf = GetPort().DoCommand(2, data);
            return new ProbeState(rspBuf[1]);
        }

        /// <summary>
        /// Adds the averages of neighbouring samples, a trapezoid sum with a step of one; a single
        /// sample is returned as it is and an empty array gives 0. For {2, 4, 6} the result is 3 +
        /// 5 = 8.
        /// </summary>
        private static double TrapezIntegratedValue(Double[] Data)
        {
            Double integratedValue = 0;
            if (1 == Data.Length)
            {
                integratedValue = Data[0];
            }
            else
            {
                for (Int32 indx = 1; indx < Data.Length; indx++)
                {
                    integratedValue += ((Data[indx - 1] + Data[indx]) / 2);
                }
            }
            return integratedValue;
        }

        public static double GetSSWLPerSec(double[] data)
        {
            int secondsPerHour = 60 * 60;
            int dataLength = data.Length;
            var SSWL = TrapezIntegratedValue(data);
            // For {2, 4, 6}: 8 / 3600 * 3, about 0.0067; an empty array gives 0.
            var SSWLperSec = SSWL / secondsPerHour * dataLength;  // den Anteil des Wertes, der in einer Sekunde steht, mit aufaddieren.
            return SSWLperSec;
        }
        #endregion
    }
}
