/*
 * Holds serializable GL200 probe settings on top of ProbeConfigurationBase, whose constructor
 * fills every shared value through ResetToDefault.
 */
using System;
using JALDATIX.ProbeFramework.Definitions.Enums;
using JALDATIX.ProbeFramework.Serializables.ProbeConfigurations;
using JALDATIX;

namespace JALDATIX.ProbeFramework.Serializables.ProbeConfigurations
{
	[Serializable]
	public class GL200Configuration
		: ProbeConfigurationBase
	{
		#region ctor

		public GL200Configuration()
			: base()
		{
			// No handler can be attached during construction, so the setter calls in
			// ResetToDefault raise no change event here.
			ResetToDefault();
		}

		#endregion ctor

		#region IProbeConfiguration Implementation

		/// <summary>
		/// The only default here with continuous thresholds and a tolerance: spread 1, time 6 s,
		/// tolerance 5.
		/// </summary>
		public override void ResetToDefault()
		{
			this.CurrentMeasurementMode = ProbeMeasurementMode.Spontaneous;
			this.NumberValuesForAverage = 5;
			this.NumberRepetitions = 0;   // Unlimited
			this.MeasuringIntervalSeconds = 1;   // 1 second
			// Stored as the double 1.0 with no clamping, unlike the tolerance setter, which turns
			// negative values into 0.
			this.ContinuousSpreadThreshold = 1;
			this.ContinuousTimeThresholdSeconds = 6; // 6
			this.StopEvent = StopEventType.Spontaneous;
			this.AcceptedMeasurementTolerance = 5;
		}

		#endregion IProbeConfiguration Implementation
	}
}
