namespace JALDATIX.ProbeFramework.Definitions.Defaults.ProbeConfigurations
{
    /// <summary>
    /// Static Class For All CTMini Configuration Defaults
    /// </summary>
    public class CTMiniConfigurationDefaults
    {
        /// <summary>
        /// MEASURING_INTERVAL_SECONDS Default
        /// </summary>
        public const int MEASURING_INTERVAL_SECONDS = 1; //sec

        /// <summary>
        /// NUMBER_VALUES_FOR_AVERAGE Default
        /// </summary>
        public const int NUMBER_VALUES_FOR_AVERAGE = 0;

        /// <summary>
        /// DELAY_MEASUREMENT_START_SECONDS Default
        /// </summary>
        public const int DELAY_MEASUREMENT_START_SECONDS = 3;

        /// <summary>
        /// AUTOSTART_MEASUREMENT Default
        /// </summary>
        public const bool AUTOSTART_MEASUREMENT = true;

        /// <summary>
        /// NUMBER_OF_CYCLES_FOR_AUTOMODE Default
        /// </summary>
        public const int NUMBER_OF_CYCLES_FOR_AUTOMODE = 3;

        /// <summary>
        /// TARGET_PRESSURE_MILLIBAR_AUTOMODE Default
        /// </summary>
        public const int TARGET_PRESSURE_MILLIBAR_AUTOMODE = 450;

        /// <summary>
        /// ON_TIME_SECONDS_AUTOMODE Default
        /// </summary>
        public const int ON_TIME_SECONDS_AUTOMODE = 3;

        /// <summary>
        /// OFF_TIME_SECONDS_AUTOMODE Default
        /// </summary>
        public const int OFF_TIME_SECONDS_AUTOMODE = 3;
    }
}
