using System.ComponentModel.DataAnnotations;

namespace JALDATIX.ProbeFramework.Definitions.Enums
{
    /// <summary>
    /// Indicates all available probe types.
    /// </summary>
    public enum ProbeDetect
    {
        /// <summary>
        /// Members have no explicit values, so CL400 is 0 and each following member is one higher.
        /// Inserting or reordering members changes the number of every member after that point.
        /// </summary>
        CL400,
        CL440,
        CM825,
        FR700,
        GL200,
        IDM800,
        MB560,
        MPA580,
        MX18,
        PH905,
        Reviscometer,
        RTH100,
        SM815,
        ST500,
        TM300,
        TM330T,
        TMHex,
        TMNano,
        TMPS,
        VT310,
        /// <summary>
        /// This member comes after the alphabetical run so that the members above keep their
        /// numbers. Its value is 20.
        /// </summary>
        CTMini
    }

    /// <summary>
    /// Defines the values for advanced ProbeMeasurementEventType (used for Cutometer and Tewameter)
    /// </summary>
    public enum AdvancedProbeMeasurementEventType
    {
        /// <summary>
        /// Invalid type
        /// </summary>
        Undefined,
        /// <summary>
        /// Happens when a measurement is started with the probe
        /// </summary>
        MeasurementStarted,
        /// <summary>
        /// The measurement tick differs for each probe. 
        /// </summary>
        MeasurementTick,
        /// <summary>
        /// Happens when stopping the measurement using probe
        /// </summary>
        MeasurementEnded
    }

    /// <summary>
    /// Used to define enum values for different units.
    /// </summary>
    public enum MeasurementValueUnit
    {
        /// <summary>
        /// No explicit unit.
        /// </summary>
        [Display(Description = "")]
        None = 0,
        /// <summary>Percentual unit</summary>
        [Display(Description = "%")]
        Percent,
        /// <summary>Millimeter unit</summary>
        [Display(Description = "mm")]
        Millimeter,
        /// <summary>Millibar unit</summary>
        [Display(Description = "mbar")]
        Millibar
    }

