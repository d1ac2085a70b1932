/*
 * View-model contract over an IProbeConfiguration that exposes its settings as bindable properties
 * and offers a command to reset them. Durations come in pairs: MeasuringInterval and
 * ContinuousTimeThreshold are read-only TimeSpans, and each has a settable int ...Seconds
 * counterpart for editing.
 */
using System;
using System.Windows.Input;
using JALDATIX;

namespace JALDATIX.ProbeFramework.Interfaces
{
    public interface IProbeConfigurationViewModel
    {
        #region Properties

        IProbeConfiguration ProbeConfiguration { get; }

        ProbeMeasurementMode CurrentMeasurementMode { get;
            set; }

        int NumberValuesForAverage { get;
            set; }

        bool IsNumberValuesForAverageUnlimited { get; }

        int NumberRepetitions { get; set; }

        bool IsNumberRepetitionsUnlimited { get; }

        TimeSpan MeasuringInterval { get; }

        int MeasuringIntervalSeconds { get;
            set; }

        StopEventType StopEvent { get; set; }

        double ContinuousSpreadThreshold { get;
            set; }

        TimeSpan ContinuousTimeThreshold { get; }

        int ContinuousTimeThresholdSeconds { get;
            set; }

        double AcceptedMeasurementTolerance { get;
            set; }

        bool IsAcceptedMeasurementToleranceUnlimited { get; }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Copy returns another view model rather than a bare IProbeConfiguration.
        /// </summary>
        IProbeConfigurationViewModel Copy();

        #endregion Methods

        #region Commands

        /// <summary>
        /// Exposes resetting to UI command bindings, alongside the ResetToDefault method declared
        /// below.
        /// </summary>
        ICommand ResetToDefaultCommand { get; }

        #endregion Commands

        #region Methods

        /// <summary>
        /// Reset all celected parameters to default
        /// </summary>
        void ResetToDefault();

        #endregion Methods
    }
}
