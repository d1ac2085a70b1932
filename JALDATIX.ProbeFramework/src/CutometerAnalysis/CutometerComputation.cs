using JALDATIX.Algorithms.MPA580;
using JALDATIX.Algorithms.MPA580.CutometerModels;
using JALDATIX.Algorithms.MPA580.Structs;
using JALDATIX.ProbeFramework.Serializables.Models;
using JALDATIX.ProbeFramework.Serializables.ProbeSamples;
using JALDATIX;
using System.Collections.Generic;

namespace CutometerAnalysis
{
    /// <summary>
    /// Result computation for the Cutometer probe.
    /// </summary>
    internal static class CutometerComputation
    {
        #region Automatic Computation

        /// <summary>
        /// Calculates the results of the Cutometer <see cref="Probes.ProbeModel.Cutometer2mm"/>,
        /// <see cref="Probes.ProbeModel.Cutometer4mm"/>, <see cref="Probes.ProbeModel.Cutometer6mm"/> or
        /// <see cref="Probes.ProbeModel.Cutometer8mm"/> probe automatically, based upon a list of
        /// <see cref="MPA580Sample"/>s.
        /// </summary>
        /// <param name="samples">List of drawn <see cref="MPA580Sample"/>s.</param>
        /// <param name="pretest">Counter index at which the pretest has finished,
        /// i.e. when a result was last changed.</param>
        /// <param name="start">Counter index at which to start the measurement.</param>
        /// <param name="end">Counter index at which to end the measurement.</param>
        /// <param name="sT">Sampling time during the suction phase in milliseconds.</param>
        /// <param name="relax">Relax time in milliseconds.</param>
        /// <param name="m1Results">
        /// The calculated m1 <see cref="CutometerM1Results"/> based upon the given parameters.
        /// </param>
        /// <returns>Fully-calculated <see cref="CutometerResults"/> object.</returns>
        public static CutometerResults AnalyzeMode1(
            IEnumerable<MPA580Sample> samples, int pretest, int start, int end, byte sT, int relax,
            out CutometerM1Results m1Results)
        {
            // The result object is tagged with its mode before any parameters are set.
            CutometerResults results = new CutometerResults(CutometerAutomaticMode.Mode1);
            m1Results = new CutometerM1Results();
            // Samples are converted first, so the algorithm only sees depth, pressure and counter.
            // The pretest and start indexes choose where evaluation begins.
            CutometerAlgorithms cutometerAlgorithms = new CutometerAlgorithms(ToCutometerSamples(samples), sT,
                pretest, start);
            // The computation must run before Rparams, Fparams or Qparams are read. Only mode 1
            // also fills Q parameters here.
            cutometerAlgorithms.ComputeMode1();
            results.SetRparameters(cutometerAlgorithms.Rparams);
            results.SetFparameters(cutometerAlgorithms.Fparams);
            results.SetQparameters(cutometerAlgorithms.Qparams);
            // Fit curves are copied only for a suction sampling time above 9 ms. For example, sT =
            // 10 copies both curves, while sT = 9 leaves them as a new CutometerM1Results holds
            // them.
            if (sT > 9)
            {
                m1Results.FitLowerCurve = ToMPA580Samples(cutometerAlgorithms.Fparams.FitLowerCurve);
                m1Results.FitUpperCurve = ToMPA580Samples(cutometerAlgorithms.Fparams.FitUpperCurve);
            }
            // The IP values are taken from Qparams in every case, whatever the sampling time.
            m1Results.IP_Extension = cutometerAlgorithms.Qparams.IP_Extension;
            m1Results.IP_Recovery = cutometerAlgorithms.Qparams.IP_Recovery;
            return results;
        }

