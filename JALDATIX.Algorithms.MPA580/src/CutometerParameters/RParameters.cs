using JALDATIX.Algorithms.MPA580.Structs;
using System;

namespace JALDATIX.Algorithms.MPA580.CutometerParameters
{
    /// <summary>
    /// Represents a set of parameters used to analyze and summarize skin sample experiment results.
    /// </summary>
    public class RParameters
    {
        /// <summary>
        /// Number of suction cycles; the constructor rejects values below 1, so repetition - 1 is
        /// never negative.
        /// </summary>
        int repetition;
        int onTime;
        int offTime;
        double[][] Depth_TimeArray;
        double[][] Pressure_DepthArray;
        double? paramR0;
        double? paramR1;
        double? paramR2;
        double? paramR3;
        double? paramR4;
        double? paramR5;
        double? paramR6;
        double? paramR7;
        double? paramR8;
        double? paramR9;
        double? paramR10;

        /// <summary>
        /// Resets R0 to R9 before each Compute method, so a value one mode leaves unset stays null.
        /// R10 is not reset and keeps any earlier result.
        /// </summary>
        private void Initializer()
        {
            ParamR0 = null;
            ParamR1 = null;
            ParamR2 = null;
            ParamR3 = null;
            ParamR4 = null;
            ParamR5 = null;
            ParamR6 = null;
            ParamR7 = null;
            ParamR8 = null;
            ParamR9 = null;
        }
        /// <summary>
        /// Gets or internal sets the R0 parameter value.
        /// </summary>
        public double? ParamR0 { get => paramR0; internal set => paramR0 = value; }
        /// <summary>
        /// Gets or internal sets the R1 parameter value.
        /// </summary>
        public double? ParamR1 { get => paramR1; internal set => paramR1 = value; }
        /// <summary>
        /// Gets or internal sets the R2 parameter value.
        /// </summary>
        public double? ParamR2 { get => paramR2; internal set => paramR2 = value; }
        /// <summary>
        /// Gets or internal sets the R3 parameter value.
        /// </summary>
        public double? ParamR3 { get => paramR3; internal set => paramR3 = value; }
        /// <summary>
        /// Gets or internal sets the R4 parameter value.
        /// </summary>
        public double? ParamR4 { get => paramR4; internal set => paramR4 = value; }
        /// <summary>
        /// Gets or internal sets the R5 parameter value.
        /// </summary>
        public double? ParamR5 { get => paramR5; internal set => paramR5 = value; }
        /// <summary>
        /// Gets or internal sets the R6 parameter value.
        /// </summary>
        public double? ParamR6 { get => paramR6; internal set => paramR6 = value; }
        /// <summary>
        /// Gets or internal sets the R7 parameter value.
        /// </summary>
        public double? ParamR7 { get => paramR7; internal set => paramR7 = value; }
        /// <summary>
        /// Gets or internal sets the R8 parameter value.
        /// </summary>
        public double? ParamR8 { get => paramR8; internal set => paramR8 = value; }
        /// <summary>
        /// Gets or internal sets the R9 parameter value.
        /// </summary>
        public double? ParamR9 { get => paramR9; internal set => paramR9 = value; }
        /// <summary>
        /// Gets or internal sets the R10 parameter value.
        /// </summary>
        public double? ParamR10 { get => paramR10; internal set => paramR10 = value; }
        /// <summary>
        /// Decimal places passed to Math.Round: 3, while some lines round to a literal 4.
        /// </summary>
        int roundDigits = 3;

