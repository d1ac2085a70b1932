using System;
using System.Collections.Generic;
using System.Linq;

namespace CKTMHex_Lib.PredictionTemperature
{
    /// <summary>
    /// This class implements the model parameters to fit temperature data to a model function.
    /// </summary>
    public class ParametersModel
    {
        // T0- offset
        /// <summary>
        /// Temperature offset of temperature function
        /// </summary>
        public double T0 { get; internal set; }
        // T1- factor
        /// <summary>
        /// Scale factor of temperature function
        /// </summary>
        public double T1 { get; internal set; }
        
        // time constant
        /// <summary>
        /// Time constant of temperature function
        /// </summary>
        public double Tau { get; internal set; }

        /// <summary>
        /// Constants for the implementation of a temperature function
        /// </summary>
        /// <param name="t0">Temperature offset of function</param>
        /// <param name="t1">Scale factor of function</param>
        /// <param name="tau">Time constant of function</param>
        public ParametersModel(double t0, double t1, double tau)
        {
            // T0 and T1 are start and end values of the warm-up curve; Tau is an inverse time
            // constant.
            T0 = t0;
            T1 = t1;
            Tau = tau;
        }
    }




    /// <summary>
    /// This class has been implemented for model prediction of skin temperature inside a measuring
    /// chamber.
    /// </summary>
    public partial class PredictSkinTemperature
    {
        /// <summary>
        /// Last fitted (start, end) pair per model, passed back as the start value of the next fit.
        /// </summary>
        private Tuple<double, double> pars = null;
        private Tuple<double, double> pars_1 = null;
        private Tuple<double, double> pars_2 = null;
        private Tuple<double, double> pars_3 = null;

        private int nMaxDataSamples;

        /// <summary>
        /// Fixed inverse time constants (1/s) for the four models; 0.02 matches a 50 s time
        /// constant.
        /// </summary>
        private const double tauParameter = 0.02;
        private const double tauParameter2 = 0.0165371258475277;
        private const double tauParameter3 = 0.015384615384615385;
        private const double tauParameter4 = 0.014285714285714285;

        private DateTime? t_start_;

        /// <summary>
        /// Time constant of the setup in s.
        /// </summary>
        public double _tau;

        /// <summary>
        /// Fitting starts only once this many samples exist; earlier samples are just stored.
        /// </summary>
        private static int nMinTimeDepData = 10; // Minimum of data samples with time dependence

        /// <summary>
        /// The method used for the function to be fitted.
        /// </summary>
        public static Func<double, double, double, double, double> ModelFunc = GetModelFuncValue;
        /// <summary>
        /// This method performs a model function
        /// </summary>
        public static Func<double, double, double, double> ModelFunc1 = GetModelFuncValue;
        /// <summary>
        /// This method performs a model function
        /// </summary>
        public static Func<double, double, double, double> ModelFunc2 = GetModelFuncValue2;
        /// <summary>
        /// This method performs a model function
        /// </summary>
        public static Func<double, double, double, double> ModelFunc3 = GetModelFuncValue3;
        /// <summary>
        /// This method performs a model function
        /// </summary>
        public static Func<double, double, double, double> ModelFunc4 = GetModelFuncValue4;

        private Tuple<double, double> Pars { get { return pars; } set { pars = value; } }
        private Tuple<double, double> Pars1 { get { return pars_1; } set { pars_1 = value; } }
        private Tuple<double, double> Pars2 { get { return pars_2; } set { pars_2 = value; } }
        private Tuple<double, double> Pars3 { get { return pars_3; } set { pars_3 = value; } }

        /// <summary>
        /// Tau value or time constant of the setup in s.
        /// </summary>
        public double Tau { get { return _tau; } set { _tau = value; } }

        /// <summary>
        /// Number of data samples to be used for fitting.
        /// </summary>
        public int NumberOfSamples { get { return DataSamples.Count; } }

        // Input data sample values
        /// <summary>
        /// Input data samples to be used for fitting.
        /// </summary>
        public List<TemperatureSample> DataSamples { get; set; } = new List<TemperatureSample>();

