/*
 * Adapts the Skin-Thermometer device to the simple-probe wrapper base. It supplies the model and a
 * fresh ST500Configuration, reports no device error codes, and turns each raw measure value into
 * an ST500Sample holding one reading.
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
    /// <summary> Wrapper class for <see cref="Thermometer"/></summary>
    [Serializable, Description( "Skin-Thermometer" )]
    public class ST500Wrapper : SimpleProbeWrapperBase<Thermometer, ST500Configuration, ST500Sample, ST500MeasurementEventArgs, SimpleProbeCalibrationEventArgsBase>
    {
        /// <inheritdoc />
        public override ProbeModel ProbeModel => ProbeModel.Thermometer;

        /// <summary>
        /// The ST500Configuration is assigned once the base constructor has run, so it replaces
        /// anything set during base construction.
        /// </summary>
        public ST500Wrapper( Thermometer thermometer, ProbeType type, MPA mpa ) : base( thermometer, type, mpa )
        {
            CurrentConfiguration = new ST500Configuration();
        }

        /// <inheritdoc />
        protected override ProbeErrorCode? GetProbeErrorCode( ProbeErrorEventArgs e )
        {
            // No device error code is mapped for this probe, so every error event yields null.
            return null;
        }

        /// <inheritdoc />
        protected override ST500Sample AssembleProbeSample( SimpleProbeMeasureValueEventArgs e )
        {
            // Only index 0 of the raw value array is used, so an array with a single entry is
            // enough.
            return new ST500Sample( e.MeasureValue.Value[ 0 ] );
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
