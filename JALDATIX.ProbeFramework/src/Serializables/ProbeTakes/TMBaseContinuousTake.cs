using JALDATIX.ProbeFramework.Definitions.Enums;
using JALDATIX.ProbeFramework.Serializables.ProbeConfigurations;
using JALDATIX.ProbeFramework.Serializables.ProbeSamples;
using JALDATIX.ProbeFramework.Serializables.ProbeTakes.Container;
using JALDATIX.ProbeFramework.Statistics.AverageCalculator;
using System;
using System.Collections.Generic;
using System.Linq;

namespace JALDATIX.ProbeFramework.Serializables.ProbeTakes
{
    /// <summary>
    /// Base class for continuous measurements on a hand held probe that contain a tewameter.
    /// </summary>
    /// <typeparam name="TTMSample">The type of the tewameter sample.</typeparam>
    /// <typeparam name="TTMConfiguration">The type of the tewameter configuration.</typeparam>
    [Serializable]
    public class TMBaseContinuousTake<TTMSample, TTMConfiguration> : ContinuousProbeTakeBase<TTMSample, TTMConfiguration>
        where TTMSample : TMBaseSample
        where TTMConfiguration : TMBaseConfiguration
    {
        /// <summary>
        /// Gets the container property for the water vapor loss curve. can be used to get average and difference between values.
        /// </summary>
        /// <value>
        /// The tewl curve.
        /// </value>
        public ContinuousValueContainer<double, DoubleAverageCalculator> TEWLCurve { get; private set; }

        /// <summary>
        /// Gets a value indicating whether the take has calculations for specializted statistics ( = custom statistics that only exists for this technology)
        /// </summary>
        /// <value>
        ///   <c>true</c> if the take has specialized statistics; otherwise, <c>false</c>.
        /// </value>
        public override bool IncludesNonDefaultStatistics => true;

        /// <summary>
        /// Gets the value must be tolerated. must not be NULL. Default is <c>null</c> and QualityCheckError.Uncalculated is used.
        /// </summary>
        /// <value>
        /// The value.
        /// </value>
        protected override double? ToleranceCheckValue => TEWLCurve?.AverageValue;

        /// <summary>
        /// Gets the combined evaporated area values.
        /// </summary>
        /// <value>
        /// The SSWL.
        /// </value>
        public double? SSWL { get; private set; }

        /// <summary>
        /// Tewameter take whose tolerance check uses the TEWL average. SSWL is recomputed from all
        /// samples.
        /// </summary>
        public TMBaseContinuousTake() : base() { }

        public TMBaseContinuousTake(TTMConfiguration config) : base(config) { }

        /// <summary>
        /// Create containers for continuous measurements on an implemented class level.
        /// </summary>
        /// <returns>A list with all needed containers for the implemented class.</returns>
        protected override List<ContinuousValueContainer> CreateContinuousMeasurementValueContainers()
        {
            // TEWLCurve is created here, and ToleranceCheckValue reads null until then.
            TEWLCurve = new ContinuousValueContainer<double, DoubleAverageCalculator>("TEWL", MeasurementValueUnit.None);
            return new List<ContinuousValueContainer>() { TEWLCurve };
        }

        /// <summary>
        /// Updates continuous measurement values after a measurement end of a new sample
        /// </summary>
        protected override void UpdateContinuousMeasurements()
        {
            // The window is set before appending, so the average always follows the current
            // configuration.
            TEWLCurve.SetSizeForAverage(ConfigurationMetaData.NumberValuesForAverage);
            // Appends only the samples TEWLCurve has not seen yet. Example: 10 samples and 7
            // values takes the last 3. Math.Max keeps the count at zero or more.
            var valuesToProcess = Samples.Skip(Math.Min(Samples.Count, TEWLCurve.NumberValues));
            TEWLCurve.AppendValues(valuesToProcess.Select(x => x.TewameterValues.TEWL));
        }

        protected override void CalculateNonDefaultStatisticsOnSampleAppended()
        {
            // Recomputed over all samples on every append, so the cost grows with the sample
            // count.
            SSWL = Tewameter.GetSSWLPerSec(Samples.Select(x => x.TewameterValues.TEWL).ToArray());
        }

        protected override void CalculateNonDefaultStatisticsOnMeasurementEnded()
        {
            // Same full recalculation at measurement end, so SSWL reflects every sample.
            SSWL = Tewameter.GetSSWLPerSec(Samples.Select(x => x.TewameterValues.TEWL).ToArray());
        }

        protected override void ResetNonDefaultStatistics()
        {
            // Back to null, the same state as before any calculation.
            SSWL = null;
        }
    }
}
