/*
 * Adapts the Skin-pH-Meter device to the simple-probe wrapper base. It supplies the model, a fresh
 * PH905Configuration, a table of device error codes and the conversion of raw values into
 * PH905Sample objects. It also builds calibration result arguments from the device's reply and can
 * write a calibration value to the wrapped probe. Raw readings arrive in MeasureValue.Value and
 * are read by position.
 */
using System;
using JALDATIX.ProbeFramework.Definitions;
using JALDATIX.ProbeFramework.Definitions.Enums;
using JALDATIX.ProbeFramework.Serializables.ProbeConfigurations;
using JALDATIX.ProbeFramework.Serializables.ProbeSamples;
using System.ComponentModel;
using JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeCalibrationEventArgs;
using JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeMeasurementEventArgs;
using JALDATIX.ProbeFramework.Serializables.ProbeTakes;

namespace JALDATIX.ProbeFramework.Serializables.ProbeWrapper
{
    /// <summary> Wrapper class for <see cref="Phmeter"/></summary>
    [Serializable, Description( "Skin-pH-Meter®" )]
    public class PH905Wrapper : SimpleProbeWrapperBase<Phmeter, PH905Configuration, PH905Sample, PH905MeasurementEventArgs, PH905CalibrationEventArgs>
    {
        /// <inheritdoc />
        public override ProbeModel ProbeModel => ProbeModel.PHmeter;
        /// <summary>
        /// CurrentConfiguration is set after the base constructor has finished, so this
        /// PH905Configuration replaces whatever was there.
        /// </summary>
        public PH905Wrapper( Phmeter phMeter, ProbeType type, MPA mpa ) : base( phMeter, type, mpa )
        {
            CurrentConfiguration = new PH905Configuration();
        }
        /// <inheritdoc />
        protected override ProbeErrorCode? GetProbeErrorCode( ProbeErrorEventArgs e )
        {
            // Device codes 10 through 16 each map to exactly one PH905 error. Any other code takes
            // the default arm of the switch.
            return e.Error.ErrorCode switch {
                10 => ProbeErrorCode.PH905_HardwareOverflow,
                11 => ProbeErrorCode.PH905_HardwareZero,
                12 => ProbeErrorCode.PH905_pHOverflow,
                13 => ProbeErrorCode.PH905_CalibrationPHDifferenceEqualsZero,
                14 => ProbeErrorCode.PH905_CalibrationMeasurementDifferenceEqualsZero,
                15 => ProbeErrorCode.PH905_CalibrationWrongPHValues,
                16 => ProbeErrorCode.PH905_CalibrationOverrun,
                _ => default
            };
        }

        /// <inheritdoc />
        protected override PH905Sample AssembleProbeSample( SimpleProbeMeasureValueEventArgs e )
        {
            // Only the first raw value is read, because a pH sample carries a single reading.
            return new PH905Sample( e.MeasureValue.Value[ 0 ] );
        }

        public void WriteCheckCalDataToProbe( double Ph )
        {
            WrappedProbe.SetCalibrationData( (int)Ph );
        }

        /// <inheritdoc />
        protected override PH905CalibrationEventArgs AssembleCalibrationMeasurementArgs( CalibrationMeasurementEventArgs e )
        {
            throw new NotImplementedException();
        }

        /// <inheritdoc />
        protected override PH905CalibrationEventArgs AssembleCalibrationResultArgs( CalibrationResultEventArgs e )
        {
            // A calibration result is read as two positional values plus the reply's State. Index
            // 0 goes to the first constructor argument and index 1 to the second, so the reply
            // must hold at least two values.
            return new PH905CalibrationEventArgs( e.MeasureValue.Value[ 0 ], e.MeasureValue.Value[ 1 ], e.MeasureValue.State );
        }
    }
}
