/*
 * Single-measurement configuration whose constructor applies fixed defaults through
 * ResetToDefault: spontaneous mode, five averaged values, and tolerance 0, which the base reports
 * as unlimited.
 */
using System;
using JALDATIX.ProbeFramework.Definitions.Enums;
using JALDATIX;

namespace JALDATIX.ProbeFramework.Serializables.ProbeConfigurations
{
	[Serializable]
	public class CL400Configuration
		: SingleProbeConfigurationBase
	{
		public CL400Configuration()
		{
			ResetToDefault();
		}

		public override void ResetToDefault()
		{
			CurrentMeasurementMode = ProbeMeasurementMode.Spontaneous;
			NumberValuesForAverage = 5;
			AcceptedMeasurementTolerance = 0.0;
		}
	}
}
