using System;
using JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeConfigurationChangedEventArgs;
using JALDATIX.ProbeFramework.Definitions.Enums;
using JALDATIX.ProbeFramework.Interfaces.EventArgs;
using JALDATIX.Standard;
using JALDATIX.Standard.Extensions;

namespace JALDATIX.ProbeFramework.Serializables.ProbeConfigurations
{
	/// <summary>
	/// One suction-cycle setting. Each setter raises its own change event, which the owning
	/// configuration forwards.
	/// </summary>
	[Serializable]
	public class CutoModeConfiguration
	{
		#region Fields

		private int _NumberOfCycles;
		private int _TargetPressureMbar;
		private int _OnTimeSeconds;
		private int _OffTimeSeconds;

		#endregion

		#region ctor

		/// <summary>
		/// Required to be present for serialization.
		/// </summary>
		public CutoModeConfiguration()
		{ }

		/// <summary>
		/// Goes through the setters, so every argument ends up at least 1; e.g. (0, 450, 3, 3)
		/// stores 1 cycle. The parameterless constructor skips the setters and leaves all four at
		/// 0.
		/// </summary>
		public CutoModeConfiguration(int numberOfCycles, int targetPressureMbar, int onTimeSeconds, int offTimeSeconds)
		{
			this.NumberOfCycles = numberOfCycles;
			this.TargetPressureMbar = targetPressureMbar;
			this.OnTimeSeconds = onTimeSeconds;
			this.OffTimeSeconds = offTimeSeconds;
		}

		#endregion ctor

		#region Properties

		/// <summary>
		/// The number of Cut-times for the selected mode. At least 1.
		/// </summary>
		public virtual int NumberOfCycles
		{
			get
			{
				return this._NumberOfCycles;
			}

			set
			{
				// Values below 1 are stored as 1.
				this._NumberOfCycles = Math.Max(value, 1);
				OnProbeConfigurationChanged(MeasurementConfigurationPropertyType.CutoNumberOfCycles);
			}
		}

		/// <summary>
		/// The target pressure for the selected mode. At least 1.
		/// </summary>
		public virtual int TargetPressureMbar
		{
			get
			{
				return this._TargetPressureMbar;
			}

			set
			{
				// Values below 1 are stored as 1.
				this._TargetPressureMbar = Math.Max(value, 1);
				OnProbeConfigurationChanged(MeasurementConfigurationPropertyType.CutoTargetPressure);
			}
		}

		/// <summary>
		/// The on time for the selected mode. At least 1.
		/// </summary>
		public virtual int OnTimeSeconds
		{
			get
			{
				return this._OnTimeSeconds;
			}

			set
			{
				// Values below 1 are stored as 1.
				this._OnTimeSeconds = Math.Max(value, 1);
				OnProbeConfigurationChanged(MeasurementConfigurationPropertyType.CutoOnTime);
			}
		}

		/// <summary>
		/// The off time for the selected mode. At least 1.
		/// </summary>
		public virtual int OffTimeSeconds
		{
			get
			{
				return this._OffTimeSeconds;
			}

			set
			{
				// Values below 1 are stored as 1.
				this._OffTimeSeconds = Math.Max(value, 1);
				OnProbeConfigurationChanged(MeasurementConfigurationPropertyType.CutoOffTime);
			}
		}

		#endregion

		#region Changed Event Handling

		public event EventHandler<IMeasurementConfigurationChangedEventArgs> ProbeConfigurationChangedEvent;

		/// <summary>
		/// Raises nothing when there are no subscribers.
		/// </summary>
		protected void OnProbeConfigurationChanged(IMeasurementConfigurationChangedEventArgs args) =>
			this.ProbeConfigurationChangedEvent?.Invoke(this, args);

		protected void OnProbeConfigurationChanged(MeasurementConfigurationPropertyType configurationPropertyType) =>
			this.OnProbeConfigurationChanged(new MeasurementConfigurationChangedEventArgsBase(configurationPropertyType));

		#endregion
	}
}
