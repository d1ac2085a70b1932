using JALDATIX.ProbeFramework.Serializables.ProbeConfigurations;
using JALDATIX.ProbeFramework.Serializables.ProbeSamples;
using JALDATIX.ProbeFramework.Serializables.ProbeTakes.Container;
using JALDATIX.ProbeFramework.Statistics.AverageCalculator;
using System.Collections.Generic;
using System.Linq;

namespace JALDATIX.ProbeFramework.Serializables.ProbeTakes
{
    /// <summary>
    /// Represents a specialized continuous probe take for undertaking friction measurements using the FR700 measurement technology.
    /// </summary>
    [System.Serializable]
    public class FR700ContinuousTake : ContinuousProbeTakeBase<FR700Sample, FR700Configuration>
    {
        /// <summary>
        /// Gets the container property for the friction values. can be used to get average and difference between values.
        /// </summary>
        public ContinuousValueContainer<double, DoubleAverageCalculator> FrictioValueContainer { get; private set; }

        /// <summary>
        /// Gets a value indicating whether the take has calculations for non default statistics ( = custom statistics that only exists for this technology)
        /// </summary>
        public override bool IncludesNonDefaultStatistics => false;

        public FR700ContinuousTake() : base() { }

        public FR700ContinuousTake(FR700Configuration config) : base(config) { }

        protected override List<ContinuousValueContainer> CreateContinuousMeasurementValueContainers()
        {
            FrictioValueContainer = new ContinuousValueContainer<double, DoubleAverageCalculator>(nameof(FR700Sample.FrictioValue), Definitions.Enums.MeasurementValueUnit.None);
            return new List<ContinuousValueContainer>() { FrictioValueContainer };
        }

        /// <summary>
        /// Appends the friction values of the samples the container has not seen yet, oldest first.
        /// </summary>
        protected override void UpdateContinuousMeasurements()
        {
            FrictioValueContainer.AppendValues(Samples.Skip(FrictioValueContainer.NumberValues).Select(x => x.FrictioValue));
        }

        protected override void CalculateNonDefaultStatisticsOnSampleAppended() { }

        protected override void CalculateNonDefaultStatisticsOnMeasurementEnded() { }

        protected override void ResetNonDefaultStatistics() { }
    }
}
