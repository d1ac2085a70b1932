/*
 * Works out the last and the average MeiboMaxValue over the takes of a single MB560 measurement
 * and shows both in ParameterString. The base class triggers recalculation either in full or when
 * a take finishes. Both paths run the same routine. A configuration change leaves the values as
 * they are.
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
    public class MB560SingleMeasurement:
        SingleProbeMeasurementBase<MB560Wrapper,MB560Sample,MB560SingleTake,MB560Configuration>
    {
        public double? MeiboValueAverage { get; internal set; }
        public double? MeiboValueLast { get; internal set; }

        /// <summary>
        /// A value not yet calculated from at least one take is shown as empty text.
        /// </summary>
        public override string ParameterString =>
            $"Meibometer Value => Last: {MeiboValueLast?.ToString("N2")} - Average: {MeiboValueAverage?.ToString("N2")}";

        public MB560SingleMeasurement() : base()
        {
        }

        public MB560SingleMeasurement(ProbeType type)
            : base(type)
        {
        }
        public MB560SingleMeasurement(MB560Wrapper probeWrapper, ProbeType type)
            : base(probeWrapper, type)
        {
        }

        public MB560SingleMeasurement(MB560Wrapper probeWrapper, ProbeType type, MB560Configuration configuration) :
            base(probeWrapper, type, configuration)
        {
        }

        public override void RecalculateAllParameters()
        {
            RecalculateMeiboParameters();
        }

        protected override void RecalculateAllParametersOnTakeFinished()
        {
            RecalculateMeiboParameters();
        }

        /// <summary>
        /// Left empty, so a changed configuration keeps the current values until the next
        /// recalculation.
        /// </summary>
        protected override void HandleProbeConfigurationChanged(IMeasurementConfigurationChangedEventArgs e)
        {
        }
        private void RecalculateMeiboParameters()
        {
            // Null when there are no takes or Takes is null; the average below is worked out
            // separately over TakesForAverage.
            MeiboValueLast = Takes?.LastOrDefault()?.MeiboMaxValue.Value;

            // The check keeps Average from throwing on an empty set. Example: maxima 12, 15 and 18
            // give an average of 15, shown as "15.00".
            if (TakesForAverage.Any())
            {
                MeiboValueAverage = TakesForAverage.Average(x => x.MeiboMaxValue!.Value);
            }
            else
            {
                MeiboValueAverage = null;
            }
        }
    }
}
