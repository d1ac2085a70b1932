/*
 * Pen states, where Unknown is 0 and is therefore the default value of the enum.
 */
namespace JALDATIX
{
    public enum TopiPenStatus
    {
        Unknown = 0,
        Connecting = 1,
        MeasurementStarted = 2,
        Standby = 3
    }
}