        /// <summary>
        /// Output histories: one entry per successful PerformFitting call. They stay null until
        /// TemperatureSampleSetValid runs.
        /// </summary>
        List<double> T1__;
        List<double> T1_1__;
        List<double> T1_2__;
        List<double> T1_3__;
        List<double> T1Res__;
        List<double> T1Err1__;
        List<double> T1Err1_1__;
        List<double> T1Err1_2__;
        List<double> T1Err1_3__;
        List<double> T1Err2__;
        List<double> T1Err2_1__;
        List<double> T1Err2_2__;
        List<double> T1Err2_3__;
        List<int> nValid__;
        /* Output data */

        /// <summary>
        /// T1 results
        /// </summary>
        public List<double> T1 { get => T1__; set => T1__ = value; }
        /// <summary>
        /// T1 results
        /// </summary>
        public List<double> T1_1 { get => T1_1__; set => T1_1__ = value; }
        /// <summary>
        /// T1 results
        /// </summary>
        public List<double> T1_2 { get => T1_2__; set => T1_2__ = value; }
        /// <summary>
        /// T1 results
        /// </summary>
        public List<double> T1_3 { get => T1_3__; set => T1_3__ = value; }
        /// <summary>
        /// T1 results
        /// </summary>
        public List<double> T1Res { get => T1Res__; set => T1Res__ = value; }
        /// <summary>
        /// T1 results
        /// </summary>
        public List<double> T1Err1 { get => T1Err1__; set => T1Err1__ = value; }
        /// <summary>
        /// T1 results
        /// </summary>
        public List<double> T1Err1_1 { get => T1Err1_1__; set => T1Err1_1__ = value; }
        /// <summary>
        /// T1 results
        /// </summary>
        public List<double> T1Err1_2 { get => T1Err1_2__; set => T1Err1_2__ = value; }
        /// <summary>
        /// T1 results
        /// </summary>
        public List<double> T1Err1_3 { get => T1Err1_3__; set => T1Err1_3__ = value; }
        /// <summary>
        /// T1Err2 (negative T1 error)
        /// </summary>
        public List<double> T1Err2 { get => T1Err2__; set => T1Err2__ = value; }
        /// <summary>
        /// T1Err2_1 (negative T1 error)
        /// </summary>
        public List<double> T1Err2_1 { get => T1Err2_1__; set => T1Err2_1__ = value; }
        /// <summary>
        /// T1Err2_2 (negative T1 error)
        /// </summary>
        public List<double> T1Err2_2 { get => T1Err2_2__; set => T1Err2_2__ = value; }
        /// <summary>
        /// T1Err2_3 (negative T1 error)
        /// </summary>
        public List<double> T1Err2_3 { get => T1Err2_3__; set => T1Err2_3__ = value; }

        /// <summary>
        /// Number of samples that have been used for curve fitting.
        /// </summary>
        public List<int> nValid { get => nValid__; set => nValid__ = value; }

        /// <summary>
        /// Data set on which curve fitting was performed.
        /// </summary>
        public int nData { get { return DataSamples == null ? 0 : DataSamples.Count; } }

        private void AddSampleBE(TemperatureSample aSample)
        {
            DataSamples.Add(aSample);
            // With fewer than nMinTimeDepData samples nothing is fitted and the output lists stay
            // null.
            if (nData < nMinTimeDepData) return; // not enough data samples in order to perform a fitting
            // Runs once, when the threshold is first reached, so the output lists are created
            // before the first fit appends to them.
            if (nData == nMinTimeDepData)
            {
                /* mark all data samples as valid, when data sample amount has been achieved for first time */
                TemperatureSampleSetValid();
            }
            
            // Check if first (oldest) data samples have to masked out
            int nInvalidIndex = nData - nMaxDataSamples;
            if (nInvalidIndex > 0)
            {
                for (int i = 0; i < nInvalidIndex; i++)
                {
                    DataSamples[i].IsValid = false;
                    DataSamples[i].IsValid_1 = false;
                    DataSamples[i].IsValid_2 = false;
                    DataSamples[i].IsValid_3 = false;
                }
            }
            PerformFitting();
        }

        /// <summary>
        /// Add a data sample to the input data buffer.
        /// </summary>
        /// <param name="timeStamp">Current time (actual)</param>
        /// <param name="temperature">Measured data sample (value)</param>
        public void AddValue(DateTime timeStamp, double temperature)
        {
            // The first timestamp becomes time zero, so sample times are seconds since the first
            // AddValue.
            if (!t_start_.HasValue)
            {
                t_start_ = timeStamp;
            }

            if (t_start_.HasValue)
            {
                TimeSpan dur = timeStamp - t_start_.Value;
                double dSec = dur.TotalSeconds;
                AddSampleBE(new TemperatureSample(dSec, temperature, true));
            }
        }

