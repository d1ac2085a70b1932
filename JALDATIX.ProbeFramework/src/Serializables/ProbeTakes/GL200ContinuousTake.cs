using JALDATIX.ProbeFramework.Serializables.ProbeConfigurations;
using JALDATIX.ProbeFramework.Serializables.ProbeSamples;
using JALDATIX.ProbeFramework.Serializables.ProbeTakes.Container;
using JALDATIX.ProbeFramework.Serializables.Structs;
using JALDATIX.ProbeFramework.Statistics.AverageCalculator;
using System.Collections.Generic;
using System.Linq;

namespace JALDATIX.ProbeFramework.Serializables.ProbeTakes
{
    /// <summary>
    /// Represents a specialized continuous probe take for undertaking gloss measurements using the GL200 measurement technology.
    /// </summary>
    [System.Serializable]
    public class GL200ContinuousTake : ContinuousProbeTakeBase<GL200Sample, GL200Configuration>
    {
        /// <summary>
        /// Gets the container property for the gloss values. can be used to get average and difference between values.
        /// </summary>
        public ContinuousValueContainer<GlossyValues, GlossyAverageCalculator> GlossyValueContainer { get; private set; }

        /// <summary>
        /// Gets a value indicating whether the take has calculations for non default statistics ( = custom statistics that only exists for this technology)
        /// </summary>
        public override bool IncludesNonDefaultStatistics => false;

        public GL200ContinuousTake() : base() { }

        public GL200ContinuousTake(GL200Configuration config) : base(config) { }

        protected override List<ContinuousValueContainer> CreateContinuousMeasurementValueContainers()
        {
            GlossyValueContainer = new ContinuousValueContainer<GlossyValues, GlossyAverageCalculator>(nameof(GL200Sample.GlossyValues), Definitions.Enums.MeasurementValueUnit.None);
            return new List<ContinuousValueContainer>() { GlossyValueContainer };
        }

        /// <summary>
        /// Appends the gloss values of the samples the container has not seen yet, oldest first.
        /// </summary>
        protected override void UpdateContinuousMeasurements()
        {
            GlossyValueContainer.AppendValues(Samples.Skip(GlossyValueContainer.NumberValues).Select(x => x.GlossyValues));
        }

        protected override void CalculateNonDefaultStatisticsOnSampleAppended() { }

        protected override void CalculateNonDefaultStatisticsOnMeasurementEnded() { }

        protected override void ResetNonDefaultStatistics() { }
    }
}
