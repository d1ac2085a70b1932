/*
 * Single-measurement configuration; its constructor resets to spontaneous mode, averaging over
 * five values, with tolerance 0, which the base treats as no tolerance limit.
 */
using System;
using JALDATIX.ProbeFramework.Definitions.Enums;
using JALDATIX;

namespace JALDATIX.ProbeFramework.Serializables.ProbeConfigurations
{
	[Serializable]
	public class IDM800Configuration
		: SingleProbeConfigurationBase
	{
		public IDM800Configuration()
			: base()
		{
			ResetToDefault();
		}

		public override void ResetToDefault()
		{
			this.CurrentMeasurementMode = ProbeMeasurementMode.Spontaneous;
			this.NumberValuesForAverage = 5;
			this.AcceptedMeasurementTolerance = 0.0;
		}
	}
}
