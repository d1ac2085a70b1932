/*
 * Adapts the ThermoHygrometer device to the simple-probe wrapper base. It supplies the model and a
 * fresh RTH100Configuration, and it reports no device error codes. Each sample combines two raw
 * values from the measurement event with the air pressure that the device object itself holds at
 * that moment.
 */
using System;
using JALDATIX.ProbeFramework.Definitions;
using JALDATIX.ProbeFramework.Definitions.Enums;
using JALDATIX.ProbeFramework.Serializables.ProbeConfigurations;
using JALDATIX.ProbeFramework.Serializables.ProbeSamples;
using JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeCalibrationEventArgs;
using System.ComponentModel;
using JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeMeasurementEventArgs;
using JALDATIX.ProbeFramework.Serializables.ProbeTakes;

namespace JALDATIX.ProbeFramework.Serializables.ProbeWrapper
{
    /// <summary> Wrapper class for <see cref="ThermoHygrometer"/></summary>
    [Serializable, Description( "ThermoHygrometer" )]
    public class RTH100Wrapper : SimpleProbeWrapperBase<ThermoHygrometer, RTH100Configuration, RTH100Sample, RTH100MeasurementEventArgs, SimpleProbeCalibrationEventArgsBase>
    {
        /// <inheritdoc />
        public override ProbeModel ProbeModel => ProbeModel.ThermoHygrometer;

        /// <summary>
        /// The RTH100Configuration is assigned after the base constructor runs, so it replaces any
        /// configuration set there.
        /// </summary>
        public RTH100Wrapper( ThermoHygrometer thermoHygrometer, ProbeType type, MPA mpa ) : base( thermoHygrometer, type, mpa )
        {
            CurrentConfiguration = new RTH100Configuration();
        }

        /// <inheritdoc />
        protected override ProbeErrorCode? GetProbeErrorCode( ProbeErrorEventArgs e )
        {
            // No device error code is translated for this probe, so every error yields null.
            return null;
        }

        /// <inheritdoc />
        protected override RTH100Sample AssembleProbeSample( SimpleProbeMeasureValueEventArgs e )
        {
            // Air pressure stays null unless the event's probe is a ThermoHygrometer. In that case
            // it is read from the device's AirPressure property at assembly time, not from the raw
            // value array.
            double? airpressure = null;
            if( e.Probe is ThermoHygrometer hygrometer )
            {
                airpressure = hygrometer.AirPressure;
            }
            // The raw values are passed in reversed order: index 1 goes to the first constructor
            // parameter and index 0 to the second. The array must hold at least two entries.
            return new RTH100Sample( e.MeasureValue.Value[ 1 ], e.MeasureValue.Value[ 0 ], airpressure );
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
