/*
 * Outcome of a device calibration, with None as the default state.
 */
namespace CALLAREL.DataModel.Definitions.Enums
{
    public enum CalibrationResult
    {
        None,
        Failed,
        Warning,
        Success,
    }
}
