using JALDATIX;
using System;

namespace JALDATIX.ProbeFramework.Serializables.ProbeConfigurations
{
    [Serializable]
    public class TMBaseConfiguration : ContinuousProbeConfigurationBase
    {
        /// <summary>
        /// Default constructor of <see cref="TMBaseConfiguration"/>.
        /// </summary>
        public TMBaseConfiguration()
        {
            // The call is virtual, so a derived class that overrides ResetToDefault gets its own
            // defaults applied here, before its own constructor body runs.
            ResetToDefault();
        }

        /// <summary>
        /// Resets the configuration parameters to their default values.
        /// </summary>
        /// <remarks>This method sets the configuration to its initial state, as defined by the default
        /// settings for the base configuration class. It is typically used when a clean configuration is required or
        /// to revert any changes made to the current configuration.</remarks>
        public override void ResetToDefault()
        {
            CurrentMeasurementMode = ProbeMeasurementMode.Continuous;
            // This is zero here, while the hex variant sets a default of five averaged values.
            NumberValuesForAverage = 0;
            NumberRepetitions = 0;
            MeasuringIntervalSeconds = 1;
            ContinuousSpreadThreshold = 0;
            ContinuousTimeThresholdSeconds = 0;
            StopEvent = StopEventType.ByMistake;
            AcceptedMeasurementTolerance = 0;
        }
    }
}
