/*
 * Common base for probe configurations: each setter stores its value, flooring some at a lower
 * bound, then raises ProbeConfigurationChangedEvent with the property's
 * MeasurementConfigurationPropertyType. Derived classes supply the defaults in ResetToDefault.
 * Difference compares eight measurement settings against another configuration and lists those
 * that differ, and Copy delegates to DeepCopy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeConfigurationChangedEventArgs;
using JALDATIX.ProbeFramework.Definitions.Enums;
using JALDATIX.ProbeFramework.Interfaces;
using JALDATIX.ProbeFramework.Interfaces.EventArgs;
using JALDATIX.Standard;
using JALDATIX;
using JALDATIX.Standard.Extensions;

namespace JALDATIX.ProbeFramework.Serializables.ProbeConfigurations
{
	[Serializable]
	public abstract class ProbeConfigurationBase : MeasurementConfigurationBase, IProbeConfiguration, IProbeMeasurementConfiguration
	{
		#region Fields

		/// <summary>
		/// The only field with an initialiser: at 1, IsContinuousRapidMode stays false until a
		/// setter assigns 0.
		/// </summary>
		private int _MeasuringIntervalSeconds = 1;
		private int _NumberRepetitions;
		private ProbeMeasurementMode _CurrentMeasurementMode;
		private int _NumberValuesForAverage;
		private StopEventType _StopEvent;
		private double _ContinuousSpreadThreshold;
		private int _ContinuousTimeThresholdSeconds;
		private double _AcceptedMeasurementTolerance;
		private bool _CalculateStatisticsOnEachTick;
		private bool _OnlyKeepNewestTake;

		#endregion Fields

		#region ctor

		/// <summary>
		/// Sets nothing; defaults come from the derived ResetToDefault.
		/// </summary>
		protected ProbeConfigurationBase()
		{
		}

		#endregion ctor

		#region IProbeConfiguration Implementation

		/// <inheritdoc />
		public override int NumberRepetitions
		{
			get { return this._NumberRepetitions; }

			set
			{
				// Negative counts are stored as 0, which IsNumberRepetitionsUnlimited reports as
				// unlimited: -3 becomes 0 and reads as unlimited.
				this._NumberRepetitions = Math.Max(value, 0);
				OnProbeConfigurationChanged(MeasurementConfigurationPropertyType.NumberRepetitions);
			}
		}

		/// <inheritdoc />
		public bool IsNumberRepetitionsUnlimited => this.NumberRepetitions <= 0;

		/// <inheritdoc />
		public override ProbeMeasurementMode CurrentMeasurementMode
		{
			get { return this._CurrentMeasurementMode; }

			set
			{
				this._CurrentMeasurementMode = value;
				OnProbeConfigurationChanged(MeasurementConfigurationPropertyType.CurrentMeasurementMode);
			}
		}


		/// <inheritdoc />
		public override int NumberValuesForAverage
		{
			get { return this._NumberValuesForAverage; }

			set
			{
				// Same floor at 0 as repetitions; 0 means IsNumberValuesForAverageUnlimited is
				// true.
				this._NumberValuesForAverage = Math.Max(value, 0);
				OnProbeConfigurationChanged(MeasurementConfigurationPropertyType.NumberValuesForAverage);
			}
		}

		/// <inheritdoc />
		public bool IsNumberValuesForAverageUnlimited => this.NumberValuesForAverage <= 0;

		/// <inheritdoc />
		public override int MeasuringIntervalSeconds
		{
			get { return this._MeasuringIntervalSeconds; }

			set
			{
				// Floored at 0, and 0 turns IsContinuousRapidMode on; e.g. -2 is stored as 0 and
				// enables rapid mode.
				this._MeasuringIntervalSeconds = Math.Max(value, 0);
				OnProbeConfigurationChanged(MeasurementConfigurationPropertyType.MeasuringInterval);
			}
		}

		/// <inheritdoc />
		public bool IsContinuousRapidMode => this.MeasuringIntervalSeconds <= 0;

		/// <inheritdoc />
		public override StopEventType StopEvent
		{
			get { return this._StopEvent; }

			set
			{
				this._StopEvent = value;
				OnProbeConfigurationChanged(MeasurementConfigurationPropertyType.StopEvent);
			}
		}

		/// <inheritdoc />
		public override double ContinuousSpreadThreshold
		{
			get { return this._ContinuousSpreadThreshold; }

			set
			{
				// No clamping here, unlike the count and interval setters; negative values are
				// stored as given.
				this._ContinuousSpreadThreshold = value;
				OnProbeConfigurationChanged(MeasurementConfigurationPropertyType.ContinuousSpreadThreshold);
			}
		}

		/// <inheritdoc />
		public override int ContinuousTimeThresholdSeconds
		{
			get { return this._ContinuousTimeThresholdSeconds; }

			set
			{
				// Stored unclamped as well.
				this._ContinuousTimeThresholdSeconds = value;
				OnProbeConfigurationChanged(MeasurementConfigurationPropertyType.ContinuousTimeThreshold);
			}
		}

		/// <inheritdoc />
		public override double AcceptedMeasurementTolerance
		{
			get { return this._AcceptedMeasurementTolerance; }
			set
			{
				// Floored at 0.0, and 0.0 marks the tolerance as unlimited; e.g. -0.5 is stored as
				// 0.0.
				this._AcceptedMeasurementTolerance = Math.Max(value, 0);
				OnProbeConfigurationChanged(MeasurementConfigurationPropertyType.AcceptedMeasurementTolerance);
			}
		}

		/// <inheritdoc />
		public bool IsAcceptedMeasurementToleranceUnlimited => this.AcceptedMeasurementTolerance <= 0;

		/// <summary>
		/// Not among the settings compared by Difference; the same holds for OnlyKeepNewestTake.
		/// </summary>
		public bool CalculateStatisticsOnEachTick
		{
			get { return this._CalculateStatisticsOnEachTick; }
			set
			{
				this._CalculateStatisticsOnEachTick = value;
				OnProbeConfigurationChanged(MeasurementConfigurationPropertyType.CalculateStatisticsOnEachTick);
			}
		}

		public bool OnlyKeepNewestTake
		{
			get { return this._OnlyKeepNewestTake; }
			set
			{
				this._OnlyKeepNewestTake = value;
				OnProbeConfigurationChanged(MeasurementConfigurationPropertyType.OnlyKeepNewestTake);
			}
		}

		/// <inheritdoc />
		public abstract void ResetToDefault();

		/// <inheritdoc />
		public IProbeConfiguration Copy()
		{
			// Returns whatever DeepCopy produces, typed as IProbeConfiguration.
			return this.DeepCopy();
		}

		#endregion IProbeConfiguration Implementation

		#region Protected Methods

		#region Changed Event Handling

		/// <summary>
		/// Applies NonSerialized to the event's backing field so subscribers are left out of
		/// serialized data; a deserialized configuration starts with no handlers.
		/// </summary>
		[field: NonSerialized]
		public event EventHandler<IMeasurementConfigurationChangedEventArgs> ProbeConfigurationChangedEvent;

		/// <summary>
		/// The null-conditional call makes raising a no-op while nobody is subscribed.
		/// </summary>
		protected void OnProbeConfigurationChanged(IMeasurementConfigurationChangedEventArgs args) =>
			this.ProbeConfigurationChangedEvent?.Invoke(this, args);

		/// <summary>
		/// Wraps the property type in MeasurementConfigurationChangedEventArgsBase before raising.
		/// </summary>
		protected void OnProbeConfigurationChanged(MeasurementConfigurationPropertyType configurationPropertyType) =>
			OnProbeConfigurationChanged(new MeasurementConfigurationChangedEventArgsBase(configurationPropertyType));

		#endregion Changed Event Handling

		#endregion Protected Methods

		#region Public Methods

		/// <summary>
		/// Compares eight settings read through other's IProbeConfiguration members and returns the
		/// differing ones in the order checked below. Doubles use exact inequality, so 0.1 + 0.2
		/// and 0.3 count as different.
		/// </summary>
		public virtual IEnumerable<MeasurementConfigurationPropertyType> Difference(IProbeConfiguration other)
		{
			// A null other yields an empty sequence, the same result as two identical
			// configurations.
			if (other == null)
				return Enumerable.Empty<MeasurementConfigurationPropertyType>();

			var changedProperties = new List<MeasurementConfigurationPropertyType>();

			if (this.CurrentMeasurementMode != other.CurrentMeasurementMode)
				changedProperties.Add(MeasurementConfigurationPropertyType.CurrentMeasurementMode);

			if (this.NumberValuesForAverage != other.NumberValuesForAverage)
				changedProperties.Add(MeasurementConfigurationPropertyType.NumberValuesForAverage);

			if (this.NumberRepetitions != other.NumberRepetitions)
				changedProperties.Add(MeasurementConfigurationPropertyType.NumberRepetitions);

			if (this.MeasuringIntervalSeconds != other.MeasuringIntervalSeconds)
				changedProperties.Add(MeasurementConfigurationPropertyType.MeasuringInterval);

			if (this.ContinuousSpreadThreshold != other.ContinuousSpreadThreshold)
				changedProperties.Add(MeasurementConfigurationPropertyType.ContinuousSpreadThreshold);

			if (this.ContinuousTimeThresholdSeconds != other.ContinuousTimeThresholdSeconds)
				changedProperties.Add(MeasurementConfigurationPropertyType.ContinuousTimeThreshold);

			if (this.StopEvent != other.StopEvent)
				changedProperties.Add(MeasurementConfigurationPropertyType.StopEvent);

			if (this.AcceptedMeasurementTolerance != other.AcceptedMeasurementTolerance)
				changedProperties.Add(MeasurementConfigurationPropertyType.AcceptedMeasurementTolerance);

			// Example: this has interval 1 and stop Spontaneous, other has interval 0 and a
			// different stop event; the list is MeasuringInterval then StopEvent.
			return changedProperties;
		}

		#endregion Public Methods
	}
}
