namespace JALDATIX
{
    /// <summary>
    /// How a probe measures: one value per trigger, continuously, or not at all. The other names
    /// are the probes' own words for the same two ways.
    /// </summary>
    public enum ProbeMeasurementMode
    {
        Single,
        Continuous,
        Stopped,
        Discrete = Single,
        Spontaneous = Single,
        Sample = Single,
        Default = Single,
        M1 = Single,
        Random = Continuous,
        Complete = Continuous,
        RAPID_MEASUREMENT = Continuous,
        AVERAGING = Continuous,
        Cutometer = Continuous,
        M3 = Continuous,
    }
}
