/*
 * Adapts a Mexameter device to the generic simple-probe wrapper base, which receives the device,
 * its type and the MPA. This class supplies only what differs per device: the model, a fresh
 * MX18Configuration as the starting configuration, a translation of device error codes into
 * ProbeErrorCode values, and the conversion of each raw measure-value array into an MX18Sample.
 */
using System;
using System.ComponentModel;
using JALDATIX.ProbeFramework.Definitions;
using JALDATIX.ProbeFramework.Definitions.Enums;
using JALDATIX.ProbeFramework.Serializables.ProbeConfigurations;
using JALDATIX.ProbeFramework.Serializables.ProbeSamples;
using JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeCalibrationEventArgs;
using JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeMeasurementEventArgs;
using JALDATIX.ProbeFramework.Serializables.ProbeTakes;

namespace JALDATIX.ProbeFramework.Serializables.ProbeWrapper
{
    /// <summary> Wrapper class for <see cref="Mexameter"/></summary>
    [Serializable, Description( "Mexameter" )]
    public class MX18Wrapper : SimpleProbeWrapperBase<Mexameter, MX18Configuration, MX18Sample, MX18MeasurementEventArgs, SimpleProbeCalibrationEventArgsBase>
    {
        /// <inheritdoc />
        public override ProbeModel ProbeModel => ProbeModel.Mexameter;

        /// <summary>
        /// The configuration is assigned in the constructor body, so it replaces anything set while
        /// the base constructor ran.
        /// </summary>
        public MX18Wrapper( Mexameter mexameter, ProbeType type, MPA mpa ) : base( mexameter, type, mpa )
        {
            CurrentConfiguration = new MX18Configuration();
        }

        /// <inheritdoc />
        protected override ProbeErrorCode? GetProbeErrorCode( ProbeErrorEventArgs e )
        {
            // Only device codes 10 and 11 map to an MX18 error; any other code yields null, so no
            // typed error is reported for it.
            return e.Error.ErrorCode switch {
                10 => ProbeErrorCode.MX18_DarkValueTooHigh,
                11 => ProbeErrorCode.MX18_DarkValueOverMeasurementValue,
                _ => (ProbeErrorCode?) null
            };
        }

        /// <inheritdoc />
        protected override MX18Sample AssembleProbeSample( SimpleProbeMeasureValueEventArgs e )
        {
            // The first two raw values become the two sample values in array order, so the array
            // must hold at least two entries.
            return new MX18Sample( e.MeasureValue.Value[ 0 ], e.MeasureValue.Value[ 1 ] );
        }

        /// <inheritdoc />
        protected override SimpleProbeCalibrationEventArgsBase AssembleCalibrationMeasurementArgs( CalibrationMeasurementEventArgs e )
        {
            throw new NotImplementedException();
        }

        /// <inheritdoc />
        protected override SimpleProbeCalibrationEventArgsBase AssembleCalibrationResultArgs( CalibrationResultEventArgs e )
        {
            throw new NotImplementedException();
        }
    }
}
