/*
 * Values 0 to 2, where ReedswitchAndApplication has its own value and is not the bitwise
 * combination of the other two.
 */
namespace JALDATIX
{

    public enum TriggerMode
    {
        Reedswitch = 0,
        Application = 1,
        ReedswitchAndApplication = 2
    }
}