        /// <summary>
        /// Calculates the results of the Cutometer <see cref="Probes.ProbeModel.Cutometer2mm"/>,
        /// <see cref="Probes.ProbeModel.Cutometer4mm"/>, <see cref="Probes.ProbeModel.Cutometer6mm"/> or
        /// <see cref="Probes.ProbeModel.Cutometer8mm"/> probe automatically, based upon a list of
        /// <see cref="MPA580Sample"/>s.
        /// </summary>
        /// <param name="samples">List of drawn <see cref="MPA580Sample"/>s.</param>
        /// <param name="pretest">Counter index at which the pretest has finished,
        /// i.e. when a result was last changed.</param>
        /// <param name="start">Counter index at which to start the measurement.</param>
        /// <param name="end">Counter index at which to end the measurement.</param>
        /// <param name="sT">Sampling time during the suction phase in milliseconds.</param>
        /// <param name="relax">Relax time in milliseconds.</param>
        /// <returns>Fully-calculated <see cref="CutometerResults"/> object.</returns>
        public static CutometerResults AnalyzeMode2(
            IEnumerable<MPA580Sample> samples, int pretest, int start, int end, byte sT, int relax)
        {
            CutometerResults results = new CutometerResults(CutometerAutomaticMode.Mode2);
            CutometerAlgorithms cutometerAlgorithms = new CutometerAlgorithms(ToCutometerSamples(samples), sT,
                pretest, start);
            // Mode 2 fills only R and F parameters. The result carries no Q parameters.
            cutometerAlgorithms.ComputeMode2();
            results.SetRparameters(cutometerAlgorithms.Rparams);
            results.SetFparameters(cutometerAlgorithms.Fparams);
            return results;
        }

        /// <summary>
        /// Calculates the results of the Cutometer <see cref="Probes.ProbeModel.Cutometer2mm"/>,
        /// <see cref="Probes.ProbeModel.Cutometer4mm"/>, <see cref="Probes.ProbeModel.Cutometer6mm"/> or
        /// <see cref="Probes.ProbeModel.Cutometer8mm"/> probe automatically, based upon a list of
        /// <see cref="MPA580Sample"/>s.
        /// </summary>
        /// <param name="samples">List of drawn <see cref="MPA580Sample"/>s.</param>
        /// <param name="pretest">Counter index at which the pretest has finished,
        /// i.e. when a result was last changed.</param>
        /// <param name="start">Counter index at which to start the measurement.</param>
        /// <param name="end">Counter index at which to end the measurement.</param>
        /// <param name="sT">Sampling time during the suction phase in milliseconds.</param>
        /// <param name="relax">Relax time in milliseconds.</param>
        /// <returns>Fully-calculated <see cref="CutometerResults"/> object.</returns>
        public static CutometerResults AnalyzeMode3(
            IEnumerable<MPA580Sample> samples, int pretest, int start, int end, byte sT, int relax)
        {
            CutometerResults results = new CutometerResults(CutometerAutomaticMode.Mode3);
            CutometerAlgorithms cutometerAlgorithms = new CutometerAlgorithms(ToCutometerSamples(samples), sT,
                pretest, start);
            // Mode 3 fills only R and F parameters, like mode 2.
            cutometerAlgorithms.ComputeMode3();
            results.SetRparameters(cutometerAlgorithms.Rparams);
            results.SetFparameters(cutometerAlgorithms.Fparams);
            return results;
        }

        /// <summary>
        /// Calculates the results of the Cutometer <see cref="Probes.ProbeModel.Cutometer2mm"/>,
        /// <see cref="Probes.ProbeModel.Cutometer4mm"/>, <see cref="Probes.ProbeModel.Cutometer6mm"/> or
        /// <see cref="Probes.ProbeModel.Cutometer8mm"/> probe automatically, based upon a list of
        /// <see cref="MPA580Sample"/>s.
        /// </summary>
        /// <param name="samples">List of drawn <see cref="MPA580Sample"/>s.</param>
        /// <param name="pretest">Counter index at which the pretest has finished,
        /// i.e. when a result was last changed.</param>
        /// <param name="start">Counter index at which to start the measurement.</param>
        /// <param name="end">Counter index at which to end the measurement.</param>
        /// <param name="sT">Sampling time during the suction phase in milliseconds.</param>
        /// <param name="relax">Relax time in milliseconds.</param>
        /// <returns>Fully-calculated <see cref="CutometerResults"/> object.</returns>
        public static CutometerResults AnalyzeMode4(
            IEnumerable<MPA580Sample> samples, int pretest, int start, int end, byte sT, int relax)
        {
            CutometerResults results = new CutometerResults(CutometerAutomaticMode.Mode4);
            CutometerAlgorithms cutometerAlgorithms = new CutometerAlgorithms(ToCutometerSamples(samples), sT,
                pretest, start);
            cutometerAlgorithms.ComputeMode4();
            results.SetRparameters(cutometerAlgorithms.Rparams);
            results.SetFparameters(cutometerAlgorithms.Fparams);
            // Mode 4 mirrors R0 into R3 and R2 into R5. These copies must follow SetRparameters so
            // they reflect the values just computed.
            results.RParameter3 = results.RParameter0;
            results.RParameter5 = results.RParameter2;
            return results;
        }

