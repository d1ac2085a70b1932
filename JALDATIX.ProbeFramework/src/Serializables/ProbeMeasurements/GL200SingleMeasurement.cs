/*
 * Holds the glossy values of a measurement's newest take and their average over the counted takes.
 * Both recalculation entry points run one private method that rebuilds the two values from the
 * current take lists. The average is formed with the glossy struct's own addition and division
 * operators rather than a numeric mean.
 */
using JALDATIX.ProbeFramework.Definitions.Enums;
using JALDATIX.ProbeFramework.Interfaces.EventArgs;
using JALDATIX.ProbeFramework.Serializables.ProbeConfigurations;
using JALDATIX.ProbeFramework.Serializables.ProbeSamples;
using JALDATIX.ProbeFramework.Serializables.ProbeTakes;
using JALDATIX.ProbeFramework.Serializables.ProbeWrapper;
using JALDATIX.ProbeFramework.Serializables.Structs;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Text.Json.Serialization;

namespace JALDATIX.ProbeFramework.Serializables.ProbeMeasurements
{
    [Serializable()]
    public class GL200SingleMeasurement : SingleProbeMeasurementBase<GL200Wrapper, GL200Sample, GL200SingleTake, GL200Configuration>
    {
        /// <summary>
        /// Glossy value of the last take.
        /// </summary>
        public GlossyValues? GlossyLast { get; internal set; }
        /// <summary>
        /// Average glossy value of the measurement.
        /// </summary>
        public GlossyValues? GlossyAverage { get; internal set; }

        /// <summary>
        /// Uses the struct's own text form; a value that is not set prints as empty text.
        /// </summary>
        public override string ParameterString => $"Glossy => Last: {GlossyLast} - Average: {GlossyAverage}";

        public GL200SingleMeasurement() : base() { }

        public GL200SingleMeasurement(ProbeType type) : base(type) { }

        public GL200SingleMeasurement(GL200Wrapper probeWrapper, ProbeType type) : base(probeWrapper, type) { }

        public GL200SingleMeasurement(GL200Wrapper probeWrapper, ProbeType type, GL200Configuration configuration) : base(probeWrapper, type, configuration) { }

        public override void RecalculateAllParameters()
        {
            RecalculateGlossyParameters();
        }

        protected override void RecalculateAllParametersOnTakeFinished()
        {
            RecalculateGlossyParameters();
        }

        protected override void HandleProbeConfigurationChanged(IMeasurementConfigurationChangedEventArgs e)
        { }

        private void RecalculateGlossyParameters()
        {
            // Null when there are no takes; otherwise the last take's glossy values must be set.
            GlossyLast = Takes?.LastOrDefault()?.GlossyValues.Value;

            // A seedless Aggregate throws InvalidOperationException on an empty sequence, so the
            // average is cleared instead.
            if (TakesForAverage.Any())
            {
                // Select is deferred, so this sequence is enumerated once for the sum and again by
                // the division.
                IEnumerable<GlossyValues> glossyTakes = TakesForAverage.Select(x => x.GlossyValues.Value);
                // For takes A, B and C the sum is (A + B) + C, which the struct's division
                // operator then combines with the same sequence of takes.
                GlossyAverage = glossyTakes.Aggregate((a, b) => a + b) / glossyTakes;
            }
            else
            {
                GlossyAverage = null;
            }
        }
    }
}
