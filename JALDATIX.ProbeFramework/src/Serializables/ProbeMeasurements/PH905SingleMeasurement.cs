/*
 * Works out the pH of a single measurement from its takes: the last reading, plus a robust
 * location and spread over TakesForAverage. It uses a HuberKEstimator where the other probes use a
 * plain mean. One routine serves both recalculation hooks of the base class. The display keeps one
 * decimal place. Configuration changes are ignored.
 */
using JALDATIX.HMath.RobustEstimator;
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
    public class PH905SingleMeasurement:
        SingleProbeMeasurementBase<PH905Wrapper,PH905Sample,PH905SingleTake,PH905Configuration>
    {
        public double? PHValueAverage { get; internal set; }
        public double? PHValueSigma { get; internal set; }
        public double? PHValueLast { get; internal set; }

        /// <summary>
        /// Uses one decimal place where the other probes use two. A null value is shown as empty
        /// text.
        /// </summary>
        public override string ParameterString =>
            $"pH value => Last: {PHValueLast?.ToString("N1")} - Robust Average: {PHValueAverage?.ToString("N1")} Sigma: {PHValueSigma?.ToString("N1")}";

        public PH905SingleMeasurement() : base()
        {
        }

        public PH905SingleMeasurement(ProbeType type)
            : base(type)
        {
        }
        public PH905SingleMeasurement(PH905Wrapper probeWrapper, ProbeType type)
            : base(probeWrapper, type)
        {
        }

        public PH905SingleMeasurement(PH905Wrapper probeWrapper, ProbeType type, PH905Configuration configuration) :
            base(probeWrapper, type, configuration)
        {
        }

        public override void RecalculateAllParameters()
        {
            RecalculatePHParameters();
        }

        protected override void RecalculateAllParametersOnTakeFinished()
        {
            RecalculatePHParameters();
        }

        protected override void HandleProbeConfigurationChanged(IMeasurementConfigurationChangedEventArgs e)
        {
        }

        /// <summary>
        /// Average and sigma are always set or cleared together, so ParameterString never mixes a
        /// fresh estimate with an old one.
        /// </summary>
        private void RecalculatePHParameters()
        {
            // Null when there are no takes; otherwise the newest pH reading, shown for example as
            // "6.8" for 6.84.
            PHValueLast = Takes?.LastOrDefault()?.PHValue.Value;

            if (TakesForAverage.Any())
            {
                // The readings are copied into an array for the estimator. Its two numeric
                // arguments are passed just as written.
                var huberKEstimator = new HuberKEstimator(TakesForAverage.Select(x => x.PHValue!.Value).ToArray(),
                    0.0001, 1.34);
                // Location takes the place of an arithmetic mean, so an outlying take shifts the
                // result less than it would shift a plain mean.
                PHValueAverage = huberKEstimator.Location;
                PHValueSigma = huberKEstimator.sigma;
            }
            else
            {
                PHValueAverage = null;
                PHValueSigma = null;
            }
        }
    }
}
