/*
 * Holds serializable RTH100 probe settings, and ResetToDefault supplies every value. Calling it
 * later restores them and raises one change event per property to any subscribers.
 */
using System;
using JALDATIX.ProbeFramework.Definitions.Enums;
using JALDATIX;

namespace JALDATIX.ProbeFramework.Serializables.ProbeConfigurations
{
	[Serializable]
	public class RTH100Configuration
		: ProbeConfigurationBase
	{
		#region ctor

		public RTH100Configuration()
			: base()
		{
			ResetToDefault();
		}

		#endregion ctor

		#region IProbeConfiguration Implementation

		public override void ResetToDefault()
		{
			this.CurrentMeasurementMode = ProbeMeasurementMode.Spontaneous;
			this.NumberValuesForAverage = 5;
			this.NumberRepetitions = 0;   // Unlimited
			// An interval of 1 keeps IsContinuousRapidMode false, while 0 or less would switch it
			// on.
			this.MeasuringIntervalSeconds = 1;   // 1 second
			this.ContinuousSpreadThreshold = 0;
			this.ContinuousTimeThresholdSeconds = 0;
			// Stops on Complete, unlike the other probes' Spontaneous default.
			this.StopEvent = StopEventType.Complete;
			this.AcceptedMeasurementTolerance = 0.0;
		}

		#endregion IProbeConfiguration Implementation
	}
}
