/*
 * Keeps the last and the average sebum reading over the takes of a single SM815 measurement, for
 * display in ParameterString. The base class calls one of two hooks, for a full recalculation or
 * when a take finishes. Both hooks run the same routine. Configuration changes have no effect on
 * the values.
 */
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
    public class SM815SingleMeasurement:
        SingleProbeMeasurementBase<SM815Wrapper,SM815Sample,SM815SingleTake,SM815Configuration>
    {
        public double? SebumAverage { get; internal set; }
        public double? SebumLast { get; internal set; }

        /// <summary>
        /// Values not yet calculated from at least one take are shown as empty.
        /// </summary>
        public override string ParameterString =>
            $"Sebum => Last: {SebumLast?.ToString("N2")} - Average: {SebumAverage?.ToString("N2")}";

        public SM815SingleMeasurement() : base()
        {
        }

        public SM815SingleMeasurement(ProbeType type)
            : base(type)
        {
        }
        public SM815SingleMeasurement(SM815Wrapper probeWrapper, ProbeType type)
            : base(probeWrapper, type)
        {
        }

        public SM815SingleMeasurement(SM815Wrapper probeWrapper, ProbeType type, SM815Configuration configuration) :
            base(probeWrapper, type, configuration)
        {
        }

        public override void RecalculateAllParameters()
        {
            RecalculateSebumParameters();
        }

        protected override void RecalculateAllParametersOnTakeFinished()
        {
            RecalculateSebumParameters();
        }

        /// <summary>
        /// Empty on purpose in effect: values change only through the two recalculation hooks.
        /// </summary>
        protected override void HandleProbeConfigurationChanged(IMeasurementConfigurationChangedEventArgs e)
        {
        }

        private void RecalculateSebumParameters()
        {
            // Null when Takes is null or has no entries.
            SebumLast = Takes?.LastOrDefault()?.Sebum.Value;

            // The guard avoids the exception Average raises on an empty sequence. Example: sebum
            // readings 80, 90 and 100 give 90, shown as "90.00".
            if (TakesForAverage.Any())
            {
                SebumAverage = TakesForAverage.Average(x => x.Sebum!.Value);
            }
            else
            {
                SebumAverage = null;
            }
        }
    }
}
