/*
 * Measurement configuration for a probe. It extends IProbeMeasurementConfiguration with read-only
 * flags for unlimited settings, a change event, and helpers to copy, reset and compare
 * configurations. Difference yields the property kinds in which two configurations differ, the
 * same element type that ProbeConfigurationChangedEvent carries in its event data.
 */
using JALDATIX.ProbeFramework.Definitions.Enums;
using JALDATIX.ProbeFramework.Interfaces.EventArgs;
using JALDATIX;
using System;
using System.Collections.Generic;

namespace JALDATIX.ProbeFramework.Interfaces
{
    public interface IProbeConfiguration : IProbeMeasurementConfiguration
    {
        #region Events

        event EventHandler<IMeasurementConfigurationChangedEventArgs> ProbeConfigurationChangedEvent;

        #endregion Events

        #region Properties

        bool IsNumberValuesForAverageUnlimited { get; }

        bool IsNumberRepetitionsUnlimited { get; }

        bool IsAcceptedMeasurementToleranceUnlimited { get; }

        bool IsContinuousRapidMode { get; }

        bool CalculateStatisticsOnEachTick { get; set; }

        bool OnlyKeepNewestTake { get; set; }

        #endregion Properties

        #region Methods

        IProbeConfiguration Copy();

        void ResetToDefault();

        IEnumerable<MeasurementConfigurationPropertyType> Difference(IProbeConfiguration other);

        #endregion Methods
    }
}
