/*
 * Narrows the probe configuration to single measurements by hiding the repetition, interval,
 * continuous and statistics members with new read-only copies. Nothing here assigns them, so
 * through this type they read as 0, false or the enum's zero value, while base-typed or interface
 * references still reach the ProbeConfigurationBase values.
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
	public abstract class SingleProbeConfigurationBase : ProbeConfigurationBase
	{
		#region Public Properties

		#region New ProbeConfigurationBase Properties

		/// <inheritdoc />
		public new int NumberRepetitions { get; private set; }

		/// <inheritdoc />
		public new bool IsNumberRepetitionsUnlimited => this.NumberRepetitions <= 0;

		/// <inheritdoc />
		public new int MeasuringIntervalSeconds { get; private set; }

		/// <inheritdoc />
		public new bool IsContinuousRapidMode { get; private set; }

		public new StopEventType StopEvent { get; private set; }

		public new double ContinuousSpreadThreshold { get; private set; }

		/// <inheritdoc />
		public new int ContinuousTimeThresholdSeconds { get; private set; }

		public new bool CalculateStatisticsOnEachTick { get; private set; }

		public new bool OnlyKeepNewestTake { get; private set; }

		#endregion

		#endregion Public Properties

		#region Public Methods

		public override IEnumerable<MeasurementConfigurationPropertyType> Difference(IProbeConfiguration other)
		{
			// The base method reads the base properties, not the hidden copies, so differences in
			// the inherited settings are still reported.
			var fromBase = base.Difference(other);

			// Yields the same items as the base result.
			return Enumerable.Empty<MeasurementConfigurationPropertyType>().Concat(fromBase);
		}

		#endregion Public Methods
	}
}