        public RParameters(double[][] depth_Time_Array, double[][] pressure_Depth_Array, int repetition, int onTime, int offTime)
        {
            // Indexes [0] and [1] before the dimension check, so an array with fewer than two rows
            // fails here with IndexOutOfRangeException, not ArgumentException.
            if (depth_Time_Array[0].Length != depth_Time_Array[1].Length)
            {
                throw new ArgumentException("The length of depth data is not equal to Time data.");
            }
            else if (depth_Time_Array.Length != 2)
            {
                throw new ArgumentException("The Depth_TimeArray has to be two dimension.");
            }


            if (repetition < 1)
            {
                throw new ArgumentException("Repetition." + nameof(ParamR3) + " should be greater than 0.");
            }
            // Stores the caller's arrays by reference; later changes to them by the caller are
            // visible here.
            Depth_TimeArray = depth_Time_Array;
            Pressure_DepthArray = pressure_Depth_Array;
            this.repetition = repetition;
            this.onTime = onTime;
            this.offTime = offTime;
        }
        /// <summary>
        /// Generate R parameter meta data for chart 
        /// </summary>
        internal void ComputeBasic()
        {
            Initializer();
            // R0 is unrounded here, unlike in the other Compute methods.
            ParamR0 = CutometerAlgorithms.GetDepthAt(onTime);
            ParamR1 = CutometerAlgorithms.GetDepthAt(onTime + offTime);
            // Divides by the depth at onTime with no zero check; a zero depth gives NaN or
            // infinity instead of null.
            ParamR2 = Math.Round((CutometerAlgorithms.GetDepthAt(onTime) - CutometerAlgorithms.GetDepthAt(onTime + offTime)) / CutometerAlgorithms.GetDepthAt(onTime), 4);
            // Time at the end of the last on-phase. For example, repetition 3, onTime 2, offTime 1
            // gives 3*2 + 2*1 = 8.
            ParamR3 = CutometerAlgorithms.GetDepthAt(repetition * onTime + (repetition - 1) * offTime);
            // Time at the end of the last off-phase; with the numbers above, (2 + 1) * 3 = 9.
            ParamR4 = CutometerAlgorithms.GetDepthAt((onTime + offTime) * repetition);
            ParamR5 = Math.Round((CutometerAlgorithms.GetDepthAt(onTime) - CutometerAlgorithms.GetDepthAt(onTime + 0.1)) / CutometerAlgorithms.GetDepthAt(0.1), 4);
            ParamR6 = Math.Round((CutometerAlgorithms.GetDepthAt(onTime) - CutometerAlgorithms.GetDepthAt(0.1)) / CutometerAlgorithms.GetDepthAt(0.1), 4);
            ParamR7 = Math.Round((CutometerAlgorithms.GetDepthAt(onTime) - CutometerAlgorithms.GetDepthAt(onTime + 0.1)) / CutometerAlgorithms.GetDepthAt(onTime), 4);
            ParamR8 = Math.Round(CutometerAlgorithms.GetDepthAt(onTime) - CutometerAlgorithms.GetDepthAt(onTime + offTime), 4);
            // Uses .Value, which relies on R3 and R0 having just been set; both come from
            // non-nullable depths above.
            ParamR9 = Math.Round(ParamR3.Value - ParamR0.Value, 4);

        }

        /// <summary>
        /// Generate R parameter meta data for chart 
        /// </summary>
        internal void ComputeFromInflectionPoints(PointD UpPoint, PointD DownPoint)
        {
            Initializer();
            ParamR0 = Math.Round(CutometerAlgorithms.GetDepthAt(onTime), roundDigits);
            ParamR1 = Math.Round(CutometerAlgorithms.GetDepthAt(onTime + offTime), roundDigits);
            ParamR2 = Math.Round((CutometerAlgorithms.GetDepthAt(onTime) - CutometerAlgorithms.GetDepthAt(onTime + offTime)) / CutometerAlgorithms.GetDepthAt(onTime), roundDigits);
            ParamR3 = Math.Round(CutometerAlgorithms.GetDepthAt(repetition * onTime + (repetition - 1) * offTime), roundDigits);
            ParamR4 = Math.Round(CutometerAlgorithms.GetDepthAt((onTime + offTime) * repetition), roundDigits);
            // Depth at the end of the first on-phase.
            var t_Max = CutometerAlgorithms.GetDepthAt(onTime);
            var R5_top_part = t_Max - DownPoint.Y; // Delta
            var R5_bottom_part = UpPoint.Y; // UpPoint.Y = b 
            var R6_bottom_part = t_Max - R5_bottom_part; // T_Max - b 
            if (CutometerAlgorithms.GetVerbose())
                Console.WriteLine("T_MAX: {0} , Delta: {1} , UpPoint.Y: {2} , (T_Max - UpPoint.Y): {3}", t_Max, R5_top_part, R5_bottom_part, R6_bottom_part);
            // R5 and R6 stay null unless UpPoint.Y is positive, which avoids dividing by zero or a
            // negative base.
            if (R5_bottom_part > 0)
            {
                ParamR5 = Math.Round((R5_top_part) / R5_bottom_part, roundDigits);
                ParamR6 = Math.Round((R6_bottom_part) / R5_bottom_part, roundDigits);
            }
            // R7 stays null when the maximum depth is not positive.
            if (t_Max > 0)
            {
                ParamR7 = Math.Round(R5_top_part / t_Max, roundDigits);
            }
            ParamR8 = Math.Round(t_Max - ParamR1.Value, roundDigits);
            ParamR9 = Math.Round(ParamR3.Value - ParamR0.Value, roundDigits);
            // This is the only mode that sets R10.
            ParamR10 = Math.Round(ParamR4.Value - ParamR1.Value, roundDigits);

        }

