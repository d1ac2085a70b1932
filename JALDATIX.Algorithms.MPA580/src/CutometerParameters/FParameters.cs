/*
 * Derives F0–F4 from a two-row curve at 100 samples per second, using row 1 values as depths; the
 * constructor turns the on and off phase lengths from whole seconds into sample counts. Each Mode
 * method clears the parameters and computes F0 and F1 from depths and summed depths returned by
 * CutometerAlgorithms. Only Mode1 goes further, and only with at least ten repetitions. It calls
 * FindTurningPoints, which records one peak and one trough per cycle, then FitLogCurves, which
 * fits an upper and a lower curve through them and turns their areas into F2, F3 and F4. The
 * turning-point counts and the mean-versus-log flag are static, so every instance shares them and
 * they carry state between those two calls.
 */
namespace JALDATIX.Algorithms.MPA580.CutometerParameters
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using JALDATIX.Algorithms.MPA580;
    using JALDATIX.Algorithms.MPA580.CutometerModels;

    public class FParameters
    {
        /// <summary>
        /// Number of filled entries in troughPoints and peakPoints. Being static, it is overwritten
        /// by a Mode1 run on any instance; FitLogCurves reads it right after FindTurningPoints sets
        /// it.
        /// </summary>
        private static int troughCount = 0;
        private static int peakCount = 0;
        private int repetitions;
        private int onTime;
        private int offTime;
        private int onSamples;
        private int offSamples;
        /// <summary>
        /// Two rows of equal length; the fitting code reads only row 1, where index k lies k
        /// samples into the measurement.
        /// </summary>
        private double[][] curve;
        private List<CutometerSample> upperFit = null;
        private List<CutometerSample> lowerFit = null;
        private double? paramF2 = null;
        private double? paramF3 = null;
        private double? paramF4 = null;
        /// <summary>
        /// Turning points with X as a sample index and Y as a row-1 value times 1000, truncated to
        /// int; the arrays hold 100 entries, so the counts stop at 99.
        /// </summary>
        private Point[] troughPoints;
        private Point[] peakPoints;
        /// <summary>
        /// Upper log-model coefficients, reset to 0 and then increased by the
        /// ComputeLogCoefficients results, which stay NaN when the mean is used instead.
        /// </summary>
        private double upperDeltaL;
        private double upperDeltaS;
        private double lowerDeltaL;
        private double lowerDeltaS;

        /// <summary>
        /// True when a fit uses a flat mean of turning points instead of the log curve; each branch
        /// of the choice in FitLogCurves sets it, and ComputeLogCoefficients clears it before its
        /// own checks.
        /// </summary>
        private static bool useMean;

        private void ClearLowerFit()
        {
            this.lowerFit.Clear();
        }
        /// <summary>
        /// Nulls F0–F4, so parameters a mode does not compute read as null, such as F2–F4 after
        /// Mode2CTPlus or after Mode1 with fewer than ten repetitions.
        /// </summary>
        private void ResetParameters()
        {
            this.ParamF0 = null;
            this.ParamF1 = null;
            this.ParamF2 = null;
            this.ParamF3 = null;
            this.ParamF4 = null;
        }
        private void ClearUpperFit()
        {
            this.upperFit.Clear();
        }
        /// <summary>
        /// Slot 0 of both arrays holds the first sample. Each pass steps one on phase and takes a
        /// peak at its last sample, then steps one off phase and takes a trough at its last sample
        /// or at a lower one among the four before it. With 1 s phases (100 samples) the first peak
        /// is at X 99 and the first trough in X 195..199. The loop runs repetitions − 1 times, so
        /// 10 repetitions give counts of 10, and it reads the curve up to index (repetitions − 1) ×
        /// (onSamples + offSamples) − 1.
        /// </summary>
        private void FindTurningPoints()
        {
            troughCount = 1;
            peakCount = 1;

            this.peakPoints[0].X = 0;
            this.peakPoints[0].Y = (int)(1000 * this.curve[1][0]);
            this.troughPoints[0].X = 0;
            this.troughPoints[0].Y = (int)(1000 * this.curve[1][0]);

            int i;
            int pos = 0;
            for (i = 1; i < this.repetitions; i++)
            {
                pos += this.onSamples;
                this.peakPoints[peakCount].X = pos - 1;
                this.peakPoints[peakCount].Y = (int)(1000 * this.curve[1][pos - 1]);
                // Once the count reaches 99 it stays there, so later peaks overwrite slot 99 and
                // the 100-entry bound is never passed.
                if (peakCount < 99)
                    peakCount++;
                pos += this.offSamples;
                this.troughPoints[troughCount].X = pos - 1;
                this.troughPoints[troughCount].Y = (int)(1000 * this.curve[1][pos - 1]);
                int mini;
                int constant = this.troughPoints[troughCount].Y;
                // Walks back from pos − 2 to pos − 5, keeping the smallest scaled value; only
                // strictly smaller values replace it, so ties keep the later sample.
                for (mini = 2; mini <= 5; mini++)
                {
                    if ((int)(1000 * this.curve[1][pos - mini]) < constant)
                    {
                        this.troughPoints[troughCount].X = pos - mini;
                        this.troughPoints[troughCount].Y = (int)(1000 * this.curve[1][pos - mini]);
                        constant = this.troughPoints[troughCount].Y;
                    }
                }
                if (troughCount < 99)
                    troughCount++;
            }
        }
        /// <summary>
        /// Builds one fitted sample per count from 1 to repetitions × (onSamples + offSamples), an
        /// upper curve through the peaks and a lower one through the troughs. Each curve is either
        /// depth = 0.1 / ΔL / (ln x + ΔS) through two reference midpoints or, when those midpoints
        /// barely differ, the flat mean of turning points from index 3 on. Areas are sums of fitted
        /// depths times 0.01, one sample being 0.01 s since phases are seconds × 100.
        /// </summary>
        private void FitLogCurves()
        {
            this.upperDeltaL = 0;
            this.upperDeltaS = 0;
            int i;
            int pos;

            double qCoef;
            double q;
            double fittedDepth;
            double deltaL = double.NaN;
            double deltaS = double.NaN;
            // Later upper reference: midpoint of the last two recorded peaks.
            Point ptRef1 = this.Midpoint(this.peakPoints[peakCount - 2], this.peakPoints[peakCount - 1]);
            Point ptRef2;

            // A second trough below 5, a depth under 0.005, moves the early reference from peaks
            // 1–2 to peaks 3–4.
            if (this.troughPoints[1].Y < 5)
            {
                ptRef2 = this.Midpoint(this.peakPoints[3], this.peakPoints[4]);
            }
            else
            {
                ptRef2 = this.Midpoint(this.peakPoints[1], this.peakPoints[2]);
            }

            // A zero later reference would divide by zero. An early-to-late ratio above 0.94
            // counts as too little change for a log fit: 480 / 500 = 0.96 takes the mean, while
            // 470 / 500 = 0.94 still gets a log fit.
            if (ptRef1.Y == 0)
            {
                useMean = true;
            }
            else if ((double)ptRef2.Y / ptRef1.Y > 0.94)
            {
                useMean = true;
            }
            else
            {
                this.ComputeLogCoefficients(ptRef2, ptRef1, ref deltaL, ref deltaS);
            }
            // On the mean path deltaL and deltaS are still NaN here, so the upper coefficients
            // become NaN, but that path never reads them.
            this.upperDeltaL += deltaL;
            this.upperDeltaS += deltaS;
            this.ClearUpperFit();
            qCoef = 0;
            fittedDepth = 0;
            if (useMean)
            {
                // Mean of peaks 3 to peakCount − 1 in depth units; with 10 peaks that is 7 values
                // divided by peakCount − 3 = 7.
                i = 3;
                while (i < peakCount)
                {
                    fittedDepth = fittedDepth + (0.001 * this.peakPoints[i].Y);
                    i++;
                }
                fittedDepth = fittedDepth / (peakCount - 3);
            }

            // Total samples over all repetitions, e.g. 10 × (100 + 100) = 2000 fitted entries.
            pos = this.repetitions * (this.onSamples + this.offSamples);
            i = 1;
            while (i <= pos)
            {
                if (!useMean)
                {
                    // Counts start at 1 because ln 0 is negative infinity; at i = 1 the depth is
                    // 0.1 / ΔL / ΔS.
                    fittedDepth = 0.1 / this.upperDeltaL / (Math.Log(1 * i) + this.upperDeltaS);
                }
                this.upperFit.Add(new CutometerSample()
                {
                    Count = i,
                    Depth = fittedDepth
                });
                qCoef += fittedDepth;
                i++;
            }
            // Here fittedDepth is the fitted value at the last point, so this is the rectangle
            // at that level minus the area under the fit, times 0.01.
            this.paramF2 = 0.01 * (fittedDepth * pos - qCoef);
            this.lowerDeltaL = 0;
            this.lowerDeltaS = 0;

            // When the second trough is near zero, its X is subtracted from both lower references,
            // so they are measured from that trough, in line with the lower fit below, which
            // restarts its log at the second cycle.
            int offset = 0;
            if (this.troughPoints[1].Y < 5)
            {
                i = this.troughPoints[1].X;
                offset = i;
            }
            // Lower references: midpoint of the last two troughs and of troughs 3 and 4, with no
            // switch to troughs 1–2 as the peaks have.
            ptRef1 = this.Midpoint(this.troughPoints[troughCount - 2], this.troughPoints[troughCount - 1]);
            ptRef2 = this.Midpoint(this.troughPoints[3], this.troughPoints[4]);
            ptRef1.X -= offset;
            ptRef2.X -= offset;
            if (ptRef1.Y == 0)
            {
                useMean = true;
            }
            else if ((ptRef2.Y / (double)ptRef1.Y) > 0.94)
            {
                useMean = true;
            }
            else
            {
                this.ComputeLogCoefficients(ptRef2, ptRef1, ref deltaL, ref deltaS);
            }
            this.lowerDeltaL += deltaL;
            this.lowerDeltaS += deltaS;
            this.ClearLowerFit();
            q = 0;
            if (useMean)
            {
                // The lower mean starts again from 0; on the log path fittedDepth still holds the
                // last upper value, but every count overwrites it.
                fittedDepth = 0;
                i = 3;
                while (i < troughCount)
                {
                    fittedDepth = fittedDepth + (0.001 * this.troughPoints[i].Y);
                    i++;
                }
                fittedDepth = fittedDepth / (troughCount - 3);
            }

            if (offset == 0)
            {
                i = 1;
                while (i <= pos)
                {
                    if (!useMean)
                    {
                        fittedDepth = 0.1 / this.lowerDeltaL / (Math.Log(1 * i) + this.lowerDeltaS);
                    }
                    this.lowerFit.Add(new CutometerSample()
                    {
                        Count = i,
                        Depth = fittedDepth
                    }
                    );
                    q += fittedDepth;
                    i++;
                }
            }
            else
            {
                pos = this.repetitions * (this.onSamples + this.offSamples);
                // With an offset, counts 0..onSamples + offSamples get zero depths only on the log
                // path and add nothing to q. Later counts use ln(i − onSamples − offSamples), so
                // the log argument restarts at 1. In mean mode the list therefore begins at Count
                // onSamples + offSamples + 1.
                i = 0;
                while (i <= this.onSamples + this.offSamples)
                {
                    if (!useMean)
                    {
                        this.lowerFit.Add(new CutometerSample()
                        {
                            Count = i,
                            Depth = 0d
                        }
                        );
                    }
                    i++;
                }
                i = this.onSamples + this.offSamples + 1;
                while (i <= pos)
                {
                    if (!useMean)
                    {
                        fittedDepth = 0.1 / this.lowerDeltaL / (Math.Log(1 * (i - this.onSamples - this.offSamples)) + this.lowerDeltaS);
                    }
                    this.lowerFit.Add(new CutometerSample()
                    {
                        Count = i,
                        Depth = fittedDepth
                    }
                    );
                    q += fittedDepth;
                    i++;
                }
            }
            // F3 is the area between the upper and lower fits and F4 the area under the lower fit;
            // qCoef still holds the upper sum from above.
            this.paramF3 = 0.01 * (qCoef - q);
            this.paramF4 = 0.01 * q;
        }
        /// <summary>
        /// Halves each coordinate with integer division, dropping any .5: (99, 500) and (199, 301)
        /// give (149, 400).
        /// </summary>
        private Point Midpoint(Point a, Point b)
        {
            return new Point((a.X + b.X) / 2, (a.Y + b.Y) / 2);
        }
        /// <summary>
        /// Solves for ΔS and ΔL so that depth = 0.1 / ΔL / (ln x + ΔS) passes through both points,
        /// whose Y is depth × 1000. Equal products Y × (ln X + ΔS) at the two points give ΔS = (Div
        /// ln Xend − ln Xorigin) / (1 − Div) with Div = Yend / Yorigin; ΔL then makes the curve
        /// equal 0.001 × Yend at Xend. A zero origin Y, a ratio within 1e-8 of 1 or a zero end X
        /// sets useMean; deltaL is skipped only for a zero origin Y or end X.
        /// </summary>
        private void ComputeLogCoefficients(Point originPoint, Point endPoint, ref double deltaL, ref double deltaS)
        {
            useMean = false;
            if (originPoint.Y == 0)
            {
                useMean = true;
                return;
            }
            double Div = (double)endPoint.Y / originPoint.Y;
            deltaS = 1;
            if (Math.Abs(1 - Div) > 0.00000001)
            {
                deltaS = (Div * Math.Log(endPoint.X) - Math.Log(originPoint.X)) / (1 - Div);
            }
            else
            {
                useMean = true;
            }
            if (endPoint.X == 0)
            {
                useMean = true;
                return;
            }
            deltaL = 1 / (0.01 * endPoint.Y * (Math.Log(endPoint.X) + deltaS));
        }

        /// <summary>
        /// F0 and F1 are set by every Mode method, rounded to 4 places.
        /// </summary>
        public double? ParamF0 { get; internal set; }
        public double? ParamF1 { get; internal set; }
        /// <summary>
        /// F2–F4 are filled only by Mode1's turning-point branch and rounded there.
        /// </summary>
        public double? ParamF2
        {
            get { return paramF2; }
            internal set { paramF2 = value; }
        }
        public double? ParamF3
        {
            get { return paramF3; }
            internal set { paramF3 = value; }
        }
        public double? ParamF4
        {
            get { return paramF4; }
            internal set { paramF4 = value; }
        }
        /// <summary>
        /// Returns the list itself, so a held reference is cleared and refilled by the next
        /// FitLogCurves run.
        /// </summary>
        public List<CutometerSample> FitUpperCurve
        {
            get { return upperFit; }
        }
        public List<CutometerSample> FitLowerCurve
        {
            get { return lowerFit; }
        }

        /// <summary>
        /// ontime and offtime are whole seconds, each turned into 100 samples per second; the
        /// turning-point arrays are fixed at 100 entries.
        /// </summary>
        public FParameters(double[][] curve, int repetition, int ontime, int offtime)
        {
            if (curve[0].Length != curve[1].Length)
            {
                throw new ArgumentException(Messages.MessageText.GetMessage9());
            }
            if (curve.Length != 2)
            {
                throw new ArgumentException(Messages.MessageText.GetMessage10());
            }
            if (repetition < 1)
            {
                throw new ArgumentException(Messages.MessageText.GetMessage11());
            }
            this.curve = curve;
            this.repetitions = repetition;
            this.offTime = offtime;
            this.onTime = ontime;
            this.offSamples = offtime * 100;
            this.onSamples = ontime * 100;
            this.lowerFit = new List<CutometerSample>();
            this.upperFit = new List<CutometerSample>();
            this.troughPoints = new Point[100];
            this.peakPoints = new Point[100];
        }

        /// <summary>
        /// F0 is the rectangle onTime × depth at onTime minus the summed depth over the on phase.
        /// F1 is the off-phase summed depth minus offTime × depth at the end of the off phase,
        /// summing from one sample (0.01 s) after onTime.
        /// </summary>
        public void Mode1()
        {
            try
            {
                this.ResetParameters();
                double tonMean = CutometerAlgorithms.GetDepthAt(this.onTime);
                double toffMean = CutometerAlgorithms.GetDepthAt(this.onTime + this.offTime);
                double onTimeMean = this.onTime * tonMean;
                double offTimeMean = this.offTime * toffMean;
                double m1 = CutometerAlgorithms.SumDepthBetween(0, this.onTime);
                double m2 = CutometerAlgorithms.SumDepthBetween(this.onTime + 0.01, this.onTime + this.offTime);
                this.ParamF0 = Math.Round(onTimeMean - m1, 4);
                this.ParamF1 = Math.Round(m2 - offTimeMean, 4);

                // With fewer than ten repetitions F2–F4 stay null from ResetParameters.
                if (this.repetitions >= 10)
                {
                    this.FindTurningPoints();
                    if (peakCount > 1)
                    {
                        this.FitLogCurves();
                        this.ParamF2 = Math.Round(this.ParamF2.Value, 4);
                        this.ParamF3 = Math.Round(this.ParamF3.Value, 4);
                        this.ParamF4 = Math.Round(this.ParamF4.Value, 4);
                    }
                }
            }
            catch (Exception exception)
            {
                // Rethrows as a plain Exception carrying only the message, so callers cannot catch
                // the original exception type here.
                throw new Exception(exception.Message);
            }
        }
        /// <summary>
        /// Same F0 as Mode1; F1 compares the summed depth from onTime to 2 × onTime with onTime ×
        /// depth at 2 × onTime, so offTime is not used.
        /// </summary>
        public void Mode2CTPlus()
        {
            try
            {
                this.ResetParameters();
                double onTimeMean = this.onTime * CutometerAlgorithms.GetDepthAt(this.onTime);
                double m1Tp = this.onTime * CutometerAlgorithms.GetDepthAt(2 * this.onTime);
                double m1 = CutometerAlgorithms.SumDepthBetween(0, this.onTime);
                double m1p = CutometerAlgorithms.SumDepthBetween(this.onTime, 2 * this.onTime);
                this.ParamF0 = Math.Round(onTimeMean - m1, 4);
                this.ParamF1 = Math.Round(m1p - m1Tp, 4);
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message);
            }
        }
        /// <summary>
        /// Computes F0 and F1 exactly as Mode1 does, without turning points or F2–F4.
        /// </summary>
        public void Mode3CTPlus()
        {
            try
            {
                this.ResetParameters();
                double onTimeMean = this.onTime * CutometerAlgorithms.GetDepthAt(this.onTime);
                double offTimeMean = this.offTime * CutometerAlgorithms.GetDepthAt(this.onTime + this.offTime);
                double m1 = CutometerAlgorithms.SumDepthBetween(0, this.onTime);
                double m1p = CutometerAlgorithms.SumDepthBetween(this.onTime + 0.01, this.onTime + this.offTime);
                this.ParamF0 = Math.Round(onTimeMean - m1, 4);
                this.ParamF1 = Math.Round(m1p - offTimeMean, 4);
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message);
            }
        }
        /// <summary>
        /// Same computation as Mode3CTPlus.
        /// </summary>
        public void Mode4CTPlus()
        {
            try
            {
                this.ResetParameters();
                double onTimeMean = this.onTime * CutometerAlgorithms.GetDepthAt(this.onTime);
                double offTimeMean = this.offTime * CutometerAlgorithms.GetDepthAt(this.onTime + this.offTime);
                double m1 = CutometerAlgorithms.SumDepthBetween(0, this.onTime);
                double m1p = CutometerAlgorithms.SumDepthBetween(this.onTime + 0.01, this.onTime + this.offTime);
                this.ParamF0 = Math.Round(onTimeMean - m1, 4);
                this.ParamF1 = Math.Round(m1p - offTimeMean, 4);
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message);
            }
        }
    }
}
