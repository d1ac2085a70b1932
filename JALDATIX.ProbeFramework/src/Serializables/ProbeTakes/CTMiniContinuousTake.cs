using JALDATIX.ProbeFramework.Definitions.Enums;
using JALDATIX.ProbeFramework.Serializables.Models;
using JALDATIX.ProbeFramework.Serializables.ProbeConfigurations;
using JALDATIX.ProbeFramework.Serializables.ProbeSamples;
using JALDATIX.ProbeFramework.Serializables.ProbeTakes.Container;
using System.Collections.Generic;
using System.Linq;

namespace JALDATIX.ProbeFramework.Serializables.ProbeTakes
{
    /// <summary>
    /// Represents a specialized continuous probe take for undertaking elasticity measurements using the CutometerMini measurement technology.
    /// The <see cref="ElasticityIndex"/> is computed when the take is finished.
    /// </summary>
    [System.Serializable]
    public class CTMiniContinuousTake : ContinuousProbeTakeBase<CTMiniSample, CTMiniConfiguration>
    {
        private readonly double _offset;

        /// <summary>
        /// The elasticity index of the finished take, see <see cref="CutometerMiniResults"/>; null until the take is finished.
        /// </summary>
        public double? ElasticityIndex { get; private set; }

        /// <summary>
        /// Gets a value indicating whether the take has calculations for non default statistics ( = custom statistics that only exists for this technology)
        /// </summary>
        public override bool IncludesNonDefaultStatistics => true;

        public CTMiniContinuousTake() : base() { }

        /// <summary>
        /// The index depends on the samples and the offset only, whatever the probe type and round.
        /// </summary>
        /// <param name="config">Configuration to use.</param>
        /// <param name="probeType">The type of the probe.</param>
        /// <param name="roundConfiguration">Cycles, on time and off time of the round.</param>
        /// <param name="offset">Depth reading of the skin at rest, in millimetres.</param>
        public CTMiniContinuousTake(CTMiniConfiguration config, ProbeType probeType, CutoModeConfiguration roundConfiguration, double offset) : base(config)
        {
            _offset = offset;
        }

        /// <summary>
        /// The take keeps no curves of its own; the index is computed from the samples.
        /// </summary>
        protected override List<ContinuousValueContainer> CreateContinuousMeasurementValueContainers()
        {
            return new List<ContinuousValueContainer>();
        }

        protected override void CalculateNonDefaultStatisticsOnSampleAppended() { }

        protected override void CalculateNonDefaultStatisticsOnMeasurementEnded()
        {
            ElasticityIndex = new CutometerMiniResults(Samples.ToList(), _offset).ElasticityIndex;
        }

        protected override void ResetNonDefaultStatistics()
        {
            ElasticityIndex = null;
        }
    }
}