        /// <summary>
        /// Batch constructor. Validity starts as null until the threshold check marks the first
        /// samples. tMax sets the window, but _tau keeps its default 0.
        /// </summary>
        public PredictSkinTemperature(double[] t_s, double[] t_C, int tMax = 45)
        {
            if (t_s == null || t_C == null)
                throw new ArgumentException("Arrays must not be null");
            if (DataSamples == null) DataSamples = new List<TemperatureSample>();

            for (int i = 0; i < t_s.Length; i++)
                DataSamples.Add(new TemperatureSample(t_s[i], t_C[i], null));
            

            // The loop runs over t_s, so a longer t_C is caught here; a shorter t_C throws
            // IndexOutOfRange inside the loop.
            if (nData != t_C.Length) throw new ArgumentException("Array lengths are different.");
            nMaxDataSamples = tMax;


            if (nData >= nMinTimeDepData)
            {
                TemperatureSampleSetValid();
                PerformFitting();
            }

        }

        /// <summary>
        /// The tau argument is stored, but the fits below use the tauParameter constants.
        /// </summary>
        public PredictSkinTemperature(double tau = 0.02,int tMax=30)
        {
            this._tau = tau;
            this.nMaxDataSamples = tMax;

            if (DataSamples == null) DataSamples = new List<TemperatureSample>();
        }


        /// <summary>
        /// implements the model function "p0 + (p1 - p0) * (1 - exp(-p2 * t))"
        /// </summary>
        /// <param name="p0">first parameter</param>
        /// <param name="p1">2nd parameter</param>
        /// <param name="p2">3rd parameter - inverse time constant</param>
        /// <param name="t">time in seconds</param>
        /// <returns>Function value</returns>
#pragma warning disable IDE0060 // Remove unused parameter
        private static double GetModelFuncValue(double p0, double p1, double p2, double t)
        {
            // At t = 0 this equals p0; as t grows it approaches p1. p2 is the inverse time
            // constant.
            return p0 + (p1 - p0) * (1 - Math.Exp(-p2*t));
        }

        private double GetModelFuncValueInstance(double p0, double p1, double p2, double p3)
        {
            // Same curve with the roles swapped: p2 is the time and p3 the inverse time constant.
            return p0 + (p1 - p0) * (1 - Math.Exp(-p3 *p2));
        }
#pragma warning restore IDE0060 // Remove unused parameter
        


        /// <summary>
        /// The two-parameter models differ only in their fixed inverse time constant.
        /// </summary>
        private static double GetModelFuncValue(double p0, double p1, double t)
        {
            return p0 + (p1 - p0) * (1 - Math.Exp(-t * tauParameter));
        }

        
        private static double GetModelFuncValue2(double p0, double p1, double t)
        {
            return p0 + (p1 - p0) * (1 - Math.Exp(-t * tauParameter2));
        }

        private static double GetModelFuncValue3(double p0, double p1, double t)
        {
            return p0 + (p1 - p0) * (1 - Math.Exp(-t * tauParameter3));
        }

        private static double GetModelFuncValue4(double p0, double p1, double t)
        {
            return p0 + (p1 - p0) * (1 - Math.Exp(-t * tauParameter4));
        }

        /// <summary>
        /// Calculates the model parameters (offset, end value) of the curve running through two points.
        /// </summary>
        /// <param name="t_1">Time of first point (s)</param>
        /// <param name="t_2">Time of second point (s)</param>
        /// <param name="T_1">Temperature at first point</param>
        /// <param name="T_2">Temperature at second point</param>
        /// <param name="tau">Inverse time constant of the model function</param>
        /// <returns>Model parameters</returns>
        private Tuple<double, double> GetModelFuncThresholdBE(double t_1, double t_2, double T_1, double T_2, double tau)
        {
            // Solves the two-point system for the start value: with e_i = 1 - exp(-tau*t_i), T_i =
            // p0 + (p1 - p0)*e_i. t_1 = 0 makes e_1 = 0 and divides by zero; equal times give an
            // infinite or NaN result.
            double startValue = T_1 - (T_1 - T_2) / (1 - (1 - Math.Exp(-t_2 * tau)) / (1 - Math.Exp(-t_1 * tau)));

            // End value p1 = p0 + (T_1 - T_2)/(e_1 - e_2), from the same system.
            double endValue = startValue + (T_1 - T_2) / (1 - Math.Exp(-t_1 * tau) - (1 - Math.Exp(-t_2 * tau)));
            return new Tuple<double, double>(startValue, endValue);
            
        }

