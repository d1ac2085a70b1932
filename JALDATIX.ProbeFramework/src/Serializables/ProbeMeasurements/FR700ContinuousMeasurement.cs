/*
 * Keeps the friction value of a continuous FR700 measurement current: the newest sample value and
 * the mean of the per-take averages. The explicit recalculation and the take-finished hook from
 * the base class both call one private method, so both paths give identical results.
 * ParameterString turns these numbers into display text, with one line per take giving its sample
 * count, robust average and sigma.
 */
using System;
using System.Linq;
using System.Text;
using JALDATIX.ProbeFramework.Definitions.Enums;
using JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeMeasurementEventArgs;
using JALDATIX.ProbeFramework.Interfaces.EventArgs;
using JALDATIX.ProbeFramework.Serializables.ProbeConfigurations;
using JALDATIX.ProbeFramework.Serializables.ProbeSamples;
using JALDATIX.ProbeFramework.Serializables.ProbeTakes;
using JALDATIX.ProbeFramework.Serializables.ProbeWrapper;

namespace JALDATIX.ProbeFramework.Serializables.ProbeMeasurements
{
    [Serializable]
    public class FR700ContinuousMeasurement : ContinuousProbeMeasurementBase<FR700Wrapper, FR700MeasurementEventArgs, FR700Sample, FR700ContinuousTake, FR700Configuration>
    {
        #region Public Properties

        public double? FrictioValueAverage { get; internal set; }

        public double? FrictioValueLast { get; internal set; }

        public override string ParameterString
        {
            get
            {
                // Take lines are numbered from 1 in the order of Takes.
                var takeCount = 1;
                var parameterBuilder = new StringBuilder();
                // Null values are interpolated as empty strings, so the header has no digits until
                // a value exists.
                parameterBuilder.Append($"Frictiometer Value => Last: {FrictioValueLast:N2}, Avg: {FrictioValueAverage:N2}");
                foreach (var take in Takes)
                {
                    var takeValueCount = take.Samples.Count;
                    var takeAverageValue = take.FrictioValueContainer.RobustAverageValue.Value;
                    var takeSigmaValue = take.FrictioValueContainer.SigmaValue.Value;
                    parameterBuilder.Append($"\nTake {takeCount++} => Values: {takeValueCount} - R.Avg: {takeAverageValue:N2} - Sigma: {takeSigmaValue:N2}");
                }

                return parameterBuilder.ToString();
            }
        }

        #endregion

        #region Constructors

        public FR700ContinuousMeasurement()
        {
        }

        public FR700ContinuousMeasurement(ProbeType type) : base(type)
        {
        }
        public FR700ContinuousMeasurement(FR700Wrapper probeWrapper, ProbeType type) : base(probeWrapper, type)
        {
            
        }
        public FR700ContinuousMeasurement(FR700Wrapper probeWrapper, ProbeType type, FR700Configuration configuration) : base(probeWrapper, type, configuration)
        {
        }
        
        #endregion
        
        #region Public Methods

        public override void RecalculateAllParameters()
        {
            RecalculateFrictioParameters();
        }

        protected override void RecalculateAllParametersOnTakeFinished()
        {
            RecalculateFrictioParameters();
        }

        #endregion

        #region Non Public Methods

        /// <summary>
        /// Configuration changes leave the friction figures as they are; only the recalculation
        /// methods update them.
        /// </summary>
        protected override void HandleProbeConfigurationChanged(IMeasurementConfigurationChangedEventArgs e)
        {
        }

        private void RecalculateFrictioParameters()
        {
            // Last value of the newest take, or null when there are no takes.
            FrictioValueLast = Takes?.LastOrDefault()?.FrictioValueContainer.Values.LastOrDefault();
            if (TakesForAverage.Any())
            {
                // Only takes with an average contribute; averages 0.30 and 0.50 give 0.40. When
                // all averages are missing, the nullable Average returns null.
                FrictioValueAverage = TakesForAverage.Where(x => x.FrictioValueContainer.AverageValue.HasValue)
                    .Average(x => x.FrictioValueContainer.AverageValue);
            }
            else
            {
                FrictioValueAverage = null;
            }
        }

        #endregion
    }
}
