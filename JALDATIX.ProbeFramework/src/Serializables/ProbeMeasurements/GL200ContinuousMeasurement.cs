/*
 * Maintains gloss readings for a continuous GL200 measurement as GlossyValues structs rather than
 * single numbers. The newest value comes from the last take's container, and the overall average
 * is produced by a GlossyAverageCalculator from the per-take averages. Both recalculation paths
 * share one private method. ParameterString relies on the struct's own string form, because the N2
 * format used for plain numbers does not apply to these values.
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
using JALDATIX.ProbeFramework.Serializables.Structs;
using JALDATIX.ProbeFramework.Statistics.AverageCalculator;

namespace JALDATIX.ProbeFramework.Serializables.ProbeMeasurements
{
    [Serializable]
    public class GL200ContinuousMeasurement : ContinuousProbeMeasurementBase<GL200Wrapper, GL200MeasurementEventArgs, GL200Sample, GL200ContinuousTake, GL200Configuration>
    {
        #region Public Properties

        /// <summary>
        /// Null until a recalculation finds at least one take with an average.
        /// </summary>
        public GlossyValues? GlossyValuesAverage { get; internal set; }

        public GlossyValues? GlossyValuesLast { get; internal set; }

        public override string ParameterString
        {
            get
            {
                var takeCount = 1;
                var parameterBuilder = new StringBuilder();
                
                // The prefix is always written, so the result is never empty even when no values
                // exist.
                parameterBuilder.Append($"Values ");
                
                if (GlossyValuesLast.HasValue)
                {
                    // No separator is inserted between the parts, so with both present the text
                    // reads "Values => Last: A=> Avg: B", where A and B are the struct's string
                    // form.
                    parameterBuilder.Append($"=> Last: {GlossyValuesLast.Value}");
                }
                
                if (GlossyValuesAverage.HasValue)
                {
                    parameterBuilder.Append($"=> Avg: {GlossyValuesAverage.Value}");
                }

                foreach (var take in Takes)
                {
                    var takeValueCount = take.Samples.Count;
                    var takeAverageValue = take.GlossyValueContainer.RobustAverageValue.Value;
                    var takeSigmaValue = take.GlossyValueContainer.SigmaValue.Value;
                    // Per-take values are printed with the struct's default formatting, not N2.
                    parameterBuilder.Append($"\nTake {takeCount++} => Values: {takeValueCount} - R.Avg: {takeAverageValue} - Sigma: {takeSigmaValue}");
                }

                
                return parameterBuilder.ToString();
            }
        }

        #endregion

        #region Constructors

        public GL200ContinuousMeasurement()
        {
        }

        public GL200ContinuousMeasurement(ProbeType type) : base(type)
        {
            
        }
        
        public GL200ContinuousMeasurement(GL200Wrapper probeWrapper, ProbeType type) : base(probeWrapper, type)
        {
            
        }
        
        public GL200ContinuousMeasurement(GL200Wrapper probeWrapper, ProbeType type, GL200Configuration configuration) : base(probeWrapper, type, configuration)
        {
        }
        
        #endregion
        
        #region Public Methods
        
        public override void RecalculateAllParameters()
        {
            RecalculateGlossyParameters();
        }

        protected override void RecalculateAllParametersOnTakeFinished()
        {
            RecalculateGlossyParameters();
        }

        #endregion
        
        #region Non Public Methods

        /// <summary>
        /// Configuration changes do not trigger a recalculation of the gloss figures.
        /// </summary>
        protected override void HandleProbeConfigurationChanged(IMeasurementConfigurationChangedEventArgs e)
        {
       
        }

        private void RecalculateGlossyParameters()
        {
            // Null when there are no takes.
            GlossyValuesLast = Takes?.LastOrDefault()?.GlossyValueContainer.Values.LastOrDefault();
            // The Any test uses the same predicate as the Where below, so the calculator only ever
            // receives a non-empty sequence.
            if (TakesForAverage.Any(x => x.GlossyValueContainer.AverageValue.HasValue))
            {
                var averageValues = TakesForAverage.Where(x => x.GlossyValueContainer.AverageValue.HasValue).Select(x => x.GlossyValueContainer.AverageValue.Value);
                // A new calculator is created on every recalculation, so no state carries over
                // between calls.
                var averageCalculator = new GlossyAverageCalculator();
                GlossyValuesAverage = averageCalculator.GetAverage(averageValues);
            }
            else
            {
                GlossyValuesAverage = null;
            }
        }
       
        #endregion
    }
}
