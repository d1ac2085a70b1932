/*
 * Configuration with three head flags, each raising a distinct change type when set.
 * ResetToDefault, called from the constructor, sets every inherited measurement setting itself
 * rather than calling the base reset, then turns all three heads on.
 */
using System;
using JALDATIX.ProbeFramework.Definitions.Enums;
using JALDATIX;

namespace JALDATIX.ProbeFramework.Serializables.ProbeConfigurations
{
	[Serializable]
	public class TM330TConfiguration
		: TMBaseConfiguration
	{
		#region Fields

		/// <summary>
		/// Backing fields for the head flags; shown code writes them only through the properties,
		/// so every change is announced.
		/// </summary>
		private bool _IsHeadAActive;
		private bool _IsHeadBActive;
		private bool _IsHeadCActive;

		#endregion

		#region Properties

		public virtual bool IsHeadAActive
		{
			get
			{
				return this._IsHeadAActive;
			}

			set
			{
				this._IsHeadAActive = value;
				OnProbeConfigurationChanged(MeasurementConfigurationPropertyType.TM330TIsHeadAActive);
			}
		}

		public virtual bool IsHeadBActive
		{
			get
			{
				return this._IsHeadBActive;
			}

			set
			{
				this._IsHeadBActive = value;
				OnProbeConfigurationChanged(MeasurementConfigurationPropertyType.TM330TIsHeadBActive);
			}
		}

		public virtual bool IsHeadCActive
		{
			get
			{
				return this._IsHeadCActive;
			}

			set
			{
				this._IsHeadCActive = value;
				OnProbeConfigurationChanged(MeasurementConfigurationPropertyType.TM330TIsHeadCActive);
			}
		}

		#endregion

		public TM330TConfiguration()
		{
			// Runs after the TMBaseConfiguration constructor, so these values are the ones left in
			// place.
			ResetToDefault();
		}

		#region IProbeConfiguration Implementation

		public override void ResetToDefault()
		{
			this.CurrentMeasurementMode = ProbeMeasurementMode.Complete;
			this.NumberValuesForAverage = 0;              // Defaults
			this.NumberRepetitions = 0;                   // Unlimited
			this.MeasuringIntervalSeconds = 1;            // 1 Second
			this.ContinuousSpreadThreshold = 0;           // 0 %
			this.ContinuousTimeThresholdSeconds = 0;      // 0 seconds
			this.StopEvent = StopEventType.Spontaneous;
			this.AcceptedMeasurementTolerance = 0.0;
			// All three heads start enabled; each assignment raises its own change type.
			this.IsHeadAActive = true;
			this.IsHeadBActive = true;
			this.IsHeadCActive = true;
		}

		#endregion IProbeConfiguration Implementation
	}
}
