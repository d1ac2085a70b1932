/*
 * Cutometer settings shared by derived configurations: reedswitch triggering, a measurement start
 * delay and autostart, each setter raising the inherited change event with its own property type.
 * CurrentModeConfiguration holds the mode settings in effect, and derived classes decide which
 * object it is.
 */
using System;
using JALDATIX.ProbeFramework.Definitions.Enums;
using JALDATIX.ProbeFramework.Interfaces;
using JALDATIX.ProbeFramework.Interfaces.EventArgs;
using JALDATIX.Standard;
using JALDATIX.Standard.Extensions;
using JALDATIX;

namespace JALDATIX.ProbeFramework.Serializables.ProbeConfigurations
{
	/// <summary>
	/// Serializable Model for a MPA580-compatible Cutometer configuration.
	/// </summary>
	[Serializable]
	public class CutoBaseConfiguration
		: ContinuousProbeConfigurationBase
	{
		#region Fields

		private bool _TriggerWithReedswitch;
		private int _MeasurementStartDelaySeconds;
		private bool _AutostartMeasurement;

		#endregion


		#region Properties

		public virtual bool TriggerWithReedswitch
		{
			get
			{
				return this._TriggerWithReedswitch;
			}
			set
			{
				this._TriggerWithReedswitch = value;
				OnProbeConfigurationChanged(MeasurementConfigurationPropertyType.CutoTriggerWithReedswitch);
			}
		}

		/// <summary>
		/// Contains the start delay of a measurement in seconds.
		/// Valid range is > [1...n]
		/// </summary>
		public virtual int MeasurementStartDelaySeconds
		{
			get
			{
				return this._MeasurementStartDelaySeconds;
			}

			set
			{
				// Anything below 1 is stored as 1, e.g. 0 or -5 becomes 1.
				this._MeasurementStartDelaySeconds = Math.Max(value, 1);
				OnProbeConfigurationChanged(MeasurementConfigurationPropertyType.CutoMeasurementStartDelay);
			}
		}

		/// <summary>
		/// Returns, if the measurement start is delayed.
		/// </summary>
		public bool IsMeasurementStartDelayed => this.MeasurementStartDelaySeconds > 0;

		public virtual bool AutostartMeasurement
		{
			get
			{
				return this._AutostartMeasurement;
			}

			set
			{
				this._AutostartMeasurement = value;
				OnProbeConfigurationChanged(MeasurementConfigurationPropertyType.CutoAutostartMeasurement);
			}
		}

		/// <summary>
		/// Raises no event when assigned and can only be set from within this assembly; derived
		/// classes assign it in their resets.
		/// </summary>
		public CutoModeConfiguration CurrentModeConfiguration { get; internal set; }

		#endregion

		#region ctor

		public CutoBaseConfiguration()
		{
			// ResetToDefault is virtual, so this runs the most-derived override before the derived
			// constructor body.
			ResetToDefault();
		}

		#endregion ctor

		#region IProbeConfiguration Implementation

		/// <summary>
		/// Sets nothing; derived classes provide the defaults.
		/// </summary>
		public override void ResetToDefault()
		{ }

		#endregion IProbeConfiguration Implementation
	}
}
