using JALDATIX.ProbeFramework.Definitions.Enums;
using JALDATIX.ProbeFramework.Serializables.ProbeConfigurations;
using JALDATIX.ProbeFramework.Serializables.ProbeSamples;
using JALDATIX.ProbeFramework.Serializables.ProbeTakes.Container;
using JALDATIX.ProbeFramework.Serializables.Structs;
using JALDATIX.ProbeFramework.Statistics.AverageCalculator;
using System;
using System.Collections.Generic;
using System.Linq;

namespace JALDATIX.ProbeFramework.Serializables.ProbeTakes
{
    /// <summary>
    /// Represents a specialized continuous probe take for undertaking measurements using the TMHex measurement technology.
    /// </summary>
    /// <seealso cref="JALDATIX.ProbeFramework.Serializables.ProbeTakes.ContinuousProbeTakeBase{JALDATIX.ProbeFramework.Serializables.ProbeSamples.TMHexSample, JALDATIX.ProbeFramework.Serializables.ProbeConfigurations.TMHexConfiguration}" />
    [Serializable]
    public class TMHexContinuousTake : TMBaseContinuousTake<TMHexSample, TMHexConfiguration>
    {
        /// <summary>
        /// Gets the container property for the water vapor loss curve. can be used to get average and difference between values.
        /// </summary>
        /// <value>
        /// The TEHL curve container.
        /// </value>
        public ContinuousValueContainer<double, DoubleAverageCalculator> TEHLCurve { get; private set; }

        /// <summary>
        /// Gets the container property for the water vapor loss curve absolute value. can be used to get average and difference between values.
        /// </summary>
        /// <value>
        /// The TEHL curve container.
        /// </value>
        public ContinuousValueContainer<double, DoubleAverageCalculator> TEHLWLCurve { get; private set; }

        /// <summary>
        /// Gets the container property for the water vapor loss total value. can be used to get average and difference between values.
        /// </summary>
        public ContinuousValueContainer<double, DoubleAverageCalculator> HLTotalCurve { get; private set; }

        /// <summary>
        /// Gets the container property for the ambient water absorption value. can be used to get average and difference between values.
        /// </summary>
        public ContinuousValueContainer<double, DoubleAverageCalculator> CH2OAmbientCurve { get; private set; }

        /// <summary>
        /// Gets the container property for the skin water absorption value. can be used to get average and difference between values.
        /// </summary>
        public ContinuousValueContainer<double, DoubleAverageCalculator> CH2OSkinCurve { get; private set; }

        /// <summary>
        /// Gets the container property for the ambient relative ambient humidity value curve. can be used to get average and difference between values.
        /// </summary>
        public ContinuousValueContainer<double, DoubleAverageCalculator> RHAmbienceCurve { get; private set; }

        /// <summary>
        /// Gets the container property for the skin relative humidity value curve. can be used to get average and difference between values.
        /// </summary>
        public ContinuousValueContainer<double, DoubleAverageCalculator> RHSkinCurve { get; private set; }

        /// <summary>
        /// Gets the container property for the ambient temperature curve. can be used to get average and difference between values.
        /// </summary>
        public ContinuousValueContainer<Standard.Serializables.Temperature, TemperatureDifference, TemperatureAverageCalculator> TemperatureAmbienceCurve { get; private set; }

        /// <summary>
        /// Gets the container property for the skin temperature curve. can be used to get average and difference between values.
        /// </summary>
        public ContinuousValueContainer<Standard.Serializables.Temperature, TemperatureDifference, TemperatureAverageCalculator> TemperatureSkinCurve { get; private set; }

        /// <summary>
        /// Gets the container property for the robust calculated TEWL curve. can be used to get average and difference between values.
        /// </summary>
        public ContinuousValueContainer<double, DoubleAverageCalculator> RobustTEWLProgressionCurve { get; private set; }

        /// <summary>
        /// Gets the measurement uncertainty of measured TEWL from error curve.
        /// </summary>
        public double? TEWL_MeasurementUncertainty { get; private set; }

        /// <summary>
        /// Gets a value indicating whether the take has calculations for specializted statistics ( = custom statistics that only exists for this technology)
        /// </summary>
        /// <value>
        ///   <c>true</c> if the take has specialized statistics; otherwise, <c>false</c>.
        /// </value>
        public override bool IncludesNonDefaultStatistics => true;

        /// <summary>
        /// Initializes a new instance of the <see cref="TMHexContinuousTake"/> class.
        /// </summary>
        public TMHexContinuousTake() : base() { }

        /// <summary>
        /// Initializes a new instance of the <see cref="TMHexContinuousTake"/> class.
        /// </summary>
        /// <param name="config">Configuration to use.</param>
        public TMHexContinuousTake(TMHexConfiguration config) : base(config) { }


