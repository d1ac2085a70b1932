namespace JALDATIX
{
    /// <summary>
    /// What ends a continuous measurement: the user (None), its time or spread threshold, or the
    /// number of repetitions. The other names are the same events under the probes' own words.
    /// </summary>
    public enum StopEventType
    {
        None,
        TimeThreshold,
        SpreadThreshold,
        NUMBER_OF_REPETITIONS_REACHED,
        Spontaneous = None,
        ByMistake = None,
        Spread = SpreadThreshold,
        Complete = NUMBER_OF_REPETITIONS_REACHED,
    }
}
