/*
 * Adapts the Tewameter Triple to the TM wrapper base. The device reports three sets of Tewameter
 * readings in one flat array, and this class splits them into three TewameterValues inside one
 * TM330TSample. It assigns a TM330TConfiguration in the constructor and maps device error codes to
 * its own errors. Init and UpdateSerializableSimpleProbeProperties are overridden with empty
 * bodies, so the base versions of those steps never run for this probe.
 */
using System;
using System.ComponentModel;
using JALDATIX.ProbeFramework.Definitions;
using JALDATIX.ProbeFramework.Definitions.Enums;
using JALDATIX.ProbeFramework.Serializables.ProbeConfigurations;
using JALDATIX.ProbeFramework.Serializables.ProbeSamples;
using JALDATIX.ProbeFramework.Serializables.Structs;
using JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeMeasurementEventArgs;

namespace JALDATIX.ProbeFramework.Serializables.ProbeWrapper
{
    /// <summary> Wrapper class for <see cref="TewameterTriple"/></summary>
    [Serializable, Description( "Tewameter Triple" )]
    public class TM330TWrapper : TMProbeWrapperBase<TewameterTriple, TM330TConfiguration, TM330TSample, TM330TMeasurementEventArgs>
    {
        /// <inheritdoc />
        public override ProbeModel ProbeModel => ProbeModel.TewameterTriple;

        /// <summary>
        /// The TM330TConfiguration is set after the base constructor, replacing any configuration
        /// set there.
        /// </summary>
        public TM330TWrapper( TewameterTriple tewameter, ProbeType type, MPA mpa ) : base( tewameter, type, mpa )
        {
            CurrentConfiguration = new TM330TConfiguration();
        }

        /// <inheritdoc />
        protected override ProbeErrorCode? GetProbeErrorCode( ProbeErrorEventArgs e )
        {
            // Codes 10 to 14 map to Triple-specific errors, while 15 and 16 map to errors shared
            // by the TM family. Any other code takes the default arm.
            return e.Error.ErrorCode switch {
                10 => ProbeErrorCode.TM330T_SensorCommunication,
                11 => ProbeErrorCode.TM330T_SensorDataCRC,
                12 => ProbeErrorCode.TM330T_SensorDataMismatch,
                13 => ProbeErrorCode.TM330T_TempOutOfRange,
                14 => ProbeErrorCode.TM330T_TEWLOutOfRange,
                15 => ProbeErrorCode.TM_TemperatureDifferenceTooHigh,
                16 => ProbeErrorCode.TM_HumidityDifferenceTooHigh,
                _ => default
            };
        }

        /// <inheritdoc />
        protected override void Init()
        {
        }

        /// <inheritdoc />
        protected override void UpdateSerializableSimpleProbeProperties()
        {
        }

        /// <inheritdoc />
        protected override TM330TSample AssembleTMProbeSample( SimpleProbeMeasureValueEventArgs e )
        {
            // Fifteen raw values are split into three groups of five starting at offsets 0, 5 and
            // 10. Each group keeps the single-head order k, k+1, k+3, k+2, k+4; for example, the
            // second group reads indices 5, 6, 8, 7 and 9. The array must hold at least 15
            // entries.
            return new TM330TSample( new TewameterValues( e.MeasureValue.Value[ 0 ], e.MeasureValue.Value[   1 ], e.MeasureValue.Value[ 3 ], e.MeasureValue.Value[ 2 ], e.MeasureValue.Value[ 4 ] ),
                new TewameterValues( e.MeasureValue.Value[ 5 ], e.MeasureValue.Value[  6 ], e.MeasureValue.Value[ 8 ], e.MeasureValue.Value[ 7 ], e.MeasureValue.Value[ 9 ] ),
                new TewameterValues( e.MeasureValue.Value[ 10 ], e.MeasureValue.Value[ 11 ], e.MeasureValue.Value[ 13 ], e.MeasureValue.Value[ 12 ], e.MeasureValue.Value[ 14 ] ) );
        }
    }
}
