/*
 * Keeps a last and an average value for each of two readings, melanin and erythema, over the takes
 * of a single MX18 measurement. Both pairs are refreshed together by one routine, which the base
 * class calls for a full recalculation and after each finished take. ParameterString joins them
 * into two lines, split by "\n". Configuration changes are ignored.
 */
using JALDATIX.HMath;
using JALDATIX.ProbeFramework.Definitions.Enums;
using JALDATIX.ProbeFramework.Interfaces.EventArgs;
using JALDATIX.ProbeFramework.Serializables.ProbeConfigurations;
using JALDATIX.ProbeFramework.Serializables.ProbeSamples;
using JALDATIX.ProbeFramework.Serializables.ProbeTakes;
using JALDATIX.ProbeFramework.Serializables.ProbeWrapper;
using System;
using System.Linq;

namespace JALDATIX.ProbeFramework.Serializables.ProbeMeasurements
{
    [Serializable]
    public class MX18SingleMeasurement :
        SingleProbeMeasurementBase<MX18Wrapper, MX18Sample, MX18SingleTake, MX18Configuration>
    {
        public double? MelaninAverage { get; internal set; }
        public double? MelaninLast { get; internal set; }

        public double? ErythemaAverage { get; internal set; }
        public double? ErythemaLast { get; internal set; }

        /// <summary>
        /// Produces two lines, melanin then erythema. A parameter that was never computed is shown
        /// as empty text.
        /// </summary>
        public override string ParameterString =>
            $"Melanin => Last: {MelaninLast?.ToString("N2")} - Average: {MelaninAverage?.ToString("N2")}" +
            $"\nErythema => Last: {ErythemaLast?.ToString("N2")} - Average: {ErythemaAverage?.ToString("N2")}";

        public MX18SingleMeasurement() : base()
        {
        }

        public MX18SingleMeasurement(ProbeType type)
            : base(type)
        {
        }
        public MX18SingleMeasurement(MX18Wrapper probeWrapper, ProbeType type)
            : base(probeWrapper, type)
        {
        }

        public MX18SingleMeasurement(MX18Wrapper probeWrapper, ProbeType type, MX18Configuration configuration) :
            base(probeWrapper, type, configuration)
        {
        }

        public override void RecalculateAllParameters()
        {
            RecalculateMexaParameters();
        }

        protected override void RecalculateAllParametersOnTakeFinished()
        {
            RecalculateMexaParameters();
        }

        protected override void HandleProbeConfigurationChanged(IMeasurementConfigurationChangedEventArgs e)
        {
        }

        private void RecalculateMexaParameters()
        {
            // LastOrDefault is run once for each reading. Both calls read the same newest take
            // while Takes stays unchanged between them.
            MelaninLast = Takes?.LastOrDefault()?.Melanin.Value;
            ErythemaLast = Takes?.LastOrDefault()?.Erythema.Value;

            // Both averages are set, or both cleared, so the two readings always reflect the same
            // set of takes. Example: melanin readings 200 and 210 average to 205.
            if (TakesForAverage.Any())
            {
                MelaninAverage = TakesForAverage.Average(x => x.Melanin!.Value);
                ErythemaAverage = TakesForAverage.Average(x => x.Erythema!.Value);
            }
            else
            {
                // Without takes to average, both averages go back to null, so ParameterString
                // shows them as empty.
                MelaninAverage = null;
                ErythemaAverage= null;
            }
        }
    }
}
