using JALDATIX;
using System;

namespace JALDATIX.ProbeFramework.Serializables.ProbeConfigurations
{
    [Serializable]
    public class TMHexConfiguration : TMBaseConfiguration
    {
        /// <summary>
        /// Default constructor of <see cref="TMHexConfiguration"/>.
        /// </summary>
        public TMHexConfiguration()
        {
            // The base constructor has already dispatched to this override, so this second call
            // only reapplies the same values.
            ResetToDefault();
        }

        /// <summary>
        /// Resets the configuration settings to their default values.
        /// </summary>
        /// <remarks>This method overrides the base class implementation to restore default configuration
        /// parameters specific to this class, including measurement mode and repetition settings.</remarks>
        public override void ResetToDefault()
        {
            CurrentMeasurementMode = ProbeMeasurementMode.Continuous;
            // Five is the only default that differs from the base configuration, which uses zero.
            NumberValuesForAverage = 5;
            NumberRepetitions = 0;
            MeasuringIntervalSeconds = 1;
            ContinuousSpreadThreshold = 0;
            ContinuousTimeThresholdSeconds = 0;
            StopEvent = StopEventType.ByMistake;
            AcceptedMeasurementTolerance = 0;
        }
    }
}
