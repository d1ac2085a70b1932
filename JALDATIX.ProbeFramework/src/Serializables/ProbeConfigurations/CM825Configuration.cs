/*
 * Full probe configuration rather than the single-measurement variant, so repetitions, interval,
 * continuous thresholds and stop event stay settable; the constructor fills all of them through
 * ResetToDefault.
 */
using System;
using JALDATIX.ProbeFramework.Definitions.Enums;
using JALDATIX;

namespace JALDATIX.ProbeFramework.Serializables.ProbeConfigurations
{
	[Serializable]
	public class CM825Configuration
		: ProbeConfigurationBase
	{
		public CM825Configuration()
			: base()
		{
			ResetToDefault();
		}

		public override void ResetToDefault()
		{
			CurrentMeasurementMode = ProbeMeasurementMode.Spontaneous;
			// 0 makes IsNumberValuesForAverageUnlimited report true.
			NumberValuesForAverage = 0; // Defaults apply
			NumberRepetitions = 0;      // Unlimited
			MeasuringIntervalSeconds = 1;   // 1 second
			ContinuousSpreadThreshold = 0;
			ContinuousTimeThresholdSeconds = 0;
			StopEvent = StopEventType.Spontaneous;
			AcceptedMeasurementTolerance = 0;
		}
	}
}