        protected override List<ContinuousValueContainer> CreateContinuousMeasurementValueContainers()
        {
            // The base list comes first so TEWLCurve exists and stays first; the TMHex curves are
            // added after it in a fixed order.
            var lstContVal = base.CreateContinuousMeasurementValueContainers(); // measurement values from TMBase.
            TEHLCurve = new ContinuousValueContainer<double, DoubleAverageCalculator>("TEHL", MeasurementValueUnit.None);
            lstContVal.Add(TEHLCurve);
            TEHLWLCurve = new ContinuousValueContainer<double, DoubleAverageCalculator>("TEHLWL", MeasurementValueUnit.None);
            lstContVal.Add(TEHLWLCurve);
            HLTotalCurve = new ContinuousValueContainer<double, DoubleAverageCalculator>("HLTotal", MeasurementValueUnit.None);
            lstContVal.Add(HLTotalCurve);
            CH2OAmbientCurve = new ContinuousValueContainer<double, DoubleAverageCalculator>("CH2OAmbience", MeasurementValueUnit.None);
            lstContVal.Add(CH2OAmbientCurve);
            CH2OSkinCurve = new ContinuousValueContainer<double, DoubleAverageCalculator>("CH2OSkin", MeasurementValueUnit.None);
            lstContVal.Add(CH2OSkinCurve);
            RHAmbienceCurve = new ContinuousValueContainer<double, DoubleAverageCalculator>("RHAmbience", MeasurementValueUnit.None);
            lstContVal.Add(RHAmbienceCurve);
            RHSkinCurve = new ContinuousValueContainer<double, DoubleAverageCalculator>("RHSkin", MeasurementValueUnit.None);
            lstContVal.Add(RHSkinCurve);
            TemperatureAmbienceCurve = new ContinuousValueContainer<Standard.Serializables.Temperature, TemperatureDifference, TemperatureAverageCalculator>("TemperatureAmbience", MeasurementValueUnit.None);
            lstContVal.Add(TemperatureAmbienceCurve);
            TemperatureSkinCurve = new ContinuousValueContainer<Standard.Serializables.Temperature, TemperatureDifference, TemperatureAverageCalculator>("TemperatureSkin", MeasurementValueUnit.None);
            lstContVal.Add(TemperatureSkinCurve);
            // Holds one entry per TEWLCurve value: the robust TEWL average after that value was
            // appended, or an empty entry when none was available.
            RobustTEWLProgressionCurve = new ContinuousValueContainer<double, DoubleAverageCalculator>("Robust TEWL Progression", MeasurementValueUnit.None);
            lstContVal.Add(RobustTEWLProgressionCurve);

            return lstContVal;
        }


        protected override void CalculateNonDefaultStatisticsOnSampleAppended()
        {
            // Base call keeps SSWL current; the uncertainty below is computed on top of it.
            base.CalculateNonDefaultStatisticsOnSampleAppended(); ///< for calculating SSWL

            // With no samples the Huber estimators would get empty input, so the uncertainty keeps
            // its last value.
            if (Samples is null || Samples.Count == 0) return;

            // In limited mode nothing is computed until a full window exists, so
            // TEWL_MeasurementUncertainty keeps its previous value until then.
            if (ConfigurationMetaData.IsNumberValuesForAverageUnlimited || Samples.Count >= ConfigurationMetaData.NumberValuesForAverage)
            {
                IEnumerable<double> tewlSamples;
                IEnumerable<double> tewlSamples_error;
                if (ConfigurationMetaData.IsNumberValuesForAverageUnlimited)
                {
                    // Unlimited mode uses every sample's TEWL and TEWL_Error.
                    tewlSamples = Samples.Select(x => x.TEWL);
                    tewlSamples_error = Samples.Select(x => x.TEWL_Error);
                    Tuple<double, double, double> tewlUncertainty = CalculateTEWLUncertainty(tewlSamples, tewlSamples_error);
                    TEWL_MeasurementUncertainty = tewlUncertainty.Item3;
                    return;
                }

                var size = ConfigurationMetaData.NumberValuesForAverage;
                // Uses only the newest NumberValuesForAverage samples. Example: window 10 with 25
                // samples skips 15 and uses samples 15 to 24.
                tewlSamples = Samples.Skip(Samples.Count - size).Select(x => x.TEWL);
                tewlSamples_error = Samples.Skip(Samples.Count - size).Select(x => x.TEWL_Error);
                (double Sigma, double Mu, double Uncertainty) = CalculateTEWLUncertainty(tewlSamples, tewlSamples_error);
                TEWL_MeasurementUncertainty = Uncertainty;

            } //else => no calculation
        }

