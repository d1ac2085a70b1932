/*
 * Serializable base for a probe measurement configuration that fulfils
 * IProbeMeasurementConfiguration. It contains no logic, so each concrete configuration decides how
 * its settings are stored and checked.
 */
using JALDATIX;
using System;

namespace JALDATIX.ProbeFramework.Serializables.ProbeConfigurations
{
    [Serializable]
    public abstract class MeasurementConfigurationBase : IProbeMeasurementConfiguration
    {
        #region Properties

        /// <summary>
        /// The Is…Unlimited flags are plain stored properties here. The matching limits are
        /// abstract and each subclass supplies them.
        /// </summary>
        public abstract ProbeMeasurementMode CurrentMeasurementMode { get; set; }
        public abstract int NumberValuesForAverage { get; set; }

        /// <summary>
        /// Setting this flag leaves NumberRepetitions unchanged, because the two values are stored
        /// separately.
        /// </summary>
        public bool IsNumberRepetitionsUnlimited { get; set; }
        public abstract int NumberRepetitions { get; set; }

        #endregion
        public abstract int MeasuringIntervalSeconds { get; set; }

        /// <summary>
        /// Pairs with NumberValuesForAverage, which is declared further up.
        /// </summary>
        public bool IsNumberValuesForAverageUnlimited { get; set; }

        public abstract double ContinuousSpreadThreshold { get; set; }

        public abstract int ContinuousTimeThresholdSeconds { get; set; }
        public abstract StopEventType StopEvent { get; set; }
        /// <summary>
        /// Pairs with AcceptedMeasurementTolerance below.
        /// </summary>
        public bool IsAcceptedMeasurementToleranceUnlimited { get; set; }

        public abstract double AcceptedMeasurementTolerance { get; set; }

    }
}