    /// <summary>
    /// Defines the configuration properties of a measurement.
    /// </summary>
    public enum MeasurementConfigurationPropertyType
    {
        /// <summary>
        /// Either <see cref="ProbeMeasurementMode.Discrete"/> or <see cref="ProbeMeasurementMode.Continuous"/>.
        /// </summary>
        CurrentMeasurementMode = 0,
        /// <summary>
        /// Affects <see cref="ProbeMeasurementMode.Continuous"/> and <see cref="ProbeMeasurementMode.Discrete"/> Mode.
        /// <br></br>
        /// In <see cref="ProbeMeasurementMode.Continuous"/> Mode, defines the seconds of slot duration after which a measurement is finished. 
        /// In most cases it will override <see cref="NumberValuesForAverage"/> which is why these are named MeasuringInterval and not MeasuringValueCount.
        /// In <see cref="ProbeMeasurementMode.Discrete"/> Mode, defines the time to hold the sensor on the skin surface (in seconds).
        /// </summary>
        MeasuringInterval = 1,
        /// <summary>
        /// In <see cref="ProbeMeasurementMode.Continuous"/> Mode, defines the amount of values per datapoint that are to be calculated and returned.
        /// If <see cref="MeasuringInterval"/> passes before this value is reached, then a datapoint will be returned early.
        /// </summary>
        NumberValuesForAverage = 2,
        /// <summary>
        /// Defines the amount of repetitions. Each repetition returns its own datapoint(s).
        /// Only in <see cref="ProbeMeasurementMode.Discrete"/> Mode.
        /// </summary>
        NumberRepetitions = 3,
        /// <summary>
        /// Defines the upper limit (in percentual difference) between the highest and lowest value in a single datapoint.      
        /// After this threshold is reached, a datapoint will be returned early even if <see cref="NumberValuesForAverage"/> or <see cref="MeasuringInterval"/> are not reached.
        /// </summary>
        ContinuousSpreadThreshold = 4,
        /// <summary>
        /// Time threshold used in <see cref="ProbeMeasurementMode.Continuous"/> Mode.
        /// </summary>
        ContinuousTimeThreshold = 5,
        /// <summary>
        /// Used in <see cref="ProbeMeasurementMode.Continuous"/> Mode.
        /// </summary>
        StopEvent = 6,
        /// <summary>
        /// Defines the upper limit (as percentual decimal value difference) between single data points
        /// before they are accepted.
        /// </summary>
        AcceptedMeasurementTolerance = 7,
        /// <summary>
        /// The explicit numbers run from 0 to 28 without a gap. A new property should take 29 so
        /// that no existing value moves.
        /// </summary>
        CalculateStatisticsOnEachTick = 8,
        /// <summary>
        /// If true, then the datapoints for previous measured values are discarded for<see cref="ProbeMeasurementMode.Continuous"/> Mode only.
        /// </summary>
        OnlyKeepNewestTake = 9,
        /// <summary>
        /// MODE_1. Used in CUTO<see cref="ProbeMeasurementMode.Continuous"/> Mode only.
        /// </summary>
        CutoMode1 = 10,
        /// <summary>
        /// MODE_2. Used in CUTO<see cref="ProbeMeasurementMode.Continuous"/> Mode only.
        /// </summary>
        CutoMode2 = 11,
        /// <summary>
        /// MODE_3. Used in CUTO<see cref="ProbeMeasurementMode.Continuous"/> Mode only.
        /// </summary>
        CutoMode3 = 12,
        /// <summary>
        /// MODE_4. Used in CUTO<see cref="ProbeMeasurementMode.Continuous"/> Mode only.
        /// </summary>
        CutoMode4 = 13,
        /// <summary>
        /// Used in CUTO<see cref="ProbeMeasurementMode.Continuous"/> Mode only.
        /// </summary>
        CutoAutoMode = 14,
        /// <summary>
        /// Tells the Gateway to do something as soon as a reed switch event occurs.
        /// </summary>
        CutoTriggerWithReedswitch = 15,
        /// <summary>
        /// Cutometer measuring head position(1=horizontal, 2=vertical, 3=upside down)
        /// </summary>
        CutoPosition = 16,
        /// <summary>
        /// Delay time before starting measuring or autostart.
        /// </summary>
        CutoMeasurementStartDelay = 17,
        /// <summary>
        /// If true, delay with <see cref="CutoMeasurementStartDelay"/> before doing anything.
        /// </summary>
        CutoIsDelayMeasurementStartActivated = 18,
        /// <summary>
        /// This value is set explicitly like its neighbours, so it stays 19 if members are
        /// reordered.
        /// </summary>
        CutoAutostartMeasurement = 19,
        /// <summary>
        /// Defines how often an active Cutometer measurement should be repeated
        /// </summary>
        CutoNumberOfCycles = 20,
        /// <summary>
        /// Defines the pressure for Cutometer measurements (mBar).
        /// </summary>
        CutoTargetPressure = 21,
        /// <summary>
        /// On Time = Duration
        /// </summary>
        CutoOnTime = 22,
        /// <summary>
        /// Off Time
        /// </summary>
        CutoOffTime = 23,
        /// <summary>
        /// TM330T specific.
        /// <br></br>
        /// Each head (A, B or C) can be set to active / inactive before doing a repetition measurement.
        /// The inactive heads are skipped.
        /// </summary>
        TM330TIsHeadAActive = 24,
        /// <summary>
        /// TM330T specific.
        /// <br></br>
        /// Each head (A, B or C) can be set to active / inactive before doing a repetition measurement.
        /// The inactive heads are skipped.
        /// </summary>
        TM330TIsHeadBActive = 25,
        /// <summary>
        /// TM330T specific.
        /// <br></br>
        /// Each head (A, B or C) can be set to active / inactive before doing a repetition measurement.
        /// The inactive heads are skipped.
        /// </summary>
        TM330TIsHeadCActive = 26,
        /// <summary>
        /// The rotation speed of the Frictiometer. 
        /// <br></br>
        /// Used with 1 and 2 value settings e.g. "5" and "5,5"
        /// </summary>
        FR700RotationSpeed = 27,
        /// <summary>
        /// The measurement delay of the Frictiometer.
        /// <br></br>
        /// In seconds. Minimum is 5.
        /// </summary>
        FR700MeasurementDelay = 28,
    }
}
