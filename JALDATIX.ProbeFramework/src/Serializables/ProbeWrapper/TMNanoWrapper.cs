/*
 * Adapts the TewameterNano to the TM wrapper base. It supplies the model and builds each
 * TMNanoSample from five raw values, leaving configuration and error handling to the base.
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
    /// <summary> Wrapper class for <see cref="TewameterNano"/></summary>
    [Serializable, Description( "TewameterNano" )]
    public class TMNanoWrapper : TMProbeWrapperBase<TewameterNano, TMNanoConfiguration, TMNanoSample, TMNanoMeasurementEventArgs>
    {
        /// <inheritdoc />
        public override ProbeModel ProbeModel => ProbeModel.TewameterNano;

        /// <summary>
        /// No configuration or other state is set here; everything else is left to the base
        /// constructor.
        /// </summary>
        public TMNanoWrapper( TewameterNano tewameter, ProbeType type, MPA mpa ) : base( tewameter, type, mpa )
        {
        }

        /// <inheritdoc />
        protected override TMNanoSample AssembleTMProbeSample( SimpleProbeMeasureValueEventArgs e )
        {
            // Five raw values are read, and indices 3 and 2 are passed in that order, so the array
            // must hold at least five entries.
            return new TMNanoSample( e.MeasureValue.Value[ 0 ], e.MeasureValue.Value[   1 ], e.MeasureValue.Value[ 3 ], e.MeasureValue.Value[ 2 ], e.MeasureValue.Value[ 4 ] );
        }
    }
}
