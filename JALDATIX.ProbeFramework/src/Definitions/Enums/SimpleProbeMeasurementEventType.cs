/*
 * Distinguishes a single measurement event from the start and end of continuous measurement.
 */
namespace JALDATIX.ProbeFramework.Definitions.Enums
{
    public enum SimpleProbeMeasurementEventType
    {
        Undefined,
        Measurement,
        ContinuousMeasurementStarted,
        ContinuousMeasurementEnded
    }
}
