/*
 * Keeps a moisture measurement's newest take value and the mean over the takes counted for
 * averaging, refreshing both on every recalculation. The public recalculation and the
 * take-finished override both call one private method, so a manual refresh and a finished take
 * produce the same numbers. The stored average is also handed to the base class through its
 * current-average property.
 */
using JALDATIX.ProbeFramework.Definitions.Enums;
using JALDATIX.ProbeFramework.Interfaces.EventArgs;
using JALDATIX.ProbeFramework.Serializables.ProbeConfigurations;
using JALDATIX.ProbeFramework.Serializables.ProbeSamples;
using JALDATIX.ProbeFramework.Serializables.ProbeTakes;
using JALDATIX.ProbeFramework.Serializables.ProbeWrapper;
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Text.Json.Serialization;

namespace JALDATIX.ProbeFramework.Serializables.ProbeMeasurements
{
    [Serializable()]
    public class CM825SingleMeasurement : SingleProbeMeasurementBase<CM825Wrapper, CM825Sample, CM825SingleTake, CM825Configuration>
    {
        /// <summary>
        /// Average of the measurement.
        /// </summary>
        public double? MoistureAverage { get; internal set; }

        /// <summary>
        /// Moisture value of the last take.
        /// </summary>
        public double? MoistureLast { get; internal set; }

        /// <summary>
        /// Returns the stored mean instead of recomputing it, so it reflects the latest
        /// recalculation and is null while no take is counted.
        /// </summary>
        protected override double? CurrentAverage => MoistureAverage;

        /// <summary>
        /// A value that is not set yet, for example before the first take, is shown as empty text.
        /// "N2" prints 41.256 as "41.26".
        /// </summary>
        public override string ParameterString => $"Moisture => Last: {MoistureLast?.ToString("N2")} - Average: {MoistureAverage?.ToString("N2")}";

        public CM825SingleMeasurement() : base() { }

        public CM825SingleMeasurement(ProbeType type) : base(type) { }

        public CM825SingleMeasurement(CM825Wrapper probeWrapper, ProbeType type) : base(probeWrapper, type) { }

        public CM825SingleMeasurement(CM825Wrapper probeWrapper, ProbeType type, CM825Configuration configuration) : base(probeWrapper, type, configuration) { }

        public override void RecalculateAllParameters()
        {
            RecalculateMoistureParameters();
        }

        protected override void RecalculateAllParametersOnTakeFinished()
        {
            RecalculateMoistureParameters();
        }

        protected override void HandleProbeConfigurationChanged(IMeasurementConfigurationChangedEventArgs e)
        { }

        private void RecalculateMoistureParameters()
        {
            // With no takes the null-conditional chain yields null, but a last take that exists
            // must carry a moisture value because Value is read directly.
            MoistureLast = Takes?.LastOrDefault()?.Moisture.Value;

            // Enumerable.Average throws on an empty sequence, so with no counted takes the average
            // is cleared instead.
            if (TakesForAverage.Any())
            {
                // Counted takes of 40.0, 42.0 and 44.5 give 126.5 / 3 ≈ 42.17; every counted take
                // must hold a moisture value.
                MoistureAverage = TakesForAverage.Average(x => x.Moisture.Value);
            }
            else
            {
                MoistureAverage = null;
            }
        }
    }
}
