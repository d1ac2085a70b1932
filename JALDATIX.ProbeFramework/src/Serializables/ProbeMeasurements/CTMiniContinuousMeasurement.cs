/*
 * Tracks the elasticity index of a continuous CTMini measurement: the index of the newest take and
 * the mean over the takes used for averaging. Each new take is built from the current mode
 * configuration and an offset read from the event arguments. Finished takes and explicit requests
 * both rerun the same recalculation. The constructors write the probe type into the inherited
 * _probeType field, and the take factory passes that field to every take.
 */
using System;
using System.Linq;
using System.Text;
using JALDATIX.ProbeFramework.Definitions.Enums;
using JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeMeasurementEventArgs;
using JALDATIX.ProbeFramework.Interfaces.EventArgs;
using JALDATIX.ProbeFramework.Serializables.ProbeConfigurations;
using JALDATIX.ProbeFramework.Serializables.ProbeSamples;
using JALDATIX.ProbeFramework.Serializables.ProbeTakes;
using JALDATIX.ProbeFramework.Serializables.ProbeWrapper;

namespace JALDATIX.ProbeFramework.Serializables.ProbeMeasurements
{
    [Serializable]
    public class CTMiniContinuousMeasurement : ContinuousProbeMeasurementBase<CTMiniWrapper, CTMiniMeasurementEventArgs, CTMiniSample, CTMiniContinuousTake, CTMiniConfiguration>
    {
        #region Public Properties

        public double? ElasticityIndexAverage { get; internal set; }

        public double? ElasticityIndexLast { get; internal set; }

        public override string ParameterString
        {
            get
            {
                var parameterBuilder = new StringBuilder();
                // The text stays empty until an average exists, so a Last value without an average
                // is never shown.
                if (ElasticityIndexAverage.HasValue)
                {
                    parameterBuilder.Append($"Elasticity Index => Last: {ElasticityIndexLast:N2}, Avg: {ElasticityIndexAverage.Value:N2}");
                }

                return parameterBuilder.ToString();
            }
        }

        #endregion

        #region Constructors

        public CTMiniContinuousMeasurement()
        {
        }

        /// <summary>
        /// Runs the parameterless base constructor rather than base(type) and records the type only
        /// in _probeType.
        /// </summary>
        public CTMiniContinuousMeasurement(ProbeType type)
        {
            _probeType = type;
        }

        public CTMiniContinuousMeasurement(CTMiniWrapper probeWrapper, ProbeType type) : base(probeWrapper, type)
        {
            _probeType = type;
        }

        public CTMiniContinuousMeasurement(CTMiniWrapper probeWrapper, ProbeType type, CTMiniConfiguration configuration) : base(probeWrapper, type, configuration)
        {
            _probeType = type;
        }

        #endregion

        #region Non Public Methods
        
        protected override CTMiniContinuousTake CreateNewContinuousTake(CTMiniMeasurementEventArgs args)
        {
            // A missing offset becomes 0, so every take is constructed with a number.
            var offset = args.Offset.HasValue ? args.Offset.Value : 0;
            // The mode configuration is read when each take starts, so a later mode change affects
            // only the takes that follow.
            var cutoRoundConfiguration = MeasurementConfiguration.CurrentModeConfiguration;
            return new CTMiniContinuousTake(MeasurementConfiguration, _probeType, cutoRoundConfiguration, offset);
        }

        #endregion

        #region Public Methods

        public override void RecalculateAllParameters()
        {
            RecalculateCutometerParameters();
        }

        protected override void RecalculateAllParametersOnTakeFinished()
        {
            RecalculateCutometerParameters();
        }

        #endregion

        #region Non Public Methods

        /// <summary>
        /// Configuration changes do not recompute the elasticity figures here.
        /// </summary>
        protected override void HandleProbeConfigurationChanged(IMeasurementConfigurationChangedEventArgs e)
        {
        }

        /// <summary>
        /// For this probe, only the marketing-style elasticity values are recalculated.
        /// </summary>
        private void RecalculateCutometerParameters()
        {
            RecalculateMarketingParameters();
        }

        private void RecalculateMarketingParameters()
        {
            // Null when there are no takes or the newest take has no index.
            ElasticityIndexLast = Takes?.LastOrDefault()?.ElasticityIndex;
            if (TakesForAverage.Any())
            {
                // Takes without an index are left out, so 1.2, none and 1.6 average to 1.4. If
                // every take lacks an index, the average is cleared to null.
                var elasticityIndexValues = TakesForAverage.Where(x => x.ElasticityIndex.HasValue).Select(x => x.ElasticityIndex);
                if (elasticityIndexValues.Any())
                {
                    ElasticityIndexAverage = elasticityIndexValues.Average();
                }
                else
                {
                    ElasticityIndexAverage = null;
                }
            }
            else
            {
                ElasticityIndexAverage = null;
            }
        }
        
        #endregion
    }
}
