/*
 * Drives a three-part probe: one command returns three TEWL values, a second returns four readings
 * for each part, and both are merged into one fifteen-value array. It also selects the probe to
 * trigger or read its zero offsets, maps device error codes 10 to 16 to localized text, and offers
 * trapezoid helpers over sample series. Every DoCommand count equals the highest reply index read
 * plus one, and status bytes are wrapped in ProbeState.
 */
using System;
using App.Resources;

namespace JALDATIX
{
    /// <summary>
    /// Defines all specific methods for the triple tewameter
    /// </summary>
    public class TewameterTriple : GenericSimpleProbe, ISimpleProbe
    {
        #region Constructors

        internal TewameterTriple(CKPort port, Int32 typeId,
                                 String name, String sn, String version, Byte address)
        : base(port, typeId, name, sn, version, address)
        {
            // The probe measures continuously, triggered by reed switch or application, at most
            // once per second.
            IsContinuousMeasurement = true;
            UsedTriggerMode         = TriggerMode.ReedswitchAndApplication;
            MeasurementMinInterval  = TimeSpan.FromSeconds(1);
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

        /// <summary>
        /// Reads the measure values from the probe and returns a ProbeMeasureValue
        /// </summary>
        public ProbeMeasureValue ReadMeasureValue()
        {
            Byte[] rspBufTEWL;
            // The 0xB1 reply holds the status in byte 1 and the TEWL of parts one to three in
            // bytes 2-3, 4-5 and 6-7.
            rspBufTEWL = GetPort().DoCommand(8,
                                          new Byte[] { 0xB1 });
            ProbeState pfPS = new ProbeState(rspBufTEWL[1]);
            // Each value is divided by 100, so a decoded 1234 gives 12.34.
            Double TEWL1 = Util.IntFromTwoByte(rspBufTEWL[2], rspBufTEWL[3]) / 100.0; // g/h/m²
            Double TEWL2 = Util.IntFromTwoByte(rspBufTEWL[4], rspBufTEWL[5]) / 100.0; // g/h/m²
            Double TEWL3 = Util.IntFromTwoByte(rspBufTEWL[6], rspBufTEWL[7]) / 100.0; // g/h/m²

            Byte[] rspBufTemps;
            // The 0xB2 reply holds the status in byte 1, then twelve two-byte readings in bytes 2
            // to 25, four per part in part order.
            rspBufTemps = GetPort().DoCommand(26,
                                           new Byte[] { 0xB2 });
            ProbeState tfPS = new ProbeState(rspBufTemps[1]);
            Double p1t1 = Util.IntFromTwoByte(rspBufTemps[2],   rspBufTemps[3])  / 100.0;
            Double p1t2 = Util.IntFromTwoByte(rspBufTemps[4],   rspBufTemps[5])  / 100.0;
            Double p1t3 = Util.IntFromTwoByte(rspBufTemps[6],   rspBufTemps[7])  / 100.0;
            Double p1t4 = Util.IntFromTwoByte(rspBufTemps[8],   rspBufTemps[9])  / 100.0;

            Double p2t1 = Util.IntFromTwoByte(rspBufTemps[10],  rspBufTemps[11]) / 100.0;
            Double p2t2 = Util.IntFromTwoByte(rspBufTemps[12],  rspBufTemps[13]) / 100.0;
            Double p2t3 = Util.IntFromTwoByte(rspBufTemps[14],  rspBufTemps[15]) / 100.0;
            Double p2t4 = Util.IntFromTwoByte(rspBufTemps[16],  rspBufTemps[17]) / 100.0;

            Double p3t1 = Util.IntFromTwoByte(rspBufTemps[18],  rspBufTemps[19]) / 100.0;
            Double p3t2 = Util.IntFromTwoByte(rspBufTemps[20],  rspBufTemps[21]) / 100.0;
            Double p3t3 = Util.IntFromTwoByte(rspBufTemps[22],  rspBufTemps[23]) / 100.0;
            Double p3t4 = Util.IntFromTwoByte(rspBufTemps[24],  rspBufTemps[25]) / 100.0;

            // Every part gets the same limits: TEWL above 650 becomes 0, readings one and three
            // are capped at 50, readings two and four at 100. A decoded 70.12 in p2t3 would be
            // returned as 50.
            if (TEWL1 > 650) { TEWL1 = 0; }
            if (p1t1 > 50)   { p1t1  = 50; }
            if (p1t3 > 50)   { p1t3  = 50; }
            if (p1t2 > 100)  { p1t2  = 100; }
            if (p1t4 > 100)  { p1t4  = 100; }

            if (TEWL2 > 650) { TEWL2 = 0; }
            if (p2t1 > 50)   { p2t1  = 50; }
            if (p2t3 > 50)   { p2t3  = 50; }
            if (p2t2 > 100)  { p2t2  = 100; }
            if (p2t4 > 100)  { p2t4  = 100; }

            if (TEWL3 > 650) { TEWL3 = 0; }
            if (p3t1 > 50)   { p3t1  = 50; }
            if (p3t3 > 50)   { p3t3  = 50; }
            if (p3t2 > 100)  { p3t2  = 100; }
            if (p3t4 > 100)  { p3t4  = 100; }
            // Values go part by part, TEWL and then its four readings, so part two's TEWL is at
            // index 5 and part three's at index 10; the state is that of the 0xB1 reply.
            return new ProbeMeasureValue(pfPS, new Double[] { TEWL1, p1t1, p1t2, p1t3, p1t4,
                                                              TEWL2, p2t1, p2t2, p2t3, p2t4,
                                                              TEWL3, p3t1, p3t2, p3t3, p3t4 });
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
        /// Trigger a Calibration of the Triple Probe - no offset, only Probetype and ID
        /// </summary>
        public ProbeState DoZeroCalibrationOffset()
        {
            ProbeState probeState;
            // The probe is selected first; if that fails, its error state is returned and no
            // command is sent.
            probeState = SelectProbe();

            if (probeState.isError)
            {
                return probeState;
            }
            else
            {
                Byte[] data = new Byte[] { 0xB3 };

                // The status comes from byte 2 of a three-byte reply, whereas
                // WriteCalibrationOffset sends the same 0xB3 without selecting and reads byte 1 of
                // two.
                Byte[] rspBuf = GetPort().DoCommand(3, data);
                probeState = new ProbeState(rspBuf[2]);
                return probeState;
            }
        }

        /// <summary>
        /// Reads the zero offsets from the probe and returns a ProbeMeasureValue
        /// </summary>
        /// <returns>Values being read</returns>
        public ProbeMeasureValue ReadZeroOffsets()
        {
            Int16 SenseSites = 2;
            Int16 WavelenghtNo = 2;
            Int16 NoOfBytesPerWave = 4;
            // The four slots stay zero until filled, so both error paths return an all-zero array
            // together with their state.
            Double[] Values = new Double[SenseSites * WavelenghtNo];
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
                    return new ProbeMeasureValue(probeState, Values);
                }
                else
                {
                    // Each pass reads four bytes: for i = 0, bytes 3-4 go to slot 0 and bytes 5-6
                    // to slot 2; for i = 1, bytes 7-8 go to slot 1 and bytes 9-10 to slot 3, each
                    // scaled by 0.01.
                    for (Int16 i = 0; i < WavelenghtNo; i++)
                    {
                        Values[0 + i] = Util.IntFromTwoByte(rspBuf[3 + i * NoOfBytesPerWave],
                                                            rspBuf[4 + i * NoOfBytesPerWave]) * 0.01;
                        Values[WavelenghtNo + i] = Util.IntFromTwoByte(rspBuf[5 + i * NoOfBytesPerWave],
                                                                       rspBuf[6 + i * NoOfBytesPerWave]) * 0.01;
                    }
                    return new ProbeMeasureValue(probeState, Values);
                }
            }
            else
            {
                return new ProbeMeasureValue(probeState, Values);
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
            // For {2, 4, 6}: 8 / 3600 * 3, about 0.0067; for the single sample {5}: 5 / 3600.
            var SSWLperSec = SSWL / secondsPerHour * dataLength;  // den Anteil des Wertes, der in einer Sekunde steht, mit aufaddieren.
            return SSWLperSec;
        }
    }
}
