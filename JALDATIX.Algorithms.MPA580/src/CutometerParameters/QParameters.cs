/*
 * Derives Q0–Q3 and related areas from a two-row curve, taking row 0 as x and row 1 as depth, with
 * 100 samples per on or off second. Mode1 first runs FitExtensionLine, which fits straight lines
 * to growing windows near the start, keeps the best by LineRegressionModel's ordering, and sets
 * IP_Extension and areas A0 and A. FitRecoveryLine then does the same with seven fixed windows at
 * the start of the off phase to set IP_Recovery and B0. Both fits fill the shared xWindow and
 * yWindow buffers. Only when onTime equals offTime does Mode1 split the off-phase area into parts
 * and express them as fractions of Q0.
 */
namespace JALDATIX.Algorithms.MPA580.CutometerParameters
{
    using JALDATIX.Algorithms.MPA580.CutometerModels;
    using JALDATIX.Algorithms.MPA580.Structs;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class QParameters
    {
        private double[][] curve;
        /// <summary>
        /// Количество повторений
        /// </summary>
        private int repetitions;
        /// <summary>
        /// Длина активной фазы в единицах массива (1с = 100)
        /// </summary>
        private int onSamples;
        /// <summary>
        /// Длина пассивной фазы в единицах массива (1с = 100)
        /// </summary>
        private int offSamples;
        /// <summary>
        /// Длина активной фазы в секундах
        /// </summary>
        private int onTime;
        /// <summary>
        /// Длина пассивной фазы в секундах
        /// </summary>
        private int offTime;

        /// <summary>
        /// Scratch buffers for regression input, replaced before each fit; after a fit returns they
        /// still hold its last window.
        /// </summary>
        private double[] xWindow;
        private double[] yWindow;
        /// <summary>
        /// Length of row 1, the end bound of the recovery scan.
        /// </summary>
        private int sampleCount;
        /// <summary>
        /// Largest perpendicular distance from a fitted line at which a sample still counts as
        /// lying on it.
        /// </summary>
        private const double DistanceTolerance = 0.007;

        // Methods

        private void ResetParameters()
        {
            // Only the Q values are cleared; areas, coefficients and IP points keep earlier values
            // until a fit overwrites them.
            this.ParamQ0 = null;
            this.ParamQ1 = null;
            this.ParamQ2 = null;
            this.ParamQ3 = null;
        }
        /// <summary>
        /// Fits onSamples / 3 windows that start at index onTime + 1 and grow from 4 samples by one
        /// per pass; with onTime 2 that is 66 windows of 4..69 samples starting at index 3. The
        /// chosen line sets CorelineExtC0 and CorelineExtC1, then every on-phase sample within
        /// DistanceTolerance of it is gathered. IP_Extension takes the largest x and the largest y
        /// of those samples separately, so it need not be a single sample.
        /// </summary>
        private void FitExtensionLine()
        {
            double determinationCoef = 0;
            double constantC0 = 0;
            double constantC1;

            List<LineRegressionModel> calculations = new List<LineRegressionModel>();
            for (int i = 0; i < (this.onTime * 100) / 3; i++)
            {
                this.xWindow = new double[4 + i];
                this.yWindow = new double[4 + i];
                for (int j = 0; j < this.xWindow.Length; j++)
                {
                    this.xWindow[j] = this.curve[0][j + this.onTime + 1];
                    this.yWindow[j] = this.curve[1][j + this.onTime + 1];
                }
                // The three outs fill RsQuare, Intercept and Slope in that order, as recorded
                // below.
                JALDATIX.HMath.LinearRegression.SimpleRegression.Fit(this.xWindow, this.yWindow, out determinationCoef, out constantC0, out constantC1);
                calculations.Add(new LineRegressionModel() { Intercept = constantC0, Slope = constantC1, RsQuare = determinationCoef });
            }
            // Max() ranks by LineRegressionModel's own comparison.
            LineRegressionModel bestLine = calculations.Max();
            this.CorelineExtC0 = bestLine.Intercept;
            this.CorelineExtC1 = bestLine.Slope;
            int index = -1;
            var errorRange = new List<PointD>();
            index = 0;
            while (index < this.onSamples)
            {
                double y = this.curve[1][index];
                double x = this.curve[0][index];
                double result = (this.CorelineExtC1 * x) + this.CorelineExtC0;
                // Vertical gap times cos(atan slope) is the perpendicular distance: with slope 1 a
                // gap of 0.009 becomes about 0.0064, inside the 0.007 tolerance.
                double angle = Math.Cos(Math.Atan(this.CorelineExtC1));
                if (Math.Abs(Math.Abs(y - result) * angle) < DistanceTolerance)
                {
                    errorRange.Add(new PointD(x, y));
                }
                index++;
            }
            if (errorRange.Count > 0)
            {
                this.IP_Extension = new PointD((from X in errorRange
                                                select X.X).Max(), (from X in errorRange
                                                                    select X.Y).Max());
                // A0 is depth at the end of the on phase times onSamples / 100, the on time in
                // seconds; A then subtracts 0.5 × depth² / slope. With depth 0.5, 2 s and slope 2:
                // A0 = 1.0 and A = 1.0 − 0.0625 = 0.9375.
                this.AreaA0 = this.curve[1][this.onSamples] * this.onSamples / 100;
                this.AreaA = this.AreaA0 - ((0.5 * this.curve[1][this.onSamples] * this.curve[1][this.onSamples]) / this.CorelineExtC1);

                if (CutometerAlgorithms.GetVerbose())
                {
                    Console.WriteLine(Messages.MessageText.GetMessage12(), this.IP_Extension.X, this.IP_Extension.Y);
                }
            }

        }
        /// <summary>
        /// Fits seven candidate lines near the start of the off phase. Three take 6 samples from
        /// onSamples, onSamples + 1 and onSamples + 2; two take 4 and 5 samples from onSamples + 3;
        /// two take 9 samples from onSamples and onSamples + 1. The curve must therefore hold at
        /// least onSamples + 10 samples. Samples from onSamples to the end within DistanceTolerance
        /// of the best line give IP_Recovery, the largest x with the smallest y.
        /// </summary>
        private void FitRecoveryLine()
        {
            this.xWindow = new double[6];
            this.yWindow = new double[6];
            double coc, cs, c1;

            for (int i = 0; i < 6; i++)
            {
                this.xWindow[i] = this.curve[0][i + this.onSamples];
                this.yWindow[i] = this.curve[1][i + this.onSamples];
            }
            JALDATIX.HMath.LinearRegression.SimpleRegression.Fit(this.xWindow, this.yWindow, out coc, out cs, out c1);
            var oResultLiner = new LineRegressionModel() { Intercept = cs, Slope = c1, RsQuare = coc };

            for (int i = 0; i < 6; i++)
            {
                this.xWindow[i] = this.curve[0][i + 1 + this.onSamples];
                this.yWindow[i] = this.curve[1][i + 1 + this.onSamples];
            }
            JALDATIX.HMath.LinearRegression.SimpleRegression.Fit(this.xWindow, this.yWindow, out double coefcd1, out double constantcd1, out double coeffaccelerationd1);
            var oResultLinercd1 = new LineRegressionModel() { Intercept = constantcd1, Slope = coeffaccelerationd1, RsQuare = coefcd1 };

            for (int i = 0; i < 6; i++)
            {
                this.xWindow[i] = this.curve[0][i + 2 + this.onSamples];
                this.yWindow[i] = this.curve[1][i + 2 + this.onSamples];
            }
            JALDATIX.HMath.LinearRegression.SimpleRegression.Fit(this.xWindow, this.yWindow, out double coefcd2, out double constantcd2, out double coeffaccelerationcd2);
            var oResultLinercd2 = new LineRegressionModel() { Intercept = constantcd2, Slope = coeffaccelerationcd2, RsQuare = coefcd2 };

            // New 4-entry buffers, since the loops above reused the 6-entry ones.
            this.xWindow = new double[4];
            this.yWindow = new double[4];
            for (int i = 0; i < 4; i++)
            {
                this.xWindow[i] = this.curve[0][i + 3 + this.onSamples];
                this.yWindow[i] = this.curve[1][i + 3 + this.onSamples];
            }
            JALDATIX.HMath.LinearRegression.SimpleRegression.Fit(this.xWindow, this.yWindow, out double coefcd3, out double constantcd3, out double coeffaccelerationcd3);
            var oResultLinercd3 = new LineRegressionModel() { Intercept = constantcd3, Slope = coeffaccelerationcd3, RsQuare = coefcd3 };
            this.xWindow = new double[5];
            this.yWindow = new double[5];
            for (int i = 0; i < 5; i++)
            {
                this.xWindow[i] = this.curve[0][i + 3 + this.onSamples];
                this.yWindow[i] = this.curve[1][i + 3 + this.onSamples];
            }
            JALDATIX.HMath.LinearRegression.SimpleRegression.Fit(this.xWindow, this.yWindow, out double coefcdd1, out double constantcdd1, out double coeffaccelerationcdd1);
            var oResultLinercdd1 = new LineRegressionModel() { Intercept = constantcdd1, Slope = coeffaccelerationcdd1, RsQuare = coefcdd1 };


            this.xWindow = new double[9];
            this.yWindow = new double[9];
            for (int i = 0; i < 9; i++)
            {
                this.xWindow[i] = this.curve[0][i + this.onSamples];
                this.yWindow[i] = this.curve[1][i + this.onSamples];
            }
            JALDATIX.HMath.LinearRegression.SimpleRegression.Fit(this.xWindow, this.yWindow, out double coefrd1, out double constantrd1, out double coeffaccelerationrd1);
            var oResultLinedr1 = new LineRegressionModel() { Intercept = constantrd1, Slope = coeffaccelerationrd1, RsQuare = coefrd1 };

            for (int i = 0; i < 9; i++)
            {
                this.xWindow[i] = this.curve[0][i + 1 + this.onSamples];
                this.yWindow[i] = this.curve[1][i + 1 + this.onSamples];
            }
            JALDATIX.HMath.LinearRegression.SimpleRegression.Fit(this.xWindow, this.yWindow, out double coefrd2, out double constantrd2, out double coeffaccelerationrd2);
            var oResultLinedr2 = new LineRegressionModel() { Intercept = constantrd2, Slope = coeffaccelerationrd2, RsQuare = coefrd2 };

            var calculations = new List<LineRegressionModel>();
            calculations.Add(oResultLiner); calculations.Add(oResultLinercd1); calculations.Add(oResultLinercd2); calculations.Add(oResultLinercd3); calculations.Add(oResultLinercdd1); calculations.Add(oResultLinedr1); calculations.Add(oResultLinedr2);
            LineRegressionModel bestLine = calculations.Max();
            int index = -1;
            var errorRange = new List<PointD>();
            index = this.onSamples;
            // Scans from the start of the off phase to the last sample.
            while (index < this.sampleCount)
            {
                double y1 = this.curve[1][index];
                double x1 = this.curve[0][index];
                double result1 = (bestLine.Slope * x1) + bestLine.Intercept;
                double angle1 = Math.Cos(Math.Atan(bestLine.Slope));
                if (Math.Abs(Math.Abs(y1 - result1) * angle1) < DistanceTolerance)
                {
                    errorRange.Add(new PointD(x1, y1));
                }
                index++;
            }
            if (errorRange.Count > 0)
            {
                this.IP_Recovery = new PointD(errorRange.Max(X => X.X), errorRange.Min(X => X.Y));
                // B0 is the same rectangle as A0: end-of-on-phase depth times the on time in
                // seconds.
                this.AreaB0 = this.curve[1][this.onSamples] * this.onSamples / 100;

                if (CutometerAlgorithms.GetVerbose())
                {
                    Console.WriteLine(Messages.MessageText.GetMessage13(), this.IP_Recovery.X, this.IP_Recovery.Y);
                }
            }
        }

        public PointD IP_Recovery { get; internal set; }
        public PointD IP_Extension { get; internal set; }
        public double AreaA { get; internal set; }
        public double AreaB { get; internal set; }
        public double AreaA0 { get; internal set; }
        public double AreaB0 { get; internal set; }
        public double AreaBv { get; internal set; }
        public double AreaBe { get; internal set; }
        public double CorelineExtC0 { get; internal set; }
        public double CorelineExtC1 { get; internal set; }
        public double CorelineRecC0 { get; internal set; }
        public double CorelineRecC1 { get; internal set; }
        public double? ParamQ0 { get; internal set; }
        public double? ParamQ1 { get; internal set; }
        public double? ParamQ2 { get; internal set; }
        public double? ParamQ3 { get; internal set; }
        public QParameters(double[][] curve, int repetition, int onTime, int offTime)
        {
            if (curve[0].Length != curve[1].Length)
            {
                throw new ArgumentException(Messages.MessageText.GetMessage9());
            }
            if (curve.Length != 2)
            {
                throw new ArgumentException(Messages.MessageText.GetMessage10());
            }
            this.curve = curve;
            this.sampleCount = this.curve[1].Length;
            this.repetitions = repetition;
            this.onSamples = onTime * 100;
            this.offSamples = offTime * 100;
            this.onTime = onTime;
            this.offTime = offTime;
        }

        /// <summary>
        /// Both fits always run; when offTime differs from onTime the Q values stay null while the
        /// fit results remain set.
        /// </summary>
        public void Mode1()
        {
            this.ResetParameters();
            this.FitExtensionLine();
            this.FitRecoveryLine();
            if (this.offTime != this.onTime)
            {
                return;
            }
            // Q0 is offTime × depth at the end of the on phase; AreaB is Q0 minus ComputeArea over
            // the off phase, rounded to 5 places.
            this.ParamQ0 = this.offTime * CutometerAlgorithms.GetDepthAt(this.onTime);
            this.AreaB = Math.Round((((double)this.ParamQ0) - CutometerAlgorithms.ComputeArea(this.onTime, this.onTime + this.offTime)), 5);
            // AreaBe multiplies the depth drop from onTime to IP_Recovery by a width of offTime
            // minus half of IP_Recovery.X − offTime; since offTime equals onTime here, that
            // difference is the x distance past the end of the on phase. With depth 0.5,
            // IP_Recovery (2.2, 0.35) and offTime 2 it is 0.15 × 1.9 = 0.285.
            this.AreaBe = Math.Round((CutometerAlgorithms.GetDepthAt(this.onTime) - this.IP_Recovery.Y) * (this.offTime - ((this.IP_Recovery.X - this.offTime) / 2)), 5);
            // AreaBv is what remains of AreaB after AreaBe, left unrounded.
            this.AreaBv = this.AreaB - this.AreaBe;

            if (CutometerAlgorithms.GetVerbose())
            {
                Console.WriteLine(Messages.MessageText.GetMessage14(), (double)this.ParamQ0, this.AreaB, this.AreaBe, this.AreaBv);
            }

            // Q1–Q3 are AreaB, AreaBe and AreaBv as fractions of Q0: with Q0 1.0, AreaB 0.4 and
            // AreaBe 0.285 they are 0.4, 0.285 and 0.115. A Q0 of 0 gives infinite or NaN ratios,
            // not an exception.
            double result = (this.AreaB / (double)this.ParamQ0);
            this.ParamQ1 = Math.Round(result, 4);
            double num2 = (this.AreaBe / (double)this.ParamQ0);
            this.ParamQ2 = Math.Round(num2, 4);
            double num3 = (this.AreaBv / (double)this.ParamQ0);
            this.ParamQ3 = Math.Round(num3, 4);
        }
    }
}
