using System;
using JALDATIX.Standard.Extensions;
using JALDATIX.ProbeFramework.Definitions.Enums;
using JALDATIX;

namespace JALDATIX.ProbeFramework.Serializables.ProbeConfigurations
{
	[Serializable]
	public class FR700Configuration
		: ProbeConfigurationBase
	{
		private int _RotationSpeed;
		private int _MeasurementDelaySeconds;

		public virtual int RotationSpeed
		{
			get
			{
				return this._RotationSpeed;
			}

			set
			{
				// Passed through the Clamp extension with bounds 10 and 250.
				this._RotationSpeed = value.Clamp(10, 250);
				OnProbeConfigurationChanged(MeasurementConfigurationPropertyType.FR700RotationSpeed);
			}
		}

		public virtual int MeasurementDelaySeconds
		{
			get
			{
				return this._MeasurementDelaySeconds;
			}

			set
			{
				// Zero or less disables the delay; other values pass through the Clamp extension with bounds 5 and 30.
				this._MeasurementDelaySeconds = value <= 0 ? 0 : value.Clamp(5, 30);
				OnProbeConfigurationChanged(MeasurementConfigurationPropertyType.FR700MeasurementDelay);
			}
		}

		public virtual bool UseMeasurementDelay
		{
			get { return this.MeasurementDelaySeconds > 0; }
		}



		public FR700Configuration()
			: base()
		{
			this.ResetToDefault();
		}

		/// <summary>
		/// RotationSpeed starts at 60, the speed the Frictiometer itself starts with, and the
		/// measurement delay is off.
		/// </summary>
		public override void ResetToDefault()
		{
			// Complete mode, unlike the spontaneous default of most probes.
			this.CurrentMeasurementMode = ProbeMeasurementMode.Complete;
			this.NumberValuesForAverage = 5;
			this.NumberRepetitions = 0;   // Unlimited
			this.MeasuringIntervalSeconds = 1;   // 1 second
			this.ContinuousSpreadThreshold = 0;
			this.ContinuousTimeThresholdSeconds = 0;
			this.StopEvent = StopEventType.Spontaneous;
			this.AcceptedMeasurementTolerance = 0.0;
			this.RotationSpeed = 60;
			this.MeasurementDelaySeconds = 0;   // No delay
		}
	}
}
