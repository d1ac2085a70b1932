/*
 * Connects a CutometerMini device to the cutometer wrapper base. The handler reads measurement
 * steps from the shared MPA broadcast and keeps only those whose serial number matches this
 * wrapper. It turns each kept step into CTMiniMeasurementEventArgs for OnMeasurement, or into a
 * probe error on failure. Pressure from each tick feeds the starting-pressure properties.
 * Configuration changes are copied, property by property, onto the wrapped probe. Steps reach the
 * handler only after SubscribeProbeEvents has attached it.
 */
using System;
using System.ComponentModel;
using JALDATIX.ProbeFramework.Definitions.Enums;
using JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeMeasurementEventArgs;
using JALDATIX.ProbeFramework.Interfaces.EventArgs;
using JALDATIX.ProbeFramework.Serializables.ProbeConfigurations;
using JALDATIX.ProbeFramework.Serializables.ProbeSamples;
using JALDATIX;

namespace JALDATIX.ProbeFramework.Serializables.ProbeWrapper
{
	[Serializable]
	[Description("CutometerMini")]
	public class CTMiniWrapper : CutoProbeWrapperBase<CutometerMini, CTMiniConfiguration, CTMiniSample, CTMiniMeasurementEventArgs>
	{
		public bool IsBuildingPressure
		{
			get;
			private set; // Controlled internally.
		}

		public int CurrentPressureMbar
		{
			get;
			private set; // Controlled internally.
		}

		/// <summary>
		/// The value is a ratio, not scaled to 100, so 1.0 means the current pressure equals the
		/// target pressure.
		/// </summary>
		public double CurrentStartingPressurePercent => CurrentM1M3StartingPressurePercent;

		/// <summary>
		/// Current pressure divided by the target pressure of the active mode, computed in double
		/// arithmetic. For example, with a target of 450 and a current of 430 the ratio is about
		/// 0.956. It is only as fresh as the last MeasureValues step.
		/// </summary>
		private double CurrentM1M3StartingPressurePercent => 1.0 / this.CurrentConfiguration.CurrentModeConfiguration.TargetPressureMbar * CurrentPressureMbar;

		/// <summary>
		/// The starting pressure is ready once it passes 95 % of the target. With a target of 500
		/// mbar the current pressure must be above 475.
		/// </summary>
		public bool IsStartingPressureReady => CurrentStartingPressurePercent > 0.95;

		protected override CutoBaseConfiguration DefineDefaultConfiguration()
		{
			return new CTMiniConfiguration();
		}

		public CTMiniWrapper(CutometerMini probe, ProbeType type, JALDATIX.MPA mpa)
			: base(probe, type, mpa)
		{
		}

		public override ProbeModel ProbeModel => ProbeModel.CutometerMini;

		public override string CodeName => "CTMini";

		public override string Name => "Cutometer® Mini";

		/// <summary>
		/// The mode is always M3, and the setter discards any value assigned to it.
		/// </summary>
		public override ProbeMeasurementMode CurrentMeasurementMode
		{
			get => ProbeMeasurementMode.M3;
			set
			{
			}
		}

		/// <summary>
		/// The broadcast is shared by every attached device, so any step from another serial number
		/// is ignored.
		/// </summary>
		private void MpaBroadcast_CutoMiniMeasurement(object sender, CutometerMiniMeasurementEventArgs e)
		{
			if (!string.Equals(e.Probe.SerialNumber, SerialNumber))
			{
				return;
			}

			CTMiniMeasurementEventArgs newMeasurementEventArgs = null;

			switch (e.step)
			{
				case CutometerMeasurementEventArgs.StepType.Start:

					IsMeasuring = true;

					newMeasurementEventArgs = new CTMiniMeasurementEventArgs(AdvancedProbeMeasurementEventType.MeasurementStarted)
					{
						Offset = e.offset
					};
					break;
				case CutometerMeasurementEventArgs.StepType.MeasureValues:

					// Casting to int drops any fraction, so a pressure of 449.8 is stored as 449.
					// CurrentPressureMbar changes only here.
					CurrentPressureMbar = (int)e.pressure;
					var sample = new CTMiniSample(e.value, e.pressure, e.counter);

					newMeasurementEventArgs = new CTMiniMeasurementEventArgs(AdvancedProbeMeasurementEventType.MeasurementTick, sample)
					{
						Offset = e.offset
					};
					break;
				case CutometerMeasurementEventArgs.StepType.End:

					IsMeasuring = false;
					newMeasurementEventArgs = new CTMiniMeasurementEventArgs(AdvancedProbeMeasurementEventType.MeasurementEnded);
					break;
				// A failure is reported only as a probe error and ends the handler early, so no
				// measurement event is raised for it.
				case CutometerMeasurementEventArgs.StepType.Failure:

					IsMeasuring = false;

					OnProbeError(new ProbeErrorEventArgsBase(ProbeErrorCode.CTMini_MeasurementFailed));

					return;
				// Unknown steps return here, which keeps newMeasurementEventArgs non-null at the
				// lines that follow.
				default:
					return;
			}

			newMeasurementEventArgs.ProbeState = e.state;
			OnMeasurement(newMeasurementEventArgs);
		}

		public override DateTime? ReadServicingDate()
		{
			//We can't read it out automatically so we need to
			//make it readable in the Programm itself.

			return null;
		}

