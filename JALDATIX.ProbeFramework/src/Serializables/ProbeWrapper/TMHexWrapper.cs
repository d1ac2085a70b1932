/*
 * Adapts the TewameterHex to the TM wrapper base and post-processes each sample with a
 * skin-temperature predictor. Every sample that has a skin temperature feeds the predictor, gets a
 * standardized TEWL computed from its measured skin temperature, and then has that temperature
 * replaced by the predictor's latest estimate. The estimate also comes with lower and higher
 * bounds, which are stored in Celsius, Fahrenheit and Kelvin. The predictor is state shared across
 * samples and is rebuilt whenever Init runs. The probe reports no servicing date and no typed
 * error codes.
 */
using System;
using System.ComponentModel;
using System.Linq;
using JALDATIX.Algorithms.TMHex;
using JALDATIX.ProbeFramework.Definitions;
using JALDATIX.ProbeFramework.Definitions.Enums;
using JALDATIX.ProbeFramework.Serializables.ProbeConfigurations;
using JALDATIX.ProbeFramework.Serializables.ProbeSamples;
using JALDATIX.Standard.Serializables;
using CKTMHex_Lib.PredictionTemperature;
using JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeMeasurementEventArgs;
using JALDATIX.ProbeFramework.Serializables.ProbeTakes;
using JALDATIX.ProbeFramework.Serializables.Structs;

namespace JALDATIX.ProbeFramework.Serializables.ProbeWrapper
{
    /// <summary> Wrapper class for <see cref="TewameterHex"/></summary>
    [Serializable, Description( "TewameterHex" )]
    public class TMHexWrapper : TMProbeWrapperBase<TewameterHex, TMHexConfiguration, TMHexSample, TMHexMeasurementEventArgs>
    {
        /// <inheritdoc />
        public override ProbeModel ProbeModel => ProbeModel.TewameterHex;

        /// <summary>
        /// Keeps the history of one measurement's skin temperatures, because predictions depend on
        /// every value added so far.
        /// </summary>
        private PredictSkinTemperature _predictSkinTemperature;

        public TMHexWrapper( TewameterHex tmHexProbe, ProbeType type, MPA mpa ) : base( tmHexProbe, type, mpa )
        {
            // Init creates a predictor with the same arguments, so both paths start from an empty
            // history.
            _predictSkinTemperature = new PredictSkinTemperature( 0.02, 30 );
        }

        /// <inheritdoc />
        protected override TMBaseConfiguration DefineDefaultConfiguration()
        {
            return new TMHexConfiguration();
        }

        /// <inheritdoc />
        public override DateTime? ReadServicingDate()
        {
            // This probe has no servicing date to report, so the result is always null.
            return null;
        }

        /// <inheritdoc />
        protected override ProbeErrorCode? GetProbeErrorCode( ProbeErrorEventArgs e )
        {
            // No device error code is translated for this probe, so every error yields null.
            return null;
        }

        /// <inheritdoc />
        protected override void OnContinuousMeasurementEnding()
        {
            base.OnContinuousMeasurementEnding();
        }

        /// <inheritdoc />
        protected override void Init()
        {
            // Replacing the predictor drops all values fed so far, so predictions restart from
            // nothing after each Init.
            _predictSkinTemperature = new PredictSkinTemperature( 0.02, 30 );
        }

        /// <inheritdoc />
        protected override void UpdateSerializableSimpleProbeProperties()
        {
        }

        /// <inheritdoc />
        protected override TMHexSample AssembleTMProbeSample( SimpleProbeMeasureValueEventArgs e )
        {
            // Only ProbeMeasureValueTMHex carries the fields a TMHexSample needs.
            if( e.MeasureValue is ProbeMeasureValueTMHex probeMeasureValue )
            {
                return CreateSampleFromProbeMeasureValue( probeMeasureValue );
            }

            // For any other measure value type, null is handed back to the caller instead of a
            // sample.
            return null;
        }

        /// <summary>
        /// Creates a <see cref="TMHexSample"/> from the <see cref="ProbeMeasureValueTMHex"/>.
        /// </summary>
        private TMHexSample CreateSampleFromProbeMeasureValue( ProbeMeasureValueTMHex probeMeasureValue )
        {
            var sample = new TMHexSample( probeMeasureValue );

            // A sample without a skin temperature is returned as built: the predictor is not fed
            // and STEWL is not computed.
            if( !sample.TemperatureSkin.HasValue ) return sample;

            // The current reading is added before the prediction is read, so it counts toward this
            // sample's estimate.
            _predictSkinTemperature.AddValue( sample.TimeOfMeasurement, sample.TemperatureSkin.Value.Celsius );

            // STEWL has to be computed here, before TemperatureSkin is overwritten below.
            // Otherwise it would use the predicted value or a null.
            sample.STEWL = sTEWL.StandardizedTEWL( 0.01, 0.0204, sample.CH2OSkin, sample.TemperatureSkin.Value.Celsius, 20, 0.5, 1013 );


            // Until the predictor has produced T1_1 values, the sample's skin temperature is
            // cleared, so callers see null rather than the raw reading.
            if( _predictSkinTemperature.T1_1 == null )
            {
                sample.TemperatureSkin = null;
            }
            else if( _predictSkinTemperature.T1_1.Count == 0 )
            {
                sample.TemperatureSkin = null;
            }
            else
            {
                // The latest estimate and its two error offsets are taken, and both offsets are
                // added to T1. For example, T1 = 32.0, lower = -0.4 and higher = 0.5 give bounds
                // of 31.6 and 32.5.
                double T1              = _predictSkinTemperature.T1_1.Last();
                double T1ErrorLower    = _predictSkinTemperature.T1Err1_1.Last();
                double T1ErrorHigher   = _predictSkinTemperature.T1Err2_1.Last();
                double T1withErrLower  = T1 + T1ErrorLower;
                double T1withErrHigher = T1 + T1ErrorHigher;
                // Each bound is converted so that every stored value carries all three scales.
                double T1withErrLower_F   = Temperature.CelsiusToFahrenheit( T1withErrLower );
                double T1withErrHigher_F  = Temperature.CelsiusToFahrenheit( T1withErrHigher );
                double T1withErrLower_K   = Temperature.CelsiusToKelvin( T1withErrLower );
                double T1withErrHigher_K  = Temperature.CelsiusToKelvin( T1withErrHigher );

                // The skin temperature becomes the predicted value T1, replacing the measured
                // reading.
                sample.TemperatureSkin = Temperature.FromCelsius( _predictSkinTemperature.T1_1.Last() );

                // The width of the error band in each unit; in the example above it is 0.9 in
                // Celsius.
                double T1DifferenceC = T1withErrHigher - T1withErrLower;
                double T1DifferenceF = T1withErrHigher_F - T1withErrLower_F;
                double T1DifferenceK = T1withErrHigher_K - T1withErrLower_K;
                sample.TemperatureSkinErrorDifference = new TemperatureDifference( T1DifferenceC, T1DifferenceF, T1DifferenceK );
                // The lower and higher bounds are absolute temperatures even though they are
                // stored in TemperatureDifference objects.
                sample.TemperatureSkinErrorLowerCeiling = new TemperatureDifference( T1withErrLower, T1withErrLower_F, T1withErrLower_K );
                sample.TemperatureSkinErrorHigherCeiling = new TemperatureDifference( T1withErrHigher, T1withErrHigher_F, T1withErrHigher_K );
            }

            // By this point the sample carries STEWL and either the predicted skin temperature
            // with its bounds, or a null skin temperature.
            return sample;
        }
    }
}