        protected override void UpdateContinuousMeasurements()
        {
            // The take count is computed once, before TEWLCurve grows in the loop, so every later
            // enumeration of needsUpdateSamples returns the same new samples. This relies on all
            // curves staying the same length as TEWLCurve.
            var needsUpdateSamples = Samples.Skip(Math.Min(Samples.Count, TEWLCurve.NumberValues));
            // The averaging window follows the current configuration on every update.
            TEWLCurve.SetSizeForAverage(ConfigurationMetaData.NumberValuesForAverage);
            RobustTEWLProgressionCurve.SetSizeForAverage(ConfigurationMetaData.NumberValuesForAverage);
            foreach (var sample in needsUpdateSamples)
            {
                TEWLCurve.AppendValue(sample.TewameterValues.TEWL);
                // Read after each single append, so each progression entry matches the TEWL curve
                // up to that sample.
                var robustAverage = TEWLCurve.RobustAverageValue;
                if (robustAverage.HasValue)
                {
                    RobustTEWLProgressionCurve.AppendValue(robustAverage.Value);
                }
                else
                {
                    // An empty entry keeps the progression curve index-aligned with TEWLCurve
                    // while no robust average is available yet.
                    RobustTEWLProgressionCurve.AppendEmptyValue();
                }
            }

            TEHLCurve.SetSizeForAverage(ConfigurationMetaData.NumberValuesForAverage);
            TEHLCurve.AppendValues(needsUpdateSamples.Select(x => x.TEHL));

            TEHLWLCurve.SetSizeForAverage(ConfigurationMetaData.NumberValuesForAverage);
            TEHLWLCurve.AppendValues(needsUpdateSamples.Select(x => x.TEHLWL));

            //no exact calculation for HL_total value, which is not HL_getaggregated but the logarithm of a logarithmical interpolation, -> limitated to Average over all values.
            CH2OAmbientCurve.SetSizeForAverage(ConfigurationMetaData.NumberValuesForAverage);
            CH2OAmbientCurve.AppendValues(needsUpdateSamples.Select(x => x.CH2OAmbient));

            CH2OSkinCurve.SetSizeForAverage(ConfigurationMetaData.NumberValuesForAverage);
            CH2OSkinCurve.AppendValues(needsUpdateSamples.Select(x => x.CH2OSkin));

            RHAmbienceCurve.SetSizeForAverage(ConfigurationMetaData.NumberValuesForAverage);
            RHAmbienceCurve.AppendValues(needsUpdateSamples.Select(x => x.RelativeHumidityAmbient));

            RHSkinCurve.SetSizeForAverage(ConfigurationMetaData.NumberValuesForAverage);
            RHSkinCurve.AppendValues(needsUpdateSamples.Select(x => x.RelativeHumiditySkin));

            TemperatureAmbienceCurve.SetSizeForAverage(ConfigurationMetaData.NumberValuesForAverage);
            TemperatureAmbienceCurve.AppendValues(needsUpdateSamples.Select(x => x.TemperatureAmbient));

            TemperatureSkinCurve.SetSizeForAverage(ConfigurationMetaData.NumberValuesForAverage);
            TemperatureSkinCurve.AppendValues(needsUpdateSamples.Select(x => x.TemperatureSkin));
        }

        /// <summary>
        /// Returns sigma, the Huber spread of the TEWL values; mu, the Huber location of the TEWL
        /// error values; and their combined uncertainty.
        /// </summary>
        private Tuple<double, double, double> CalculateTEWLUncertainty(double[] values_TEWL, double[] values_TEWL_err)
        {
            var huber_TEWL = new JALDATIX.HMath.RobustEstimator.HuberKEstimator(values_TEWL, 1E-4, 1.34);
            double sigma = huber_TEWL.sigma;

            var huber_TEWL_err = new JALDATIX.HMath.RobustEstimator.HuberKEstimator(values_TEWL_err, 1E-4, 1.34);
            double mu = huber_TEWL_err.Location;

            // Half the root of the summed squares. Example: sigma 3 and mu 4 give sqrt(9 + 16) / 2
            // = 2.5.
            var uncertainty = Math.Sqrt(sigma * sigma + mu * mu) / 2;
            return Tuple.Create(sigma, mu, uncertainty);
        }

        private Tuple<double, double, double> CalculateTEWLUncertainty(IEnumerable<double> values_TEWL, IEnumerable<double> values_TEWL_err)
        {
            // The inputs are deferred LINQ queries over Samples; ToArray runs each one once before
            // the estimators see the data.
            return CalculateTEWLUncertainty(values_TEWL.ToArray(), values_TEWL_err.ToArray());
        }
    }
}
