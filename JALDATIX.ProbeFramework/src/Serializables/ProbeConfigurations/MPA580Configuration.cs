/*
 * Cutometer configuration with four stored mode configurations, one per CutometerAutomaticMode
 * value, of which AutoMode selects the one published as CurrentModeConfiguration. The empty
 * constructor relies on the base constructor's virtual ResetToDefault call, which builds the four
 * mode objects from MPA580ConfigurationDefaults, subscribes to their change events and then sets
 * AutoMode. Changes inside any subscribed mode object are re-raised as this configuration's own
 * ProbeConfigurationChangedEvent with the original arguments.
 */
using System;
using JALDATIX;
using JALDATIX.ProbeFramework.Definitions.Defaults.ProbeConfigurations;
using JALDATIX.ProbeFramework.Definitions.Enums;

namespace JALDATIX.ProbeFramework.Serializables.ProbeConfigurations
{
	/// <summary>
	/// Serializable Model for a MPA580-compatible Cutometer configuration.
	/// </summary>
	[Serializable]
	public class MPA580Configuration
		: CutoBaseConfiguration
	{
		#region Fields

		private CutometerAutomaticMode _AutoMode;
		private CutometerDualPos _Position;
		/// <summary>
		/// AutoMode points CurrentModeConfiguration at one of these; after a reset the other three
		/// stay stored and subscribed.
		/// </summary>
		private CutoModeConfiguration _Mode1Configuration;
		private CutoModeConfiguration _Mode2Configuration;
		private CutoModeConfiguration _Mode3Configuration;
		private CutoModeConfiguration _Mode4Configuration;

		#endregion

		#region Properties

		/// <summary>
		/// The mode to use.
		/// </summary>
		public virtual CutometerAutomaticMode AutoMode
		{
			get
			{
				return this._AutoMode;
			}

			set
			{
				this._AutoMode = value;
				// Updating CurrentModeConfiguration before raising CutoAutoMode lets handlers read
				// the new mode settings.
				HandleAutoModeChanged();
				OnProbeConfigurationChanged(MeasurementConfigurationPropertyType.CutoAutoMode);
			}
		}

		/// <summary>
		/// The measurement position, affects offset calculation.
		/// </summary>
		public virtual CutometerDualPos Position
		{
			get
			{
				return this._Position;
			}

			set
			{
				this._Position = value;
				OnProbeConfigurationChanged(MeasurementConfigurationPropertyType.CutoPosition);
			}
		}

		/// <summary>
		/// Contains the mode 1 configuration.
		/// </summary>
		public CutoModeConfiguration Mode1Configuration
		{
			get
			{
				return this._Mode1Configuration;
			}

			set
			{
				// Assignment alone does not subscribe to the object's events; ResetToDefault
				// handles that for the objects it creates.
				this._Mode1Configuration = value;
				OnProbeConfigurationChanged(MeasurementConfigurationPropertyType.CutoMode1);
			}
		}

		/// <summary>
		/// Contains the mode 2 configuration.
		/// </summary>
		public CutoModeConfiguration Mode2Configuration
		{
			get
			{
				return this._Mode2Configuration;
			}

			set
			{
				this._Mode2Configuration = value;
				OnProbeConfigurationChanged(MeasurementConfigurationPropertyType.CutoMode2);
			}
		}

		/// <summary>
		/// Contains the mode 3 configuration.
		/// </summary>
		public CutoModeConfiguration Mode3Configuration
		{
			get
			{
				return this._Mode3Configuration;
			}

			set
			{
				this._Mode3Configuration = value;
				OnProbeConfigurationChanged(MeasurementConfigurationPropertyType.CutoMode3);
			}
		}

		/// <summary>
		/// Contains the mode 4 configuration.
		/// </summary>
		public CutoModeConfiguration Mode4Configuration
		{
			get
			{
				return this._Mode4Configuration;
			}

			set
			{
				this._Mode4Configuration = value;
				OnProbeConfigurationChanged(MeasurementConfigurationPropertyType.CutoMode4);
			}
		}

		#endregion

		#region ctor

		/// <summary>
		/// Defaults are applied by the base constructor, whose ResetToDefault call dispatches to
		/// this class's override.
		/// </summary>
		public MPA580Configuration()
		{ }

		#endregion ctor

		#region IProbeConfiguration Implementation

		public override void ResetToDefault()
		{
			this.NumberValuesForAverage = MPA580ConfigurationDefaults.NUMBER_VALUES_FOR_AVERAGE; // Defaults apply
			this.MeasuringIntervalSeconds = MPA580ConfigurationDefaults.MEASURING_INTERVAL_SECONDS;   // 1 second

			// Detach from the current mode objects before replacing them, so after a second reset
			// the old objects can no longer raise events here.
			this.UnsubscribeModeConfigurationEvents();
			// Each new object's constructor raises its stored values to at least 1; the setter
			// then raises CutoMode1 on this configuration.
			this.Mode1Configuration = new CutoModeConfiguration(MPA580ConfigurationDefaults.NUMBER_OF_CYCLES_FOR_MODE_1, MPA580ConfigurationDefaults.TARGET_PRESSURE_MBAR_MODE_1, MPA580ConfigurationDefaults.ON_TIME_SECONDS_MODE_1, MPA580ConfigurationDefaults.OFF_TIME_SECONDS_MODE_1);
			this.Mode2Configuration = new CutoModeConfiguration(MPA580ConfigurationDefaults.NUMBER_OF_CYCLES_FOR_MODE_2, MPA580ConfigurationDefaults.TARGET_PRESSURE_MBAR_MODE_2, MPA580ConfigurationDefaults.ON_TIME_SECONDS_MODE_2, MPA580ConfigurationDefaults.OFF_TIME_SECONDS_MODE_2);
			this.Mode3Configuration = new CutoModeConfiguration(MPA580ConfigurationDefaults.NUMBER_OF_CYCLES_FOR_MODE_3, MPA580ConfigurationDefaults.TARGET_PRESSURE_MBAR_MODE_3, MPA580ConfigurationDefaults.ON_TIME_SECONDS_MODE_3, MPA580ConfigurationDefaults.OFF_TIME_SECONDS_MODE_3);
			this.Mode4Configuration = new CutoModeConfiguration(MPA580ConfigurationDefaults.NUMBER_OF_CYCLES_FOR_MODE_4, MPA580ConfigurationDefaults.TARGET_PRESSURE_MBAR_MODE_4, MPA580ConfigurationDefaults.ON_TIME_SECONDS_MODE_4, MPA580ConfigurationDefaults.OFF_TIME_SECONDS_MODE_4);
			// Subscribe only after all four slots hold the new objects.
			this.SubscribeModeConfigurationEvents();

			// Must follow the mode assignments: the AutoMode setter copies Mode1Configuration into
			// CurrentModeConfiguration, which would otherwise still be the previous object or
			// null.
			this.AutoMode = CutometerAutomaticMode.NonCross;
			// The base setter stores anything below 1 as 1.
			this.MeasurementStartDelaySeconds = MPA580ConfigurationDefaults.DELAY_MEASUREMENT_START_SECONDS;
			this.AutostartMeasurement = true;
		}

		#endregion IProbeConfiguration Implementation

		#region ModeConfiguration Event Handling

		/// <summary>
		/// Null slots are skipped; this runs only after ResetToDefault has filled all four.
		/// </summary>
		private void SubscribeModeConfigurationEvents()
		{
			if (this.Mode1Configuration != null)
				this.Mode1Configuration.ProbeConfigurationChangedEvent += this.ModeConfiguration_ProbeConfigurationChangedEvent;

			if (this.Mode2Configuration != null)
				this.Mode2Configuration.ProbeConfigurationChangedEvent += this.ModeConfiguration_ProbeConfigurationChangedEvent;

			if (this.Mode3Configuration != null)
				this.Mode3Configuration.ProbeConfigurationChangedEvent += this.ModeConfiguration_ProbeConfigurationChangedEvent;

			if (this.Mode4Configuration != null)
				this.Mode4Configuration.ProbeConfigurationChangedEvent += this.ModeConfiguration_ProbeConfigurationChangedEvent;
		}

		/// <summary>
		/// On the first reset, during construction, all four slots are still null and nothing is
		/// detached.
		/// </summary>
		private void UnsubscribeModeConfigurationEvents()
		{
			if (this.Mode1Configuration != null)
				this.Mode1Configuration.ProbeConfigurationChangedEvent -= this.ModeConfiguration_ProbeConfigurationChangedEvent;

			if (this.Mode2Configuration != null)
				this.Mode2Configuration.ProbeConfigurationChangedEvent -= this.ModeConfiguration_ProbeConfigurationChangedEvent;

			if (this.Mode3Configuration != null)
				this.Mode3Configuration.ProbeConfigurationChangedEvent -= this.ModeConfiguration_ProbeConfigurationChangedEvent;

			if (this.Mode4Configuration != null)
				this.Mode4Configuration.ProbeConfigurationChangedEvent -= this.ModeConfiguration_ProbeConfigurationChangedEvent;
		}

		/// <summary>
		/// Re-raises the mode object's arguments unchanged with this configuration as sender, so
		/// listeners see e.g. CutoNumberOfCycles.
		/// </summary>
		private void ModeConfiguration_ProbeConfigurationChangedEvent(object sender, JALDATIX.ProbeFramework.Interfaces.EventArgs.IMeasurementConfigurationChangedEventArgs e) =>
			this.OnProbeConfigurationChanged(e);

		#endregion

		private void HandleAutoModeChanged()
		{
			// Setting AutoMode to Cross, for example, makes CurrentModeConfiguration the same
			// object as Mode3Configuration; a value matching no case leaves
			// CurrentModeConfiguration unchanged.
			switch (this.AutoMode)
			{
				case CutometerAutomaticMode.NonCross:
					{
						this.CurrentModeConfiguration = this.Mode1Configuration;
						break;
					}
				case CutometerAutomaticMode.NonCrossDeepCut:
					{
						this.CurrentModeConfiguration = this.Mode2Configuration;
						break;
					}
				case CutometerAutomaticMode.Cross:
					{
						this.CurrentModeConfiguration = this.Mode3Configuration;
						break;
					}
				case CutometerAutomaticMode.CrossDeepCut:
					{
						this.CurrentModeConfiguration = this.Mode4Configuration;
						break;
					}
			}
		}
	}
}