        /// <summary>
        /// Runs the mode 1 computation on samples already in CutometerSample form, so no conversion
        /// step is needed. The results and fit curves come back as from AnalyzeMode1.
        /// </summary>
        public static CutometerResults ApplyMode1Results(List<CutometerSample> samples, int pretest, int start,
            int end, byte sT, int relax, out CutometerM1Results m1Results)
        {
            CutometerResults results = new CutometerResults(CutometerAutomaticMode.Mode1);
            m1Results = new CutometerM1Results();
            CutometerAlgorithms cutometerAlgorithms = new CutometerAlgorithms(samples, sT, pretest, start);
            cutometerAlgorithms.ComputeMode1();
            results.SetRparameters(cutometerAlgorithms.Rparams);
            results.SetFparameters(cutometerAlgorithms.Fparams);
            results.SetQparameters(cutometerAlgorithms.Qparams);
            if (sT > 9)
            {
                m1Results.FitLowerCurve = ToMPA580Samples(cutometerAlgorithms.Fparams.FitLowerCurve);
                m1Results.FitUpperCurve = ToMPA580Samples(cutometerAlgorithms.Fparams.FitUpperCurve);
            }
            else
            {
                // With sT of 9 ms or less, both fit curves are explicitly null rather than empty
                // lists.
                m1Results.FitLowerCurve = null;
                m1Results.FitUpperCurve = null;
            }
            m1Results.IP_Extension = cutometerAlgorithms.Qparams.IP_Extension;
            m1Results.IP_Recovery = cutometerAlgorithms.Qparams.IP_Recovery;
            return results;
        }
        #endregion

        #region List converters
        /// <summary>
        /// Maps penetration depth in millimeters, pressure in mbar and the counter one to one. No
        /// scaling is applied.
        /// </summary>
        internal static CutometerSample ToCutometerSample(MPA580Sample sample) =>
            new CutometerSample
            {
                Depth = sample.PenetrationDepthMillimeters,
                Pressure = sample.PressureMbar,
                Count = sample.Counter
            };

        /// <summary>
        /// Keeps input order, so counter indexes stay aligned with positions. An empty input gives
        /// an empty list, and a null input throws when enumerated.
        /// </summary>
        internal static List<CutometerSample> ToCutometerSamples(IEnumerable<MPA580Sample> samples)
        {
            List<CutometerSample> cutometerSampleList = new List<CutometerSample>();
            foreach (MPA580Sample sample in samples)
                cutometerSampleList.Add(ToCutometerSample(sample));

            return cutometerSampleList;
        }

        /// <summary>
        /// Reverse mapping of ToCutometerSample. Its constructor arguments go in the order depth,
        /// pressure, count, and input order is kept.
        /// </summary>
        internal static List<MPA580Sample> ToMPA580Samples(IEnumerable<CutometerSample> samples)
        {
            List<MPA580Sample> sampleList = new List<MPA580Sample>();
            foreach (CutometerSample cutometerSample in samples)
                sampleList.Add(new MPA580Sample(cutometerSample.Depth, cutometerSample.Pressure,
                    cutometerSample.Count));

            return sampleList;
        }
        #endregion
    }
}
