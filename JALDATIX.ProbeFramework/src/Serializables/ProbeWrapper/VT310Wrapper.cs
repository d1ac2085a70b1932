/*
 * Registers the Invitro Tewameter under its model and display name, relying entirely on the
 * single-argument TM wrapper base for configuration, samples and errors.
 */
using System;
using System.ComponentModel;
using JALDATIX.ProbeFramework.Definitions.Enums;

namespace JALDATIX.ProbeFramework.Serializables.ProbeWrapper
{
    /// <summary> Wrapper class for <see cref="InvitroTewameter"/></summary>
    [Serializable, Description( "Invitro Tewameter" )]
    public class VT310Wrapper : TMProbeWrapperBase<InvitroTewameter>
    {
        /// <inheritdoc />
        public override ProbeModel ProbeModel => ProbeModel.TewameterInvitro;

        /// <summary>
        /// The device, type and MPA go straight to the base constructor, and nothing else is
        /// initialized here.
        /// </summary>
        public VT310Wrapper( InvitroTewameter tewameter, ProbeType type, MPA mpa ) : base( tewameter, type, mpa )
        {
        }
    }
}
