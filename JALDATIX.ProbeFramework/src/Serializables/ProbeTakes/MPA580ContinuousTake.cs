using CutometerAnalysis;
using JALDATIX.ProbeFramework.Definitions.Enums;
using JALDATIX.ProbeFramework.Serializables.Models;
using JALDATIX.ProbeFramework.Serializables.ProbeConfigurations;
using JALDATIX.ProbeFramework.Serializables.ProbeSamples;
using JALDATIX.ProbeFramework.Serializables.ProbeTakes.Container;
using JALDATIX;
using System.Collections.Generic;
using System.Linq;

namespace JALDATIX.ProbeFramework.Serializables.ProbeTakes
{
    /// <summary>
    /// Represents a specialized continuous probe take for undertaking elasticity measurements using the MPA580 (Cutometer) measurement technology.
    /// The suction curve is evaluated when the take is finished: a Scientific probe gets the R, F and Q parameters of the
    /// round's mode in <see cref="CutometerResults"/>, a Marketing probe gets the <see cref="ElasticityIndex"/>.
    /// </summary>
    [System.Serializable]
    public class MPA580ContinuousTake : ContinuousProbeTakeBase<MPA580Sample, MPA580Configuration>
    {
        private readonly ProbeType _probeType;
        private readonly CutometerAutomaticMode _automaticMode;
        private readonly CutoModeConfiguration _roundConfiguration;
        private readonly double _offset;

        /// <summary>
        /// The R, F and Q parameters of the finished take; null for other probe types than Scientific and until the take is finished.
        /// </summary>
        public CutometerResults CutometerResults { get; private set; }

        /// <summary>
        /// The elasticity index of the finished take; null for other probe types than Marketing and until the take is finished.
        /// </summary>
        public double? ElasticityIndex { get; private set; }

        /// <summary>
        /// Gets a value indicating whether the take has calculations for non default statistics ( = custom statistics that only exists for this technology)
        /// </summary>
        public override bool IncludesNonDefaultStatistics => true;

        /// <summary>
        /// Serialization constructor; without a probe type the take computes no results.
        /// </summary>
        public MPA580ContinuousTake() : base() { }

        /// <param name="config">Configuration to use.</param>
        /// <param name="probeType">Decides which results are computed.</param>
        /// <param name="automaticMode">The mode of the round, which decides the evaluation.</param>
        /// <param name="roundConfiguration">Cycles, on time and off time of the round.</param>
        /// <param name="offset">Depth reading of the skin at rest, in millimetres.</param>
        public MPA580ContinuousTake(MPA580Configuration config, ProbeType probeType, CutometerAutomaticMode automaticMode, CutoModeConfiguration roundConfiguration, double offset) : base(config)
        {
            _probeType = probeType;
            _automaticMode = automaticMode;
            _roundConfiguration = roundConfiguration;
            _offset = offset;
        }

        /// <summary>
        /// The take keeps no curves of its own; the results are computed from the samples.
        /// </summary>
        protected override List<ContinuousValueContainer> CreateContinuousMeasurementValueContainers()
        {
            return new List<ContinuousValueContainer>();
        }

        protected override void CalculateNonDefaultStatisticsOnSampleAppended() { }

        protected override void CalculateNonDefaultStatisticsOnMeasurementEnded()
        {
            if (_probeType == ProbeType.Scientific)
            {
                CutometerResults = AnalyzeSuctionCurve();
            }
            else if (_probeType == ProbeType.Marketing)
            {
                var samples = Samples.Select(x => new CTMiniSample(x.PenetrationDepthMillimeters, x.PressureMbar, x.Counter)).ToList();
                ElasticityIndex = new CutometerMiniResults(samples, _offset).ElasticityIndex;
            }
        }

        protected override void ResetNonDefaultStatistics()
        {
            CutometerResults = null;
            ElasticityIndex = null;
        }

        /// <summary>
        /// Evaluates the depths above the rest offset with the evaluation of the round's mode. CutometerComputation hands
        /// sT, pretest and start on to the algorithms as repetitions, on time and off time, so they get the round's cycles
        /// and times in seconds; end is the last counter and relax the off time in milliseconds.
        /// </summary>
        private CutometerResults AnalyzeSuctionCurve()
        {
            var samples = Samples.Select(x => new MPA580Sample(x.PenetrationDepthMillimeters - _offset, x.PressureMbar, x.Counter)).ToList();
            var cycles = (byte)System.Math.Min(255, _roundConfiguration.NumberOfCycles);
            var onTime = _roundConfiguration.OnTimeSeconds;
            var offTime = _roundConfiguration.OffTimeSeconds;
            var end = samples.Last().Counter;
            var relax = offTime * 1000;

            return _automaticMode switch
            {
                CutometerAutomaticMode.Mode2 => CutometerComputation.AnalyzeMode2(samples, onTime, offTime, end, cycles, relax),
                CutometerAutomaticMode.Mode3 => CutometerComputation.AnalyzeMode3(samples, onTime, offTime, end, cycles, relax),
                CutometerAutomaticMode.Mode4 => CutometerComputation.AnalyzeMode4(samples, onTime, offTime, end, cycles, relax),
                _ => CutometerComputation.AnalyzeMode1(samples, onTime, offTime, end, cycles, relax, out _),
            };
        }
    }
}
