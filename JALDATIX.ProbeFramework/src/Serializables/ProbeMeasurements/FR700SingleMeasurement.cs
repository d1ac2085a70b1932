/*
 * Tracks a frictiometer measurement's newest take value and the mean over the takes counted for
 * averaging. The public recalculation and the take-finished override both run one private method,
 * which overwrites both values from the current take lists each time, so nothing carries over
 * between calls. The class does not override the current-average property.
 */
using JALDATIX.ProbeFramework.Definitions.Enums;
using JALDATIX.ProbeFramework.Interfaces.EventArgs;
using JALDATIX.ProbeFramework.Serializables.ProbeConfigurations;
using JALDATIX.ProbeFramework.Serializables.ProbeSamples;
using JALDATIX.ProbeFramework.Serializables.ProbeTakes;
using JALDATIX.ProbeFramework.Serializables.ProbeWrapper;
using JALDATIX.ProbeFramework.Serializables.Structs;
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Text.Json.Serialization;

namespace JALDATIX.ProbeFramework.Serializables.ProbeMeasurements
{
    [Serializable()]
    public class FR700SingleMeasurement : SingleProbeMeasurementBase<FR700Wrapper, FR700Sample, FR700SingleTake, FR700Configuration>
    {
        /// <summary>
        /// Average of the measurement.
        /// </summary>
        public double? FrictioValueAverage { get; internal set; }

        /// <summary>
        /// Value of the last take.
        /// </summary>
        public double? FrictioValueLast { get; internal set; }

        /// <summary>
        /// A value that is not set yet is shown as empty text.
        /// "N2" prints 0.4567 as "0.46".
        /// </summary>
        public override string ParameterString => $"Frictiometer Value => Last: {FrictioValueLast?.ToString("N2")} - Average: {FrictioValueAverage?.ToString("N2")}";

        public FR700SingleMeasurement() : base() { }

        public FR700SingleMeasurement(ProbeType type) : base(type) { }

        public FR700SingleMeasurement(FR700Wrapper probeWrapper, ProbeType type) : base(probeWrapper, type) { }

        public FR700SingleMeasurement(FR700Wrapper probeWrapper, ProbeType type, FR700Configuration configuration) : base(probeWrapper, type, configuration) { }

        public override void RecalculateAllParameters()
        {
            RecalculateFrictioParameters();
        }

        protected override void RecalculateAllParametersOnTakeFinished()
        {
            RecalculateFrictioParameters();
        }

        /// <summary>
        /// Nothing is done here because both values are derived only from the takes, not from the
        /// configuration.
        /// </summary>
        protected override void HandleProbeConfigurationChanged(IMeasurementConfigurationChangedEventArgs e)
        { }

        private void RecalculateFrictioParameters()
        {
            // Null when there are no takes; a last take that exists must carry a value, as Value
            // is read without a check.
            FrictioValueLast = Takes?.LastOrDefault()?.FrictioValue.Value;

            // Average throws on an empty sequence, so the guard clears the average when no take is
            // counted.
            if (TakesForAverage.Any())
            {
                // Counted takes of 0.40, 0.46 and 0.52 sum to 1.38, giving an average of 0.46;
                // each counted take needs a value.
                FrictioValueAverage = TakesForAverage.Average(x => x.FrictioValue.Value);
            }
            else
            {
                FrictioValueAverage = null;
            }
        }
    }

}
