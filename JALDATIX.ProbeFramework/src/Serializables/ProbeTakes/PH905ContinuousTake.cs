using JALDATIX.ProbeFramework.Serializables.ProbeConfigurations;
using JALDATIX.ProbeFramework.Serializables.ProbeSamples;
using JALDATIX.ProbeFramework.Serializables.ProbeTakes.Container;
using JALDATIX.ProbeFramework.Statistics.AverageCalculator;
using System.Collections.Generic;
using System.Linq;

namespace JALDATIX.ProbeFramework.Serializables.ProbeTakes
{
    /// <summary>
    /// Represents a specialized continuous probe take for undertaking pH measurements using the PH905 measurement technology.
    /// </summary>
    [System.Serializable]
    public class PH905ContinuousTake : ContinuousProbeTakeBase<PH905Sample, PH905Configuration>
    {
        /// <summary>
        /// Gets the container property for the pH values. can be used to get average and difference between values.
        /// </summary>
        public ContinuousValueContainer<double, DoubleAverageCalculator> PHValueContainer { get; private set; }

        /// <summary>
        /// Gets a value indicating whether the take has calculations for non default statistics ( = custom statistics that only exists for this technology)
        /// </summary>
        public override bool IncludesNonDefaultStatistics => false;

        public PH905ContinuousTake() : base() { }

        public PH905ContinuousTake(PH905Configuration config) : base(config) { }

        protected override List<ContinuousValueContainer> CreateContinuousMeasurementValueContainers()
        {
            PHValueContainer = new ContinuousValueContainer<double, DoubleAverageCalculator>(nameof(PH905Sample.PHValue), Definitions.Enums.MeasurementValueUnit.None);
            return new List<ContinuousValueContainer>() { PHValueContainer };
        }

        /// <summary>
        /// Appends the pH values of the samples the container has not seen yet, oldest first.
        /// </summary>
        protected override void UpdateContinuousMeasurements()
        {
            PHValueContainer.AppendValues(Samples.Skip(PHValueContainer.NumberValues).Select(x => x.PHValue));
        }

        protected override void CalculateNonDefaultStatisticsOnSampleAppended() { }

        protected override void CalculateNonDefaultStatisticsOnMeasurementEnded() { }

        protected override void ResetNonDefaultStatistics() { }
    }
}
