using JALDATIX.ProbeFramework.Serializables.ProbeConfigurations;
using JALDATIX.ProbeFramework.Serializables.ProbeSamples;
using JALDATIX.ProbeFramework.Serializables.ProbeTakes.Container;
using JALDATIX.ProbeFramework.Serializables.Structs;
using JALDATIX.ProbeFramework.Statistics.AverageCalculator;
using System.Collections.Generic;

namespace JALDATIX.ProbeFramework.Serializables.ProbeTakes
{
    /// <summary>
    /// Represents a specialized continuous probe take for undertaking temperature measurements using the ST500 measurement technology.
    /// </summary>
    [System.Serializable]
    public class ST500ContinuousTake : ContinuousProbeTakeBase<ST500Sample, ST500Configuration>
    {
        /// <summary>
        /// Gets the container property for the temperature values. can be used to get average and difference between values.
        /// </summary>
        /// <value>
        /// The temperature container.
        /// </value>
        public ContinuousValueContainer<Standard.Serializables.Temperature, TemperatureDifference, TemperatureAverageCalculator> TemperatureValueContainer { get; internal set; }

        /// <summary>
        /// Gets a value indicating whether the take has calculations for non default statistics ( = custom statistics that only exists for this technology)
        /// </summary>
        /// <value>
        ///   <c>true</c> if the take has non default statistics; otherwise, <c>false</c>.
        /// </value>
        public override bool IncludesNonDefaultStatistics => false;

        /// <summary>
        /// Initializes a new instance of the <see cref="ST500ContinuousTake"/> class.
        /// </summary>
        public ST500ContinuousTake() : base() { }

        /// <summary>
        /// Initializes a new instance of the <see cref="ST500ContinuousTake"/> class.
        /// </summary>
        /// <param name="config">Configuration to use.</param>
        public ST500ContinuousTake(ST500Configuration config) : base(config) { }

        /// <summary>
        /// Creates the single temperature container, filled from each sample's Temperature.
        /// UpdateContinuousMeasurements reads this property, so it has to be set here before any
        /// update runs.
        /// </summary>
        protected override List<ContinuousValueContainer> CreateContinuousMeasurementValueContainers()
        {
            TemperatureValueContainer = new ContinuousValueContainer<Standard.Serializables.Temperature, TemperatureDifference, TemperatureAverageCalculator>(nameof(ST500Sample.Temperature), Definitions.Enums.MeasurementValueUnit.None);
            return new List<ContinuousValueContainer>() { TemperatureValueContainer };
        }

        protected override void UpdateContinuousMeasurements()
        {
            // Nothing can be appended until the container has a value list, so the update is
            // skipped while Values is null.
            if (TemperatureValueContainer.Values == null) { return; }

            // Only samples the container has not seen yet are appended, so repeated calls never
            // add a sample twice.
            var valuesEnumeratorCount = TemperatureValueContainer.Values.Count;
            var samplesCount = Samples.Count;
            if (samplesCount > valuesEnumeratorCount)
            {
                // Walks the missing samples oldest first so the curve keeps sample order. Example:
                // 5 samples and 3 values gives index 2 then 1, appending Samples[3] and then
                // Samples[4].
                for (int index = samplesCount - valuesEnumeratorCount; index > 0; index--)
                {
                    TemperatureValueContainer.AppendValue(Samples[samplesCount - index].Temperature);
                }
            }
        }

        /// <summary>
        /// Calculations have to be added here (add them also to <see cref="CalculateNonDefaultStatisticsOnSampleAppended"/> and <see cref="ResetNonDefaultStatistics"/>).
        /// </summary>
        /// <seealso cref="ContinuousProbeTakeBase{TSample, TConfiguration}.CalculateQualityCheck" />
        protected override void CalculateNonDefaultStatisticsOnSampleAppended() { }

        /// <summary>
        /// Calculations have to be added here (add them also to <see cref="CalculateNonDefaultStatisticsOnSampleAppended"/> and <see cref="ResetNonDefaultStatistics"/>).
        /// </summary>
        /// <seealso cref="ContinuousProbeTakeBase{TSample, TConfiguration}.CalculateQualityCheck" />
        protected override void CalculateNonDefaultStatisticsOnMeasurementEnded() { }

        /// <summary>
        /// Calculations have to be added here (add them also to <see cref="CalculateNonDefaultStatisticsOnSampleAppended"/> and <see cref="CalculateNonDefaultStatisticsOnMeasurementEnded"/>).
        /// </summary>
        protected override void ResetNonDefaultStatistics() { }
    }
}
