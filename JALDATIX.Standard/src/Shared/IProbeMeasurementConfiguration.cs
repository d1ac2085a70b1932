namespace JALDATIX
{
    /// <summary>
    /// The settings of a probe measurement: its mode, what it averages and what stops it.
    /// </summary>
    public interface IProbeMeasurementConfiguration
    {
        ProbeMeasurementMode CurrentMeasurementMode { get; set; }
        int NumberValuesForAverage { get; set; }
        int NumberRepetitions { get; set; }
        int MeasuringIntervalSeconds { get; set; }
        double ContinuousSpreadThreshold { get; set; }
        int ContinuousTimeThresholdSeconds { get; set; }
        StopEventType StopEvent { get; set; }
        double AcceptedMeasurementTolerance { get; set; }
    }
}