        /// <summary>
        /// Generate R parameter meta data for B chart 
        /// </summary>
        internal void ComputeRepetitions()
        {
            Initializer();

            ParamR0 = Math.Round(CutometerAlgorithms.GetDepthAt(onTime), roundDigits);
            // Pressure-count difference over the window from 0.5 to 1.5 times onTime; for onTime 2
            // that is 1 to 3.
            ParamR1 = Math.Round(CutometerAlgorithms.GetPressureAtCount(1.5 * onTime) - CutometerAlgorithms.GetPressureAtCount(0.5 * onTime), roundDigits);
            ParamR2 = Math.Round(CutometerAlgorithms.GetPressureAtCount(1.75 * onTime) - CutometerAlgorithms.GetPressureAtCount(0.25 * onTime), roundDigits);
            // With a single cycle, R3 to R8 stay null because they refer to a second cycle.
            if (repetition > 1)
            {
                ParamR3 = Math.Round(CutometerAlgorithms.GetDepthAt(2 * onTime), roundDigits);
                ParamR4 = Math.Round(CutometerAlgorithms.GetDepthAt(2 * onTime + offTime), roundDigits);
                // End of the last on-phase when each cycle lasts 2*onTime. For example, repetition
                // 3, onTime 1, offTime 1 gives 5 + 2 = 7.
                ParamR5 = Math.Round(CutometerAlgorithms.GetDepthAt((2 * repetition - 1) * onTime + (repetition - 1) * offTime), roundDigits);
                ParamR6 = Math.Round(CutometerAlgorithms.GetDepthAt(2 * repetition * onTime + offTime * (repetition - 1)), roundDigits);
                ParamR7 = Math.Round(CutometerAlgorithms.GetDepthAt(2 * repetition * onTime + repetition * offTime), roundDigits);

                var viscoelastic_Area = CutometerAlgorithms.SumDepthBetween(0, onTime);
                // The depth at onTime times onTime times 50 gives the area of a rectangle at that
                // depth. The ratio minus 1 gives the relative difference of the summed area from
                // it. There is no zero check, so a zero depth gives NaN or infinity.
                ParamR8 = Math.Round((viscoelastic_Area / (CutometerAlgorithms.GetDepthAt(onTime) * onTime * 50)) - 1, roundDigits);
            }

        }

        #region R parameter meta data for C chart
        /// <summary>
        /// Generate R parameter meta data for C chart 
        /// </summary>
        internal void ComputeSymmetric()
        {
            Initializer();

            // The symmetric mode takes the off time equal to the on time; the stored offTime is
            // left as it is for the other Compute methods.
            var offTime = onTime;

            var depthX = CutometerAlgorithms.GetDepthAt(onTime);
            var depthXoffTime = CutometerAlgorithms.GetDepthAt(onTime + offTime);

            ParamR0 = Math.Round(depthX, roundDigits);
            ParamR1 = Math.Round(depthXoffTime, roundDigits);

            // R2 stays null when the depth at onTime is not positive, which avoids division by
            // zero.
            if (depthX > 0)
                ParamR2 = Math.Round((depthX - depthXoffTime) / depthX, roundDigits);

            ParamR3 = Math.Round(CutometerAlgorithms.GetMaxDepthPoint(onTime).Y, roundDigits);

            if (CutometerAlgorithms.GetPressureAtCount(onTime) > 0)
                ParamR4 = Math.Round((CutometerAlgorithms.GetPressureAt(onTime) / CutometerAlgorithms.GetPressureAtCount(onTime)), roundDigits) * 100;

            ParamR8 = Math.Round(depthX - depthXoffTime, roundDigits);
        }
        /// <summary>
        /// Generate R parameter meta data at fixed points of the on and off times
        /// </summary>
        internal void ComputeTimePoints()
        {
            Initializer();

            ParamR0 = Math.Round(CutometerAlgorithms.GetDepthAt(0.1), roundDigits);
            ParamR1 = Math.Round(CutometerAlgorithms.GetDepthAt(onTime), roundDigits);
            ParamR2 = Math.Round(CutometerAlgorithms.GetDepthAt(onTime + 0.25 * offTime), roundDigits);
            ParamR3 = Math.Round(CutometerAlgorithms.GetDepthAt(onTime + 0.5 * offTime), roundDigits);
            // Rounded to a literal 4 places, while the neighbouring values use roundDigits.
            ParamR4 = Math.Round(CutometerAlgorithms.GetDepthAt(onTime + offTime), 4);
            // There is no zero check on the divisor.
            ParamR5 = Math.Round(CutometerAlgorithms.GetDepthAt(onTime + offTime) / CutometerAlgorithms.GetDepthAt(onTime), roundDigits);
        }
        /// <summary>
        /// Generate R parameter meta data for C chart with Switch inflection
        /// </summary>
        internal void ComputeWithDepthCurve()
        {
            Initializer();

            var depthX = CutometerAlgorithms.GetDepthAt(onTime);
            var depthXoffTime = CutometerAlgorithms.GetDepthAt(onTime + offTime);

            ParamR0 = Math.Round(depthX, roundDigits);
            ParamR1 = Math.Round(depthXoffTime, roundDigits);

            if (depthX > 0)
                ParamR2 = Math.Round((depthX - depthXoffTime) / depthX, roundDigits);

            ParamR3 = Math.Round(CutometerAlgorithms.GetMaxDepthPoint(onTime).Y, 4);

            if (CutometerAlgorithms.GetPressureAtCount(onTime) > 0)
                ParamR4 = Math.Round(CutometerAlgorithms.GetPressureAt(onTime) / CutometerAlgorithms.GetPressureAtCount(onTime), roundDigits) * 100;

            // The extension inflection point's X is a time; its depth is looked up again on the
            // sampled curve.
            var inflectionPointModel = CutometerAlgorithms.AnalyzeExtension(Depth_TimeArray, onTime);
            var depthIP = CutometerAlgorithms.GetDepthAt(inflectionPointModel.IP_Extension.X);

            var recvX = ParamR0.Value - depthIP;
            // R6 stays null when the depth at the inflection point is not positive.
            if (depthIP > 0)
                ParamR6 = Math.Round(recvX / depthIP, roundDigits);

            ParamR8 = Math.Round(depthX - depthXoffTime, roundDigits);
        }


