/*
 * Reads Tewameter probe values over the inherited port. A 12-byte reply is decoded into five
 * scaled values, clamped above fixed limits, and returned with the probe state. Zero-offset
 * handling selects the probe, then triggers or reads offsets with the 0xB3 command, returning the
 * state instead of throwing. Two static helpers add up a sample series with the trapezoid rule and
 * scale the sum to a per-second figure. The constructor sets continuous measurement, reed-switch
 * and application triggering, and a one-second minimum interval.
 */
using System;

namespace JALDATIX
{
    public class Tewameter :
        GenericSimpleProbe,   // Basic communication functions
        ISimpleProbe          // I/O for probes

    {
        // indicates if a non commited calibration is pending in the probe
        private bool _WriteCalibrationDataPending;

        public bool WriteCalibrationDataPending
        {
            get { return _WriteCalibrationDataPending; }
            set { _WriteCalibrationDataPending = value; }
        }

        internal Tewameter(CKPort port, int typeId, string name, string sn, string version, byte address)
            : base(port, typeId, name, sn, version, address)
        {
            IsContinuousMeasurement = true;
            UsedTriggerMode = TriggerMode.ReedswitchAndApplication;
            MeasurementMinInterval = TimeSpan.FromSeconds(1);
        }

        public ProbeMeasureValue ReadMeasureValue()
        {
            var cmd = new byte[] { 0xB1 };
            byte[] buffer = GetPort().DoCommand(12, cmd);

            ProbeState state = new ProbeState(buffer[1]);
            // Each byte pair is combined by Util.IntFromTwoByte and divided by 100, so a combined
            // 1234 becomes 12.34.
            double tewl = Util.IntFromTwoByte(buffer[2], buffer[3]) / 100d;
            double met = Util.IntFromTwoByte(buffer[4], buffer[5]) / 100d;
            double rh = Util.IntFromTwoByte(buffer[6], buffer[7]) / 100d;
            double ambientTemperature = Util.IntFromTwoByte(buffer[8], buffer[9]) / 100d;
            double ambientHumidity = Util.IntFromTwoByte(buffer[10], buffer[11]) / 100d;

            // filter for observed max values (which did indicate an electrical problem)
            if (tewl > 650)
            {
                tewl = 0;
            }
            if (met > 50)
            {
                met = 50;
            }
            if (ambientTemperature > 50)
            {
                ambientTemperature = 50;
            }
            if (rh > 100)
            {
                rh = 100;
            }
            if (ambientHumidity > 100)
            {
                ambientHumidity = 100;
            }

            // Result order: TEWL, met, rh, ambient temperature, ambient humidity.
            double[] values = new double[5] { tewl, met, rh, ambientTemperature, ambientHumidity };
            return new ProbeMeasureValue(state, values);
        }

        protected override String ErrorMessage(int code)
        {
            if (code == 0x0B) { return "Wrong command."; }
            else if (code == 0x0C) { return "Wrong parameter."; }
            else if (code == 0x0D) { return "Wrong hardware version."; }
            else if (code == 0x0E) { return "Values out of scale."; }
            else return base.ErrorMessage(code);
        }

        public ProbeState DoZeroCalibrationOffset()
        {
            // SelectProbe runs first, and its error state is returned without sending 0xB3.
            ProbeState response = SelectProbe();
            if (response.isError)
            {
                return response;
            }

            var cmd = new byte[] { 0xB3 };
            // The state sits at index 2 of the 3-byte reply and is returned whether or not it
            // flags an error.
            response = new ProbeState(GetPort().DoCommand(3, cmd)[2]);
            if (response.isError)
            {
                return response;
            }
            return response;
        }

        public ProbeMeasureValue ReadZeroOffsets()
        {
            const int entriesPerChannel = 4;
            const int probCnt = 2;
            const int chCnt = 2;

            // Holds two entries for each of two channels. It stays all zeros if either step fails
            // and is returned with the failing state.
            var zeros = new double[probCnt * chCnt];

            ProbeState response = SelectProbe();
            if (response.isError)
            {
                return new ProbeMeasureValue(response, zeros);
            }

            var cmd = new byte[] { 0xB3, 0x01 };
            // The reply is 11 bytes: state at index 2, then four bytes per channel from index 3.
            var dataRead = GetPort().DoCommand(3 + entriesPerChannel * chCnt, cmd);
            response = new ProbeState(dataRead[2]);
            if (response.isError)
            {
                return new ProbeMeasureValue(response, zeros);
            }

            for (int i = 0; i < chCnt; i++)
            {
                // A channel's first pair goes to zeros[i] and its second to zeros[i + 2]. For i =
                // 1, bytes 7-8 fill zeros[1] and bytes 9-10 fill zeros[3], each scaled by 0.01.
                zeros[i] = Util.IntFromTwoByte(dataRead[3 + i * entriesPerChannel], dataRead[4 + i * entriesPerChannel]) * 0.01;
                zeros[i + chCnt] = Util.IntFromTwoByte(dataRead[5 + i * entriesPerChannel], dataRead[6 + i * entriesPerChannel]) * 0.01;

            }

            return new ProbeMeasureValue(response, zeros);
        }


        /// <summary>
        /// Sends 0xB3 without selecting the probe and expects a 2-byte reply with the state at
        /// index 1, unlike the 3-byte reply in DoZeroCalibrationOffset.
        /// </summary>
        public ProbeState WriteCalibrationOffset()
        {
            var cmd = new byte[] { 0xB3 };

            byte[] dataRead = GetPort().DoCommand(2, cmd);
            return new ProbeState(dataRead[1]);
        }

        /// <summary>
        /// Adds the average of each neighbouring pair, a trapezoid sum with unit spacing: [2, 4, 6]
        /// gives 3 + 5 = 8. A single element is returned as is, and an empty array gives 0.
        /// </summary>
        private static double GetSingleStepData(double[] d)
        {
            double rv = 0d;
            if (1 == d.Length)
            {
                rv = d[0];
            }
            else
            {
                for (int i = 1; i < d.Length; i++)
                {
                    rv += (d[i - 1] + d[i]) / 2d;
                }
            }

            return rv;
        }

        public static double GetSSWLPerSec(double[] data)
        {
            const int hourToSec = 3600;
            int sampleCnt = data.Length;
            // Divides the trapezoid sum by 3600 and multiplies by the sample count, so [2, 4, 6]
            // gives 8 / 3600 * 3 ≈ 0.00667. An empty array gives 0.
            return GetSingleStepData(data) / hourToSec * sampleCnt;
        }
    }
}
