using JALDATIX;

namespace JALDATIX.ProbeFramework.Definitions.Defaults.ProbeConfigurations
{
    /// <summary>
    /// Static Class For All Cutometer MPA580 Configuration Defaults
    /// </summary>
    public class MPA580ConfigurationDefaults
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
        /// CURRENT_AUTO_MODE Default
        /// </summary>
        public const CutometerAutomaticMode CURRENT_AUTO_MODE = CutometerAutomaticMode.CYCLE_MODE_1;

        /// <summary>
        /// Delay measurement start Default
        /// </summary>
        public const int DELAY_MEASUREMENT_START_SECONDS = 3;

        /// <summary>
        /// AUTOSTART_MEASUREMENT Default
        /// </summary>
        public const bool AUTOSTART_MEASUREMENT = true;

        /// <summary>
        /// NUMBER_OF_CYCLES_FOR_MODE_1 Default
        /// </summary>
        public const int NUMBER_OF_CYCLES_FOR_MODE_1 = 1;

        /// <summary>
        /// TARGET_PRESSURE_MBAR_MODE_1 Default
        /// </summary>
        public const int TARGET_PRESSURE_MBAR_MODE_1 = 450;

        /// <summary>
        /// ON_TIME_SECONDS_MODE_1 Default
        /// </summary>
        public const int ON_TIME_SECONDS_MODE_1 = 3;

        /// <summary>
        /// OFF_TIME_SECONDS_MODE_1Default
        /// </summary>
        public const int OFF_TIME_SECONDS_MODE_1 = 3;

        /// <summary>
        /// NUMBER_OF_CYCLES_FOR_MODE_2 Default
        /// </summary>
        public const int NUMBER_OF_CYCLES_FOR_MODE_2 = 1;

        /// <summary>
        /// TARGET_PRESSURE_MBAR_MODE_2 Default
        /// </summary>
        public const int TARGET_PRESSURE_MBAR_MODE_2 = 350;

        /// <summary>
        /// ON_TIME_SECONDS_MODE_2 Default
        /// </summary>
        public const int ON_TIME_SECONDS_MODE_2 = 20;

        /// <summary>
        /// OFF_TIME_SECONDS_MODE_2 Default
        /// </summary>
        public const int OFF_TIME_SECONDS_MODE_2 = 20;

        /// <summary>
        /// NUMBER_OF_CYCLES_FOR_MODE_3 Default
        /// </summary>
        public const int NUMBER_OF_CYCLES_FOR_MODE_3 = 1;

        /// <summary>
        /// TARGET_PRESSURE_MBAR_MODE_3 Default
        /// </summary>
        public const int TARGET_PRESSURE_MBAR_MODE_3 = 350;

        /// <summary>
        /// ON_TIME_SECONDS_MODE_3 Default
        /// </summary>
        public const int ON_TIME_SECONDS_MODE_3 = 3;

        /// <summary>
        /// OFF_TIME_SECONDS_MODE_3 Default
        /// </summary>
        public const int OFF_TIME_SECONDS_MODE_3 = 17;

        /// <summary>
        /// NUMBER_OF_CYCLES_FOR_MODE_4 Default
        /// </summary>
        public const int NUMBER_OF_CYCLES_FOR_MODE_4 = 1;

        /// <summary>
        /// TARGET_PRESSURE_MBAR_MODE_4 Default
        /// </summary>
        public const int TARGET_PRESSURE_MBAR_MODE_4 = 350;

        /// <summary>
        /// ON_TIME_SECONDS_MODE_4 Default
        /// </summary>
        public const int ON_TIME_SECONDS_MODE_4 = 20;

        /// <summary>
        /// OFF_TIME_SECONDS_MODE_4 Default
        /// </summary>
        public const int OFF_TIME_SECONDS_MODE_4 = 3;

    }
}
