using JALDATIX.ProbeFramework.Serializables.ProbeConfigurations;
using JALDATIX.ProbeFramework.Serializables.ProbeSamples;
using JALDATIX.ProbeFramework.Serializables.ProbeTakes.Container;
using JALDATIX.ProbeFramework.Statistics.AverageCalculator;
using System.Collections.Generic;
using System.Linq;

namespace JALDATIX.ProbeFramework.Serializables.ProbeTakes
{
    /// <summary>
    /// Represents a specialized continuous probe take for undertaking moisture measurements using the CM825 measurement technology.
    /// </summary>
    [System.Serializable]
    public class CM825ContinuousTake : ContinuousProbeTakeBase<CM825Sample, CM825Configuration>
    {
        /// <summary>
        /// Gets the container property for the moisture values. can be used to get average and difference between values.
        /// </summary>
        public ContinuousValueContainer<double, DoubleAverageCalculator> MoistureValueContainer { get; private set; }

        /// <summary>
        /// Gets a value indicating whether the take has calculations for non default statistics ( = custom statistics that only exists for this technology)
        /// </summary>
        public override bool IncludesNonDefaultStatistics => false;

        /// <summary>
        /// The moisture average of the take is checked against the measurement's moisture average.
        /// </summary>
        protected override double? ToleranceCheckValue => MoistureValueContainer?.AverageValue;

        public CM825ContinuousTake() : base() { }

        public CM825ContinuousTake(CM825Configuration config) : base(config) { }

        protected override List<ContinuousValueContainer> CreateContinuousMeasurementValueContainers()
        {
            MoistureValueContainer = new ContinuousValueContainer<double, DoubleAverageCalculator>(nameof(CM825Sample.Moisture), Definitions.Enums.MeasurementValueUnit.None);
            return new List<ContinuousValueContainer>() { MoistureValueContainer };
        }

        /// <summary>
        /// Appends the moisture of the samples the container has not seen yet, oldest first.
        /// </summary>
        protected override void UpdateContinuousMeasurements()
        {
            MoistureValueContainer.AppendValues(Samples.Skip(MoistureValueContainer.NumberValues).Select(x => x.Moisture));
        }

        protected override void CalculateNonDefaultStatisticsOnSampleAppended() { }

        protected override void CalculateNonDefaultStatisticsOnMeasurementEnded() { }

        protected override void ResetNonDefaultStatistics() { }
    }
}
