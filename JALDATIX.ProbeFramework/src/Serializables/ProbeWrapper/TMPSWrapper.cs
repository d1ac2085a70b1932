/*
 * Registers the Tewameter PS under its model and display name, taking all measurement and sample
 * handling from the single-argument TM wrapper base.
 */
using System;
using System.ComponentModel;
using JALDATIX.ProbeFramework.Definitions.Enums;

namespace JALDATIX.ProbeFramework.Serializables.ProbeWrapper
{
    /// <summary> Wrapper class for <see cref="TewameterProviskin"/></summary>
    [Serializable, Description( "Tewameter PS" )]
    public class TMPSWrapper : TMProbeWrapperBase<TewameterProviskin>
    {
        /// <inheritdoc />
        public override ProbeModel ProbeModel => ProbeModel.TewameterPS;

        /// <summary>
        /// Passes the device, type and MPA to the base unchanged, with no device-specific setup.
        /// </summary>
        public TMPSWrapper( TewameterProviskin tewameter, ProbeType type, MPA mpa ) : base( tewameter, type, mpa )
        {
        }
    }
}
