/*
 * Full probe configuration whose constructor applies defaults for every base setting: spontaneous
 * mode, five averaged values, unlimited repetitions, a one-second interval, zero continuous
 * thresholds, spontaneous stop and unlimited tolerance.
 */
using System;
using JALDATIX.ProbeFramework.Definitions.Enums;
using JALDATIX.ProbeFramework.Serializables.ProbeConfigurations;
using JALDATIX;

namespace JALDATIX.ProbeFramework.Serializables.ProbeConfigurations
{
	[Serializable]
	public class PH905Configuration
		: ProbeConfigurationBase
	{
		#region ctor

		public PH905Configuration()
			: base()
		{
			ResetToDefault();
		}

		#endregion

		#region IProbeConfiguration Implementation

		public override void ResetToDefault()
		{
			this.CurrentMeasurementMode = ProbeMeasurementMode.Spontaneous;
			this.NumberValuesForAverage = 5;
			this.NumberRepetitions = 0;   // Unlimited
			// Any interval above 0 keeps IsContinuousRapidMode false; 0 would switch to rapid
			// mode.
			this.MeasuringIntervalSeconds = 1;   // 1 second
			this.ContinuousSpreadThreshold = 0;
			this.ContinuousTimeThresholdSeconds = 0;
			this.StopEvent = StopEventType.Spontaneous;
			this.AcceptedMeasurementTolerance = 0.0;
		}

		#endregion IProbeConfiguration Implementation
	}
}
