/*
 * Connects a Meibometer device to the advanced probe wrapper base. Measurement steps arrive
 * through the shared MPA broadcast, and only those from this wrapper's serial number are handled.
 * Each tick's first value is collected in a list between Start and End. The End sample carries all
 * collected values together with the device's result. SubscribeProbeEvents must be called before
 * any steps are handled.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using JALDATIX.ProbeFramework.Definitions.Enums;
using JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeMeasurementEventArgs;
using JALDATIX.ProbeFramework.Serializables.ProbeConfigurations;
using JALDATIX.ProbeFramework.Serializables.ProbeSamples;
using JALDATIX;


namespace JALDATIX.ProbeFramework.Serializables.ProbeWrapper
{
	/// <summary>
	/// The <see cref="AdvancedProbeWrapperBase{TProbe,TConfiguration,TSample,TMeasurementEventArgs}"/> for a <see cref="Meibometer"/> probe.
	/// Including wrapped <see cref="ProbeConfigurations.MB560Configuration"/> and <see cref="ProbeSamples.MB560Sample"/>
	/// </summary>
	[Serializable]
	[Description("Meibometer")]
	public class MB560Wrapper : AdvancedProbeWrapperBase<Meibometer, MB560Configuration, MB560Sample, MB560MeasurementEventArgs>
	{
		#region Variables	
		/// <summary>
		/// Stays null until the first Start step. Tick and End use it without a check, so a Start
		/// must come before them.
		/// </summary>
		List<double> _tickValues = null;
		#endregion
		#region Constructor

		public MB560Wrapper(Meibometer probe, ProbeType type, JALDATIX.MPA mpa)
			: base(probe, type, mpa)
		{
			// Every new wrapper starts with a fresh default configuration.
			this.CurrentConfiguration = new MB560Configuration();
		}
		#endregion

		#region Base Event Overrides

		public override ProbeModel ProbeModel => ProbeModel.Meibometer;

		public override string CodeName => "MB 560";

		public override string Name => "Meibometer®";

		/// <inheritdoc/>
		public override ProbeMeasurementMode CurrentMeasurementMode { get => ProbeMeasurementMode.M1; set { } }

		#endregion
		#region Private Event Handlesr

		private void Broadcast_MeibometerMeasurement(object sender, MeibometerMeasurementEventArgs e)
		{
			if (!string.Equals(e.Probe.SerialNumber, this.SerialNumber))
			{
				return;
			}

			MB560MeasurementEventArgs args = null;
			switch (e.step)
			{
				case MeibometerMeasurementEventArgs.StepType.Start:
					IsMeasuring = true;
					// A new list is made on each Start, so values left over from a run that never
					// reached End are discarded.
					this._tickValues = new List<double>();
					args = new MB560MeasurementEventArgs(AdvancedProbeMeasurementEventType.MeasurementStarted)
					{
						TickCounter = e.tickCounter,
						MaxTicks = e.maxTicks
					};
					break;
				case MeibometerMeasurementEventArgs.StepType.Tick:
					// Only the first element of the reported values is used as the tick reading.
					var measureValue = e.measureValue.Value[0];
					this._tickValues.Add(measureValue);
					var sample = new MB560Sample(measureValue);
					args = new MB560MeasurementEventArgs(AdvancedProbeMeasurementEventType.MeasurementTick, sample)
					{
						TickCounter = e.tickCounter,
						MaxTicks = e.maxTicks
					};
					break;

				case MeibometerMeasurementEventArgs.StepType.End:
					IsMeasuring = false;
					// The sample gets its own copy because the list is cleared right after.
					// Without the copy, the clear would also empty the values handed to the
					// sample.
					var measurementSample = new MB560Sample(new List<double>(this._tickValues), e.MeasurementResult);
					args = new MB560MeasurementEventArgs(AdvancedProbeMeasurementEventType.MeasurementEnded, measurementSample);
					this._tickValues.Clear();
					break;
				default:
					return;
			}
			// The null-conditional leaves the state null when the step carries no measure value.
			args.ProbeState = e.measureValue?.State;
			OnMeasurement(args);
		}

		#endregion

		public override DateTime? ReadServicingDate()
		{
			//We can't read it out automatically so we need to
			//make it readable in the Programm itself.
			return null;
		}

		#region Class-Specific Abstract Implementations

		public override void SubscribeProbeEvents()
		{
			if (this.MpaBroadcast != null)
			{
				this.MpaBroadcast.MeibometerMeasurement += Broadcast_MeibometerMeasurement;
			}
		}

		public override void UnsubscribeProbeEvents()
		{
			if (this.MpaBroadcast != null)
			{
				this.MpaBroadcast.MeibometerMeasurement -= Broadcast_MeibometerMeasurement;
			}
		}

		/// <summary>
		/// Only codes 10 and 11 are mapped. Any other code returns null rather than an Unknown
		/// code.
		/// </summary>
		protected override ProbeErrorCode? GetProbeErrorCode(ProbeErrorEventArgs e)
		{
			switch (e.Error.ErrorCode)
			{
				case 10:
					return ProbeErrorCode.MB560_CasetteUsed;
				case 11:
					return ProbeErrorCode.MB560_UnusedValueHigherUsedValue;
				default:
					return null;
			}
		}
		#endregion
		#region Class-Specific Virtual Implementations

		protected override void Initialize()
		{
		}

		protected override void UpdateSerializableProperties()
		{
		}

		#endregion
	}
}