        /// <summary>
        /// Marks only the first nMinTimeDepData samples valid for all four models and resets every
        /// output list, clearing previous results.
        /// </summary>
        private void TemperatureSampleSetValid()
        {
            for (int i = 0; i < nMinTimeDepData; i++)
            {
                DataSamples[i].IsValid = true;
                DataSamples[i].IsValid_1 = true;
                DataSamples[i].IsValid_2 = true;
                DataSamples[i].IsValid_3 = true;
            }
            T1 = new List<double>();
            T1Res = new List<double>();
            T1Err1 = new List<double>();
            T1Err2 = new List<double>();
            nValid = new List<int>();
            T1_1 = new List<double>();
            T1Err1_1 = new List<double>();
            T1Err2_1 = new List<double>();
            T1_2 = new List<double>();
            T1Err1_2 = new List<double>();
            T1Err2_2 = new List<double>();
            T1_3 = new List<double>();
            T1Err1_3 = new List<double>();
            T1Err2_3 = new List<double>();
        }

        /// <summary>
        /// Runs four fits with the same steps: fit, store the validity mask, bound the prediction
        /// at tPredict2 with a ±3 sigma band, and append. Any model with no valid samples left
        /// stops the run, so later models get no entry for that call.
        /// </summary>
        private void PerformFitting()
        {
            int nEntries = this.NumberOfSamples;

            Tuple<double, double> fitPars = null;

            var TDataRes = new double[nEntries];

            double sigma = double.NaN;
         
            bool[] isValidAdd = new bool[nEntries];

            var times = DataSamples.Select(p => p.Time).ToArray();
            var temperatures = DataSamples.Select(p => p.Temperature).ToArray();
            var isValidIdx = DataSamples.Select(p => p.IsValid).ToArray();
            var isValidIdx_1 = DataSamples.Select(p => p.IsValid_1).ToArray();
            var isValidIdx_2 = DataSamples.Select(p => p.IsValid_2).ToArray();
            var isValidIdx_3 = DataSamples.Select(p => p.IsValid_3).ToArray();

            // Error bands are evaluated at 1000 s, where exp(-0.02*1000) is about 2e-9, so the
            // prediction is practically the end value.
            double tPredict2 = 1000; // Prediction time in s

            FitModelFunc(out fitPars, out TDataRes, out sigma, out isValidAdd, times, temperatures, Pars, isValidIdx, ModelFuncType.Model1);
            // Stored so the next call starts from this result.
            Pars = new Tuple<double, double>(fitPars.Item1, fitPars.Item2);

            for (int i = 0; i < nEntries; i++) DataSamples[i].IsValid = isValidAdd[i];

            var FirstVal = DataSamples.Find(p => p.IsValid);

            if (FirstVal == null) return;

            // The band is pinned at the first and last valid times; both may be the same sample if
            // only one is valid.
            var t = new double[] { DataSamples.Find(p => p.IsValid).Time, DataSamples.FindLast(p => p.IsValid).Time };

            var Tk = new double[] { GetModelFuncValue(fitPars.Item1, fitPars.Item2, t[0]), GetModelFuncValue(fitPars.Item1, fitPars.Item2, t[1]) }; //function values from regression curve

            // First point lowered and last point raised by 3 sigma gives the steeper curve; the
            // next pair gives the flatter one.
            var tdata_2 = new double[] { Tk[0] - sigma * 3, Tk[1] + sigma * 3 };
            var par_Err = GetModelFuncThresholdBE(t[0], t[1], tdata_2[0], tdata_2[1], tauParameter);

            var tdata_3 = new double[] { Tk[0] + sigma * 3, Tk[1] - sigma * 3 };
            var par_Err1 = GetModelFuncThresholdBE(t[0], t[1], tdata_3[0], tdata_3[1], tauParameter);

            // The error terms are signed distances from the fitted prediction, not magnitudes.
            var T1Val_Err1 = GetModelFuncValue(par_Err1.Item1, par_Err1.Item2, tPredict2) - GetModelFuncValue(fitPars.Item1, fitPars.Item2, tPredict2);
            var T1Val_Err2 = GetModelFuncValue(par_Err.Item1, par_Err.Item2, tPredict2) - GetModelFuncValue(fitPars.Item1, fitPars.Item2, tPredict2);

            // Only the first model records its residual sigma and the valid count.
            T1__.Add(fitPars.Item2);
            T1Res__.Add(sigma);
            T1Err1__.Add(T1Val_Err1);
            T1Err2__.Add(T1Val_Err2);
            // The count uses the mask from before this fit, not the updated isValidAdd.
            nValid.Add(isValidIdx.Where(p => p).Count());

            FitModelFunc(out fitPars, out TDataRes, out sigma, out isValidAdd, times, temperatures, Pars1, isValidIdx_1, ModelFuncType.Model2);
            Pars1 = new Tuple<double, double>(fitPars.Item1, fitPars.Item2);

            for (int i = 0; i < nEntries; i++)
                DataSamples[i].IsValid_1 = isValidAdd[i];

            /* calculate for each 'valid' entry the corresponding temperature value */
            FirstVal = DataSamples.Find(p => p.IsValid_1);
            if (FirstVal == null) return;

            t = new double[] { DataSamples.Find(p => p.IsValid_1).Time, DataSamples.FindLast(p => p.IsValid_1).Time };

            Tk = new double[] { GetModelFuncValue2(fitPars.Item1, fitPars.Item2, t[0]), GetModelFuncValue2(fitPars.Item1, fitPars.Item2, t[1]) };

            tdata_2 = new double[] { Tk[0] - sigma * 3, Tk[1] + sigma * 3 };
            par_Err = GetModelFuncThresholdBE(t[0], t[1], tdata_2[0], tdata_2[1], tauParameter2);

            tdata_3 = new double[] { Tk[0] + sigma * 3, Tk[1] - sigma * 3 };
            par_Err1 = GetModelFuncThresholdBE(t[0], t[1], tdata_3[0], tdata_3[1], tauParameter2);

            T1Val_Err1 = GetModelFuncValue2(par_Err1.Item1, par_Err1.Item2, tPredict2) - GetModelFuncValue2(fitPars.Item1, fitPars.Item2, tPredict2);
            T1Val_Err2 = GetModelFuncValue2(par_Err.Item1, par_Err.Item2, tPredict2) - GetModelFuncValue2(fitPars.Item1, fitPars.Item2, tPredict2);

            T1_1__.Add(fitPars.Item2);
            T1Err1_1__.Add(T1Val_Err1);
            T1Err2_1__.Add(T1Val_Err2);

            FitModelFunc(out fitPars, out TDataRes, out sigma, out isValidAdd, times, temperatures, Pars2, isValidIdx_2, ModelFuncType.Model3);
            Pars2 = new Tuple<double, double>(fitPars.Item1, fitPars.Item2);

            for (int i = 0; i < nEntries; i++)
                DataSamples[i].IsValid_2 = isValidAdd[i];

            /* calculate for each 'valid' entry the corresponding temperature value */
            FirstVal = DataSamples.Find(p => p.IsValid_2);
            if (FirstVal == null) return;

            t = new double[] { DataSamples.Find(p => p.IsValid_2).Time, DataSamples.FindLast(p => p.IsValid_2).Time };

            Tk = new double[] { GetModelFuncValue3(fitPars.Item1, fitPars.Item2, t[0]), GetModelFuncValue3(fitPars.Item1, fitPars.Item2, t[1]) };

            tdata_2 = new double[] { Tk[0] - sigma * 3, Tk[1] + sigma * 3 };
            par_Err = GetModelFuncThresholdBE(t[0], t[1], tdata_2[0], tdata_2[1], tauParameter3);

            tdata_3 = new double[] { Tk[0] + sigma * 3, Tk[1] - sigma * 3 };
            par_Err1 = GetModelFuncThresholdBE(t[0], t[1], tdata_3[0], tdata_3[1], tauParameter3);

            T1Val_Err1 = GetModelFuncValue3(par_Err1.Item1, par_Err1.Item2, tPredict2) - GetModelFuncValue3(fitPars.Item1, fitPars.Item2, tPredict2);
            T1Val_Err2 = GetModelFuncValue3(par_Err.Item1, par_Err.Item2, tPredict2) - GetModelFuncValue3(fitPars.Item1, fitPars.Item2, tPredict2);

            T1_2__.Add(fitPars.Item2);
            T1Err1_2__.Add(T1Val_Err1);
            T1Err2_2__.Add(T1Val_Err2);

            FitModelFunc(out fitPars, out TDataRes, out sigma, out isValidAdd, times, temperatures, Pars3, isValidIdx_3, ModelFuncType.Model4);
            Pars3 = new Tuple<double, double>(fitPars.Item1, fitPars.Item2);

            for (int i = 0; i < nEntries; i++)
                DataSamples[i].IsValid_3 = isValidAdd[i];

            /* calculate for each 'valid' entry the corresponding temperature value */
            FirstVal = DataSamples.Find(p => p.IsValid_3);
            if (FirstVal == null) return;

            t = new double[] { DataSamples.Find(p => p.IsValid_3).Time, DataSamples.FindLast(p => p.IsValid_3).Time };

            Tk = new double[] { GetModelFuncValue4(fitPars.Item1, fitPars.Item2, t[0]), GetModelFuncValue4(fitPars.Item1, fitPars.Item2, t[1]) };

            tdata_2 = new double[] { Tk[0] - sigma * 3, Tk[1] + sigma * 3 };
            par_Err = GetModelFuncThresholdBE(t[0], t[1], tdata_2[0], tdata_2[1], tauParameter4);

            tdata_3 = new double[] { Tk[0] + sigma * 3, Tk[1] - sigma * 3 };
            par_Err1 = GetModelFuncThresholdBE(t[0], t[1], tdata_3[0], tdata_3[1], tauParameter4);

            T1Val_Err1 = GetModelFuncValue4(par_Err1.Item1, par_Err1.Item2, tPredict2) - GetModelFuncValue4(fitPars.Item1, fitPars.Item2, tPredict2);
            T1Val_Err2 = GetModelFuncValue4(par_Err.Item1, par_Err.Item2, tPredict2) - GetModelFuncValue4(fitPars.Item1, fitPars.Item2, tPredict2);
            T1_3__.Add(fitPars.Item2);
            T1Err1_3__.Add(T1Val_Err1);
            T1Err2_3__.Add(T1Val_Err2);
        }

