/*
 * Marks a scale position as low, middle or high; Low is the default value 0.
 */
namespace CALLAREL.DataModel.Definitions.Enums
{
    public enum IdealInterpretationPosition
    {
        Low,
        Mid,
        High
    }
}
