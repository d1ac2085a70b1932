/*
 * CTMini variant of the Cutometer configuration, holding one mode configuration rather than four.
 * The base constructor calls the virtual ResetToDefault, so this override runs during
 * construction. It replaces CurrentModeConfiguration with a fresh object built from
 * CTMiniConfigurationDefaults and re-raises that object's change events as this configuration's
 * own.
 */
using System;
using JALDATIX.ProbeFramework.Definitions.Defaults.ProbeConfigurations;

namespace JALDATIX.ProbeFramework.Serializables.ProbeConfigurations
{
	/// <summary>
	/// Holds the specific MPA580-configuration for the CTMini in the Model.
	/// </summary>
	[Serializable]
	public class CTMiniConfiguration
		: CutoBaseConfiguration
	{
		public CTMiniConfiguration()
			: base()
		{
		}

		public override void ResetToDefault()
		{
			this.NumberValuesForAverage = CTMiniConfigurationDefaults.NUMBER_VALUES_FOR_AVERAGE; // Defaults apply
			this.MeasuringIntervalSeconds = CTMiniConfigurationDefaults.MEASURING_INTERVAL_SECONDS;   // 1 second

			// Detach from the object about to be replaced so it stops raising events on this
			// configuration.
			this.UnsubscribeModeConfigurationEvents();
			this.CurrentModeConfiguration = new CutoModeConfiguration(CTMiniConfigurationDefaults.NUMBER_OF_CYCLES_FOR_AUTOMODE, CTMiniConfigurationDefaults.TARGET_PRESSURE_MILLIBAR_AUTOMODE, CTMiniConfigurationDefaults.ON_TIME_SECONDS_AUTOMODE, CTMiniConfigurationDefaults.OFF_TIME_SECONDS_AUTOMODE);
			// Subscribe after assignment; the new object's constructor already set its values, so
			// those early events reached no handler here.
			this.SubscribeModeConfigurationEvents();

			// The base setter raises values below 1 to 1.
			this.MeasurementStartDelaySeconds = CTMiniConfigurationDefaults.DELAY_MEASUREMENT_START_SECONDS;
			this.AutostartMeasurement = true;
		}

		#region ModeConfiguration Event Handling

		private void SubscribeModeConfigurationEvents()
		{
			if (this.CurrentModeConfiguration != null)
				this.CurrentModeConfiguration.ProbeConfigurationChangedEvent += this.ModeConfiguration_ProbeConfigurationChangedEvent;
		}

		private void UnsubscribeModeConfigurationEvents()
		{
			if (this.CurrentModeConfiguration != null)
				this.CurrentModeConfiguration.ProbeConfigurationChangedEvent -= this.ModeConfiguration_ProbeConfigurationChangedEvent;
		}

		private void ModeConfiguration_ProbeConfigurationChangedEvent(object sender, JALDATIX.ProbeFramework.Interfaces.EventArgs.IMeasurementConfigurationChangedEventArgs e) =>
			this.OnProbeConfigurationChanged(e);

		#endregion
	}
}