        /// <summary>
        /// Residuals of the temperature data against the model function with the given time constant.
        /// </summary>
        private double[] GetModelFuncValues(double[] times, double[] temperatures, Tuple<double, double> pars, double tau)
        {
            var n = times.Length;
            var res = new double[n];
            for (var i = 0; i < n; i++)
                res[i] = temperatures[i] - GetModelFuncValue(pars.Item1, pars.Item2, tau, times[i]);
            return res;
        }

        /// <summary>
        /// Residuals of the temperature data against the selected model function.
        /// </summary>
        private static double[] GetModelFuncValues(double[] times, double[] temperatures, Tuple<double, double> pars, ModelFuncType ifunc = ModelFuncType.Model1)
        {
            var n = times.Length;
            var res = new double[n];

            for (var i = 0; i < n; i++)
                switch (ifunc)
                {
                    case ModelFuncType.Model1:
                        res[i] = temperatures[i] - GetModelFuncValue(pars.Item1, pars.Item2, times[i]);
                        break;
                    case ModelFuncType.Model2:
                        res[i] = temperatures[i] - GetModelFuncValue2(pars.Item1, pars.Item2, times[i]);
                        break;
                    case ModelFuncType.Model3:
                        res[i] = temperatures[i] - GetModelFuncValue3(pars.Item1, pars.Item2, times[i]);
                        break;
                    case ModelFuncType.Model4:
                        res[i] = temperatures[i] - GetModelFuncValue4(pars.Item1, pars.Item2, times[i]);
                        break;

                }

            return res;
        }

        private enum ModelFuncType
        {
            Model1 = 0,
            Model2 = 1,
            Model3 = 2,
            Model4 = 3,
        }


    }
}
