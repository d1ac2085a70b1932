/*
 * Keeps two moisture figures for a continuous CM825 measurement: the newest recorded value and the
 * mean of the per-take averages. The explicit recalculation and the base class's take-finished
 * hook both run the same private method, so the two properties are updated the same way whichever
 * path triggers them. CurrentAverage hands the moisture mean to the base class. ParameterString
 * formats these figures, plus one summary line per take, into display text.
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
    public class CM825ContinuousMeasurement : ContinuousProbeMeasurementBase<CM825Wrapper, CM825MeasurementEventArgs, CM825Sample, CM825ContinuousTake, CM825Configuration>
    {
        #region Public Properties

        public double? MoistureAverage { get; internal set; }

        public double? MoistureLast { get; internal set; }

        /// <summary>
        /// Gives the base class the moisture mean as its current average; it stays null until a
        /// recalculation finds at least one take with an average.
        /// </summary>
        protected override double? CurrentAverage => MoistureAverage;

        public override string ParameterString
        {
            get
            {
                // Take lines are numbered from 1 in the order Takes yields them, so two takes
                // print "Take 1" and "Take 2".
                var takeCount = 1;
                var parameterBuilder = new StringBuilder();
                // A null Last or Avg is interpolated as an empty string, so before any take the
                // header reads "Last: , Avg: ".
                parameterBuilder.Append($"Moisture => Last: {MoistureLast:N2}, Avg: {MoistureAverage:N2}");
                foreach (var take in Takes)
                {
                    var takeValueCount = take.Samples.Count;
                    var takeAverageValue = take.MoistureValueContainer.RobustAverageValue.Value;
                    var takeSigmaValue = take.MoistureValueContainer.SigmaValue.Value;
                    parameterBuilder.Append($"\nTake {takeCount++} => Values: {takeValueCount} - R.Avg: {takeAverageValue:N2} - Sigma: {takeSigmaValue:N2}");
                }

                return parameterBuilder.ToString();
            }
        }

        #endregion

        #region Constructors

        public CM825ContinuousMeasurement()
        {
        }

        public CM825ContinuousMeasurement(ProbeType type) : base(type)
        {
        }

        public CM825ContinuousMeasurement(CM825Wrapper probeWrapper, ProbeType type) : base(probeWrapper, type)
        {
            
        }

        public CM825ContinuousMeasurement(CM825Wrapper probeWrapper, ProbeType type, CM825Configuration configuration) : base(probeWrapper, type, configuration)
        {
        }

        #endregion

        #region Public Methods

        public override void RecalculateAllParameters()
        {
            RecalculateMoistureParameters();
        }

        protected override void RecalculateAllParametersOnTakeFinished()
        {
            RecalculateMoistureParameters();
        }

        #endregion

        #region Non Public Methods

        /// <summary>
        /// Configuration changes do not touch the moisture figures; they change only through the
        /// two recalculation overrides.
        /// </summary>
        protected override void HandleProbeConfigurationChanged(IMeasurementConfigurationChangedEventArgs e)
        {
        }

        private void RecalculateMoistureParameters()
        {
            // Last value of the newest take; it is null when Takes is null or empty.
            MoistureLast = Takes?.LastOrDefault()?.MoistureValueContainer.Values.LastOrDefault();
            if (TakesForAverage.Any())
            {
                // Takes without an average are skipped, not counted as zero: averages 40, 44 and
                // none give 42. If no take has a value, the nullable Average returns null.
                MoistureAverage = TakesForAverage.Where(x => x.MoistureValueContainer.AverageValue.HasValue)
                    .Average(x => x.MoistureValueContainer.AverageValue);
            }
            else
            {
                MoistureAverage = null;
            }
        }

        #endregion
    }
}
