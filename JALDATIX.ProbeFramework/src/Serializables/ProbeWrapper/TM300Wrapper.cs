/*
 * Adapts the Tewameter to the TM wrapper base by supplying the model, a default TM300Configuration
 * through DefineDefaultConfiguration, and the conversion of five raw values into a TM300Sample.
 */
using System;
using System.ComponentModel;
using JALDATIX.ProbeFramework.Definitions;
using JALDATIX.ProbeFramework.Definitions.Enums;
using JALDATIX.ProbeFramework.Serializables.ProbeConfigurations;
using JALDATIX.ProbeFramework.Serializables.ProbeSamples;
using JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeMeasurementEventArgs;

namespace JALDATIX.ProbeFramework.Serializables.ProbeWrapper
{
    /// <summary> Wrapper class for <see cref="Tewameter"/></summary>
    [Serializable, Description( "Tewameter" )]
    public class TM300Wrapper : TMProbeWrapperBase<Tewameter, TM300Configuration, TM300Sample, TM300MeasurementEventArgs>
    {
        /// <inheritdoc />
        public override ProbeModel ProbeModel => ProbeModel.Tewameter;
        /// <summary>
        /// No configuration is assigned here; the default comes from DefineDefaultConfiguration.
        /// </summary>
        public TM300Wrapper( Tewameter tewameter, ProbeType type, MPA mpa ) : base( tewameter, type, mpa )
        {
        }
        /// <inheritdoc />
        protected override TMBaseConfiguration DefineDefaultConfiguration()
        {
            // A new configuration object is returned on each call, so callers never share one
            // instance through this method.
            return new TM300Configuration();
        }

        /// <inheritdoc />
        protected override TM300Sample AssembleTMProbeSample( SimpleProbeMeasureValueEventArgs e )
        {
            // Five raw values are read, and indices 3 and 2 are passed in that order: the third
            // argument comes from index 3 and the fourth from index 2.
            return new TM300Sample( e.MeasureValue.Value[ 0 ], e.MeasureValue.Value[ 1 ], e.MeasureValue.Value[ 3 ], e.MeasureValue.Value[ 2 ], e.MeasureValue.Value[ 4 ] );
        }
    }
}