        #endregion R parameter meta data for C chart

        #region R parameter meta data for D chart
        /// <summary>
        /// Generate R parameter meta data for D chart 
        /// </summary>
        internal void ComputeIntervals()
        {
            Initializer();

            ParamR0 = Math.Round(CutometerAlgorithms.GetDepthAt(onTime), roundDigits);
            ParamR1 = Math.Round(CutometerAlgorithms.GetDepthAt(onTime) - CutometerAlgorithms.GetDepthAt(onTime + 0.1), roundDigits);
            ParamR2 = Math.Round(CutometerAlgorithms.GetDepthAt(onTime + offTime), roundDigits);
            // R3 and R5 copy R0 and R2, so each pair always holds equal values.
            ParamR3 = ParamR0;
            // Samples 0.1 after the end of the last on-phase; with repetition 2, onTime 2, offTime
            // 1 that is 5.1.
            ParamR4 = Math.Round(CutometerAlgorithms.GetDepthAt(repetition * onTime + (repetition - 1) * offTime + 0.1), roundDigits);
            ParamR5 = ParamR2;
            ParamR6 = Math.Round((CutometerAlgorithms.GetDepthAt(onTime) - CutometerAlgorithms.GetDepthAt(onTime + 0.1)) / CutometerAlgorithms.GetDepthAt(onTime), roundDigits);
        }
        /// <summary>
        /// Generate R parameter meta data for D chart using inflection point
        /// </summary>
        internal void ComputeRecoveryInflection()
        {
            Initializer();

            var depthX = CutometerAlgorithms.GetDepthAt(onTime);
            var depthXoffTime = CutometerAlgorithms.GetDepthAt(onTime + offTime);

            ParamR0 = Math.Round(depthX, roundDigits);
            ParamR1 = Math.Round(depthXoffTime, roundDigits);

            if (depthX > 0)
                ParamR2 = Math.Round((depthX - depthXoffTime) / depthX, roundDigits);

            ParamR3 = Math.Round(CutometerAlgorithms.GetMaxDepthPoint(onTime).Y, roundDigits);

            if (CutometerAlgorithms.GetPressureAtCount(onTime) > 0)
                ParamR4 = Math.Round(CutometerAlgorithms.GetPressureAt(onTime) / CutometerAlgorithms.GetPressureAtCount(onTime), roundDigits) * 100;

            var inflectionPointModel = CutometerAlgorithms.AnalyzeRecovery(Depth_TimeArray, onTime);

            // Uses the Y of the recovery inflection point directly, unlike ComputeWithDepthCurve,
            // which looks up the depth at the point's X.
            var recvX = ParamR0.Value - (inflectionPointModel.IP_Recovery.Y);
            if (depthX > 0)
                ParamR7 = Math.Round(recvX / depthX, roundDigits);

            ParamR8 = Math.Round(depthX - depthXoffTime, roundDigits);
        }
        #endregion R parameter meta data for D chart
    }
}
