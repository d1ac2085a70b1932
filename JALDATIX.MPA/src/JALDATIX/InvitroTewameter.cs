/*
 * Drives a continuously measuring probe on a CKPort. ReadMeasureValue queries two replies and
 * returns a temperature plus four capped readings. The zero-calibration methods send command byte
 * 0xB3 in different forms, and only DoZeroCalibrationOffset and ReadZeroOffsets select the probe
 * first. Two static helpers integrate a series of samples. Error codes 10 to 16 map to specific
 * texts before falling back to the base class.
 */
using App.Resources;
using JALDATIX.Algorithms.TMHex;
using MathNet.Numerics;
using MathNet.Numerics.LinearAlgebra;
using System;

namespace JALDATIX
{
    public class InvitroTewameter : GenericSimpleProbe, ISimpleProbe
    {
        bool _writeCalibrationDataPending = false;

        public bool WriteCalibrationDataPending
        {
            get { return _writeCalibrationDataPending; }
            set { _writeCalibrationDataPending = value; }
        }

        internal InvitroTewameter(CKPort port, int typeId, string name, string sn, string version, byte address) : base(port, typeId, name, sn, version, address)
        {
            this.IsContinuousMeasurement = true;
            this.UsedTriggerMode = TriggerMode.ReedswitchAndApplication;
            this.MeasurementMinInterval = TimeSpan.FromSeconds(1.0);
        }

        public ProbeMeasureValue ReadMeasureValue()
        {
            byte[] pStateValue = GetPort().DoCommand(4, new byte[] { 0xB1 });
            ProbeState pState = new ProbeState(pStateValue[1]);
            // Temperature is in hundredths, so a raw 2350 gives 23.5.
            double temperature = Util.IntFromTwoByte(pStateValue[2], pStateValue[3]) / 100.0;

            //gather even more data
            byte[] bytes = GetPort().DoCommand(10, new byte[] { 0xB2 });
            ProbeState pState2 = new ProbeState(bytes[1]);
            double tewl = Util.IntFromTwoByte(bytes[2], bytes[3]) / 100.0;
            double tewl_to_skin = Util.IntFromTwoByte(bytes[4], bytes[5]) / 100.0;
            double tewh = Util.IntFromTwoByte(bytes[6], bytes[7]) / 100.0;
            // All four readings of the second reply are in hundredths too. The returned state
            // comes from the first reply, not from byte 1 of this one.
            double tehlwl = Util.IntFromTwoByte(bytes[8], bytes[9]) / 100.0;

            // Temperatures above 650 become 0.0, tewl and tewh are capped at 50, and the other two
            // readings are capped at 100.
            if (temperature > 650)          temperature = 0.0;

            if (tewl > 50)                  tewl = 50.0;
            if (tewh > 50)                  tewh = 50.0;
            if (tewl_to_skin > 100)         tewl_to_skin = 100.0;
            if (tehlwl > 100.0)             tehlwl = 100.0;



            // Value holds the five numbers in this order: temperature, tewl, tewl_to_skin, tewh,
            // tehlwl.
            return new ProbeMeasureValue(pState, temperature, tewl, tewl_to_skin, tewh, tehlwl);
        }

        protected override string ErrorMessage(int code)
        {
            if (code == 10)
                return StringTable.Text341();
            else if (code == 11)
                return StringTable.Text342();
            else if (code == 12)
                return StringTable.Text343();
            else if (code == 13)
                return StringTable.Text344();
            else if (code == 14)
                return StringTable.Text345();
            else if (code == 15)
                return StringTable.Text346();
            else if (code == 16)
                return StringTable.Text347();
            else
                return base.ErrorMessage(code);
        }

        #region new probe zero calibration

        /// <summary>
        /// starts the zero calibration
        /// </summary>
        /// <returns></returns>
        public ProbeState DoZeroCalibrationOffset()
        {
            ProbeState pStateResult = this.SelectProbe();
            
            // On an error state the calibration command is never sent, and the SelectProbe state
            // is returned as is.
            if (pStateResult.isError)
                return pStateResult;

            byte[] data = new byte[] { 0xB3 };
            byte[] result = GetPort().DoCommand(3, data);

            // In this three-byte reply the status sits at index 2, not at index 1 as in the
            // measurement replies.
            pStateResult = new ProbeState(result[2]);
            
            return pStateResult;
        }

        /// <summary>
        /// reads the zero offsets of both sensors
        /// </summary>
        /// <returns></returns>
        public ProbeMeasureValue ReadZeroOffsets()
        {
            int bytesPerProbe = 4;
            int nProbes = 2;
            int nSensors = 2;

            // All four offsets stay 0.0 unless decoded, so an error at either step returns zeros
            // together with the error state.
            double[] zeros = new double[nProbes * nSensors];

            ProbeState pState = SelectProbe();          if (pState.isError) return new ProbeMeasureValue(pState, zeros);

            byte[] data = new byte[2] { 0xB3, 0x01 };
            // Sends 0xB3 followed by 0x01 and expects 3 + 4 × 2 = 11 bytes, with data at indexes 3
            // to 10.
            byte[] bytes = GetPort().DoCommand((byte)(3 + (bytesPerProbe * nSensors)), data);

            pState = new ProbeState(bytes[2]);
                                        if (pState.isError) return new ProbeMeasureValue(pState, zeros);

            // Each four-byte block yields two values in hundredths. For i = 0, bytes 3–4 go to
            // zeros[0] and bytes 5–6 to zeros[2]. For i = 1, bytes 7–8 go to zeros[1] and bytes
            // 9–10 to zeros[3].
            for (int i = 0; i < nSensors; i++)
            {
                zeros[i] = Util.IntFromTwoByte(bytes[3 + i * 4], bytes[4 + i * 4]) * 0.01;
                zeros[i + nSensors] = Util.IntFromTwoByte(bytes[5 + i * 4], bytes[6 + i * 4]) * 0.01;
            }

            return new ProbeMeasureValue(pState, zeros);
        }

        public ProbeState WriteCalibrationOffset()
        {
            byte[] data = new byte[] { 0xB3 };
            // Reads the status from index 1 of a two-byte reply.
            return new ProbeState(GetPort().DoCommand(2, data)[1]);
        }

        #endregion


        #region probe specifics: TMhex


        #region "DATA ACQUISITION / QUERY"


        /// <summary>
        /// Sums the trapezoid midpoints of the samples, divides by the 3600 seconds of an hour and
        /// multiplies by the sample count.
        /// </summary>
        public static double GetSSWLPerSec(double[] data)
        {
            int secondsPerHour = 3600;
            int nSamples = data.Length;

            // For {2, 4, 6} the integral is 3 + 5 = 8, and 8 / 3600 × 3 ≈ 0.00667. An empty array
            // gives 0, and a null array throws on data.Length.
            return TrapezIntegratedValue(data) / secondsPerHour * nSamples;
        }

        private static double TrapezIntegratedValue(double[] data)
        {
            double integratedValue = 0;
            // A single sample has no interval, so its own value is returned as the integral.
            if (1 == data.Length)
            {
                integratedValue = data[0];
            }
            else
            {
                for (int i = 1; i < data.Length; i++)
                    integratedValue += (data[i - 1] + data[i]) / 2;
            }
            return integratedValue;
        }




        #endregion

        #endregion
    }
}
