using JALDATIX;

namespace JALDATIX.ProbeFramework.Definitions.Defaults.ProbeConfigurations
{
    /// <summary>
    /// Static Class For All TMHex Configuration Defaults
    /// </summary>
    public class TMHexConfigurationDefaults
    {
        /// <summary>
        /// CURRENT_MEASUREMENT_MODE Default
        /// </summary>
        public const ProbeMeasurementMode CURRENT_MEASUREMENT_MODE = ProbeMeasurementMode.AVERAGING;

        /// <summary>
        /// NUMBER_VALUES_FOR_AVERAGE Default
        /// </summary>
        public const int NUMBER_VALUES_FOR_AVERAGE = 5;

        /// <summary>
        /// NUMBER_REPETITIONS Default
        /// </summary>
        public const int NUMBER_REPETITIONS = 0;

        /// <summary>
        /// MEASURING_INTERVAL_SECONDS Default
        /// </summary>
        public const int MEASURING_INTERVAL_SECONDS = 1; //sec

        /// <summary>
        /// CONTINUOUS_SPREAD_THRESHOLD Default
        /// </summary>
        public const double CONTINUOUS_SPREAD_THRESHOLD = 0;

        /// <summary>
        /// CONTINUOUS_TIME_THRESHOLD_SECONDS Default
        /// </summary>
        public const int CONTINUOUS_TIME_THRESHOLD_SECONDS = 0; //duration in seconds

        /// <summary>
        /// STOP_EVENT Default
        /// </summary>
        public const StopEventType STOP_EVENT = StopEventType.NUMBER_OF_REPETITIONS_REACHED;

        /// <summary>
        /// ACCEPTED_MEASUREMENT_TOLERANCE Default
        /// </summary>
        public const double ACCEPTED_MEASUREMENT_TOLERANCE = 0;
    }
}
