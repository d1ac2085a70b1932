/*
 * Settings error raised when the last active analysis would be deactivated.
 */
namespace CALLAREL.Standard.Definitions.Enums
{
    public enum SettingsError
    {
        CannotDeactivateLastAnalysis
    }
}