		/// <summary>
		/// Each call adds the handler once more, so calling it twice without an unsubscribe makes
		/// every step run the handler twice. If MpaBroadcast is null, no steps arrive at all.
		/// </summary>
		public override void SubscribeProbeEvents()
		{
			if (MpaBroadcast != null)
			{
				MpaBroadcast.CutoMiniMeasurement += MpaBroadcast_CutoMiniMeasurement;
			}
		}

		public override void UnsubscribeProbeEvents()
		{
			if (MpaBroadcast != null)
			{
				MpaBroadcast.CutoMiniMeasurement -= MpaBroadcast_CutoMiniMeasurement;
			}
		}

		/// <summary>
		/// Device codes 10 to 18 map to CTMini codes. Any other code yields Unknown instead of
		/// null.
		/// </summary>
		protected override ProbeErrorCode? GetProbeErrorCode(ProbeErrorEventArgs e)
		{
			ProbeErrorCode? result = null;

			switch (e.Error.ErrorCode)
			{
				case 10:
					result = ProbeErrorCode.CTMini_TooMuchAmbientLight;
					break;
				case 11:
					result = ProbeErrorCode.CTMini_DarkValueGreaterThanMeasurementValue;
					break;
				case 12:
					result = ProbeErrorCode.CTMini_OffsetOverflow;
					break;
				case 13:
					result = ProbeErrorCode.CTMini_MeasurementCalculationOverflow;
					break;
				case 14:
					result = ProbeErrorCode.CTMini_MeasurementValueAboveRange;
					break;
				case 17:
					result = ProbeErrorCode.CTMini_CalibrationOutOfUpperLimit;
					break;
				case 18:
					result = ProbeErrorCode.CTMini_CalibrationOutOfLowerLimit;
					break;
				case 16:
					result = ProbeErrorCode.CTMini_CalibrationMeasurementValueTooHigh;
					break;
				case 15:
					result = ProbeErrorCode.CTMini_CalibrationMeasurementValueTooLow;
					break;
				default:
					result = ProbeErrorCode.Unknown;
					break;
			}

			return result;
		}

		protected override void CurrentConfiguration_ProbeConfigurationChangedEvent(object sender, IMeasurementConfigurationChangedEventArgs e)
		{
			// The base handler runs first, so it has already seen the change even when the check
			// below throws. In that case no property is pushed to the probe.
			base.CurrentConfiguration_ProbeConfigurationChangedEvent(sender, e);

			// Throw exception if we're actively measuring!
			if (IsMeasuring)
			{
				throw new Exception("Configuration cannot be changed while the probe is actively measuring!");
			}

			foreach (MeasurementConfigurationPropertyType propertyType in e.PropertiesChanged)
			{
				// Each changed property type picks the handler that copies it onto the wrapped
				// probe. Types not listed map to null and are skipped.
				Action handleConfigurationChanged = propertyType switch
				{
					MeasurementConfigurationPropertyType.CutoTriggerWithReedswitch => HandleTriggerWithReedswitchChanged,
					MeasurementConfigurationPropertyType.CutoTargetPressure => HandleTargetPressureChanged,
					MeasurementConfigurationPropertyType.CutoOnTime => HandleOnTimeChanged,
					MeasurementConfigurationPropertyType.CutoOffTime => HandleOffTimeChanged,
					MeasurementConfigurationPropertyType.CutoNumberOfCycles => HandleNumberCyclesChanged,
					_ => null,
				};

				handleConfigurationChanged?.Invoke();
			}
		}

		#region Member Methods

		private void HandleTriggerWithReedswitchChanged()
		{
			this.WrappedProbe.TriggerWithReedswitch = CurrentConfiguration.TriggerWithReedswitch;
		}

		private void HandleTargetPressureChanged()
		{
			this.WrappedProbe.TargetPressure = CurrentConfiguration.CurrentModeConfiguration.TargetPressureMbar;
		}

		private void HandleOnTimeChanged()
		{
			// The probe takes 100 units per configured second, so 3 seconds becomes 300.
			this.WrappedProbe.OnTime = CurrentConfiguration.CurrentModeConfiguration.OnTimeSeconds * 100;
		}

		private void HandleOffTimeChanged()
		{
			this.WrappedProbe.OffTime = CurrentConfiguration.CurrentModeConfiguration.OffTimeSeconds * 100;
		}

		private void HandleNumberCyclesChanged()
		{
			// Repetition is a byte, so the cycle count is capped at 255. For example, 300 cycles
			// are sent as 255.
			this.WrappedProbe.Repetition = (byte)Math.Min(255, CurrentConfiguration.CurrentModeConfiguration.NumberOfCycles);
		}

		public override void StartMeasurement()
		{
			// When the MPA reports the device unavailable, the request is dropped without notice.
			// When the request is accepted, progress arrives later through the broadcast handler.
			if (ParentMPA.IsCutoMiniAvailable)
			{
				this.WrappedProbe.RequestStartMeasurement = true;
			}
		}

		public override void StopMeasurement()
		{
			if (ParentMPA.IsCutoMiniAvailable)
			{
				this.WrappedProbe.RequestStartMeasurement = false;
			}
		}

		protected override void Init()
		{
		}

		protected override void UpdateSerializableAdvancedProbeProperties()
		{
		}

		#endregion
	}
}
