using JALDATIX.ProbeFramework.Serializables.ProbeConfigurations;
using JALDATIX.ProbeFramework.Serializables.ProbeSamples;
using JALDATIX.ProbeFramework.Serializables.ProbeTakes.Container;
using JALDATIX.ProbeFramework.Statistics.AverageCalculator;
using System;
using System.Linq;

namespace JALDATIX.ProbeFramework.Serializables.ProbeTakes
{
    /// <summary>
    /// Take with three tewameter sides. Side A reuses the base TEWLCurve and SSWL; sides B and C
    /// have their own containers and SSWL values.
    /// </summary>
    [System.Serializable]
    public class TM330TContinuousTake : TMBaseContinuousTake<TM330TSample, TM330TConfiguration>
    {
        /// <summary>
        /// Gets the container property for the TM330T left front water vapor loss curve. can be used to get average and difference between values.
        /// </summary>
        /// <value>
        /// The TEWL curve container left front.
        /// </value>
        public ContinuousValueContainer<double, DoubleAverageCalculator> TEWLContainerA => TEWLCurve;
        /// <summary>
        /// Gets the container property for the TM330T left behind water vapor loss curve. can be used to get average and difference between values.
        /// </summary>
        /// <value>
        /// The TEWL curve container left behind.
        /// </value>
        public ContinuousValueContainer<double, DoubleAverageCalculator> TEWLContainerB { get; private set; }
        /// <summary>
        /// Gets the container property for the TM330T right behind water vapor loss curve. can be used to get average and difference between values.
        /// </summary>
        /// <value>
        /// The TEWL curve container right behind.
        /// </value>
        public ContinuousValueContainer<double, DoubleAverageCalculator> TEWLContainerC { get; private set; }

        /// <summary>
        /// Gets the combined evaporated area values for the TM330T left front side as <see cref="System.Double"/>.
        /// </summary>
        /// <value>
        /// The SSWL_A.
        /// </value>
        public double? SSWL_A => SSWL;
        /// <summary>
        /// Gets the combined evaporated area values for the TM330T left behind side as <see cref="System.Double"/>.
        /// </summary>
        /// <value>
        /// The SSWL_B.
        /// </value>
        public double? SSWL_B { get; private set; }
        /// <summary>
        /// Gets the combined evaporated area values for the TM330T right behind front side as <see cref="System.Double"/>.
        /// </summary>
        /// <value>
        /// The SSWL_C.
        /// </value>
        public double? SSWL_C { get; private set; }

        /// <summary>
        /// Gets a value indicating whether the take has calculations for specializted statistics ( = custom statistics that only exists for this technology)
        /// </summary>
        /// <value>
        ///   <c>true</c> if the take has specialized statistics; otherwise, <c>false</c>.
        /// </value>
        public override bool IncludesNonDefaultStatistics => true;

        public TM330TContinuousTake() : base() { }

        public TM330TContinuousTake(TM330TConfiguration config) : base(config) { }

        protected override System.Collections.Generic.List<ContinuousValueContainer> CreateContinuousMeasurementValueContainers()
        {
            // Base list first, so TEWLCurve (side A) stays at the front.
            var lstContVal = base.CreateContinuousMeasurementValueContainers();
            TEWLContainerB = new ContinuousValueContainer<double, DoubleAverageCalculator>("TEWL", Definitions.Enums.MeasurementValueUnit.None);
            TEWLContainerC = new ContinuousValueContainer<double, DoubleAverageCalculator>("TEWL", Definitions.Enums.MeasurementValueUnit.None);
            lstContVal.Add(TEWLContainerB);
            lstContVal.Add(TEWLContainerC);
            return lstContVal;
        }


        /// <summary>
        /// Replaces the base update rather than calling it; TEWLCurve and the side B and C containers are filled here.
        /// </summary>
        protected override void UpdateContinuousMeasurements()
        {
            // Skipped while the container has no value list.
            if (TEWLCurve.Values == null) { return; }

            var valuesEnumeratorCount = TEWLCurve.Values.Count;
            var samplesCount = Samples.Count;
            if (samplesCount > valuesEnumeratorCount)
            {
                // Appends the unseen samples oldest first. Example: 6 samples and 4 values appends
                // Samples[4], then Samples[5].
                for (int index = samplesCount - valuesEnumeratorCount; index > 0; index--)
                {
                    //Left front Side
                    TEWLCurve.AppendValue(Samples[samplesCount - index].TewameterValues.TEWL);
                    //Left behind Side
                    TEWLContainerB?.AppendValue(Samples[samplesCount - index].TewameterValues_B.TEWL);
                    //Right behind Side
                    TEWLContainerC?.AppendValue(Samples[samplesCount - index].TewameterValues_C.TEWL);
                }
            }
        }

        protected override void CalculateNonDefaultStatisticsOnSampleAppended()
        {
            // The base call computes SSWL for side A before sides B and C are computed.
            base.CalculateNonDefaultStatisticsOnSampleAppended();

            CalculateSSWL();
        }

        protected override void CalculateNonDefaultStatisticsOnMeasurementEnded()
        {
            // Side A SSWL is computed by the base first, then sides B and C are computed again
            // once the measurement has ended.
            base.CalculateNonDefaultStatisticsOnMeasurementEnded();

            CalculateSSWL();
        }

        protected override void ResetNonDefaultStatistics()
        {
            // The base clears SSWL (side A); sides B and C are cleared here so no stale values
            // remain.
            base.ResetNonDefaultStatistics();
            SSWL_B = null;
            SSWL_C = null;
        }

        private void CalculateSSWL()
        {
            SSWL_B = Tewameter.GetSSWLPerSec(Samples.Select(x => x.TewameterValues_B.TEWL).ToArray());
            SSWL_C = Tewameter.GetSSWLPerSec(Samples.Select(x => x.TewameterValues_C.TEWL).ToArray());
        }
    }
}
