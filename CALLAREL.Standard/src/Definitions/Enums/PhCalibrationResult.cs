/*
 * The two values a pH calibration yields: offset and gain.
 */
namespace CALLAREL.Standard.Definitions.Enums
{
    public enum PhCalibrationResult
    {
        Offset,
        Gain
    }
}
