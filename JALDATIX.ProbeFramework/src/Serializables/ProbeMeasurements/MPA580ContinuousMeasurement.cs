/*
 * Records the results of a continuous MPA580 measurement in one of two ways, chosen by the probe
 * type: full CutometerResults for Scientific, or a single elasticity index for Marketing. The
 * constructors store the type in _probeType, and both the recalculation dispatch and the take
 * factory read it. Each new take receives the automatic mode, the round configuration selected by
 * that mode, and an offset. ParameterString shows the results average when one exists and
 * otherwise the elasticity figures.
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
using JALDATIX.ProbeFramework.Serializables.Structs;
using JALDATIX.ProbeFramework.Serializables.Models;
using JALDATIX;

namespace JALDATIX.ProbeFramework.Serializables.ProbeMeasurements
{
    [Serializable]
    public class MPA580ContinuousMeasurement : ContinuousProbeMeasurementBase<MPA580Wrapper, MPA580MeasurementEventArgs, MPA580Sample, MPA580ContinuousTake, MPA580Configuration>
    {
        #region Public Properties

        public double? ElasticityIndexAverage { get; internal set; }

        public double? ElasticityIndexLast { get; internal set; }

        /// <summary>
        /// Reference-typed results stay null until a Scientific recalculation finds takes that have
        /// results.
        /// </summary>
        public CutometerResults CutometerResultsAverage { get; internal set; }
        
        public CutometerResults CutometerResultsLast { get; internal set; }

        public override string ParameterString
        {
            get
            {
                var parameterBuilder = new StringBuilder();
                // Results take precedence; the elasticity text appears only when no results
                // average exists, and the string is empty when neither exists.
                if (CutometerResultsAverage != null)
                {
                    parameterBuilder.Append($"Cutometer Results => Average:\n{CutometerResultsAverage}");
                }
                else if (ElasticityIndexAverage.HasValue)
                {
                    parameterBuilder.Append($"Elasticity Index => Last: {ElasticityIndexLast:N2}, Avg: {ElasticityIndexAverage.Value:N2}");
                }

                return parameterBuilder.ToString();
            }
        }

        #endregion

        #region Constructors

        public MPA580ContinuousMeasurement()
        {
        }

        /// <summary>
        /// Runs the parameterless base constructor rather than base(type) and keeps the type only
        /// in _probeType.
        /// </summary>
        public MPA580ContinuousMeasurement(ProbeType type)
        {
            _probeType = type;
        }

        public MPA580ContinuousMeasurement(MPA580Wrapper probeWrapper, ProbeType type) : base(probeWrapper, type)
        {
            _probeType = type;
        }

        public MPA580ContinuousMeasurement(MPA580Wrapper probeWrapper, ProbeType type, MPA580Configuration configuration) : base(probeWrapper, type, configuration)
        {
            _probeType = type;
        }
        
        #endregion

        #region Non Public Methods
        
        protected override MPA580ContinuousTake CreateNewContinuousTake(MPA580MeasurementEventArgs args)
        {
            // A missing offset becomes 0.
            var offset = args.Offset.HasValue ? args.Offset.Value : 0;
            var automaticMode = MeasurementConfiguration.AutoMode;
            // Round1 to Round4 select Mode1 to Mode4Configuration; any other mode falls back to
            // Mode1Configuration, so a take always gets a round configuration.
            var cutoRoundConfiguration = MeasurementConfiguration.AutoMode switch
            {
                CutometerAutomaticMode.Round1 => MeasurementConfiguration.Mode1Configuration,
                CutometerAutomaticMode.Round2 => MeasurementConfiguration.Mode2Configuration,
                CutometerAutomaticMode.Round3 => MeasurementConfiguration.Mode3Configuration,
                CutometerAutomaticMode.Round4 => MeasurementConfiguration.Mode4Configuration,
                _ => MeasurementConfiguration.Mode1Configuration
            };
            // The mode value is passed to the take as well as being used to pick the round
            // configuration.
            return new MPA580ContinuousTake(MeasurementConfiguration, _probeType, automaticMode, cutoRoundConfiguration, offset);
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

        protected override void HandleProbeConfigurationChanged(IMeasurementConfigurationChangedEventArgs e)
        {
        }

        private void RecalculateCutometerParameters()
        {
            // Any probe type other than Scientific or Marketing updates nothing, and earlier
            // values remain.
            if (_probeType == ProbeType.Scientific)
            {
                RecalculateScientificParameters();
            }
            else if (_probeType == ProbeType.Marketing)
            {
                RecalculateMarketingParameters();
            }
        }
        
        private void RecalculateScientificParameters()
        {
            // Null when there are no takes or the newest take has no results.
            CutometerResultsLast = Takes?.LastOrDefault()?.CutometerResults;
            if (TakesForAverage.Any())
            {
                var cutometerResultsValues = TakesForAverage.Where(x => x.CutometerResults != null).Select(x => x.CutometerResults);
                if (cutometerResultsValues.Any())
                {
                    // Aggregate without a seed starts from the first element, which the Any check
                    // above guarantees exists. The results are summed with CutometerResults' +
                    // operator, and that type's / operator is then applied with the filtered
                    // sequence itself as the right operand.
                    CutometerResultsAverage = cutometerResultsValues.Aggregate((a, b) => a + b) / cutometerResultsValues;
                }
                else
                {
                    CutometerResultsAverage = null;
                }
            }
            else
            {
                CutometerResultsAverage = null;
            }
        }

        private void RecalculateMarketingParameters()
        {
            // Null when there are no takes or the newest take has no index.
            ElasticityIndexLast = Takes?.LastOrDefault()?.ElasticityIndex;
            if (TakesForAverage.Any())
            {
                // Takes lacking an index are excluded, so 2.0, none and 3.0 average to 2.5. If all
                // lack an index, the average is null.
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
