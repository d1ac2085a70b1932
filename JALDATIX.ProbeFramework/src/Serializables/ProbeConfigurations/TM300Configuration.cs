/*
 * Adds nothing to TMBaseConfiguration: construction and ResetToDefault both defer entirely to the
 * base class.
 */
namespace JALDATIX.ProbeFramework.Serializables.ProbeConfigurations
{
	public class TM300Configuration
		: TMBaseConfiguration
	{
		public TM300Configuration()
			: base()
		{ }

		#region IProbeConfiguration Implementation

		public override void ResetToDefault()
		{
			base.ResetToDefault();
		}

		#endregion IProbeConfiguration Implementation
	}
}
