/*
 * How a selection is laid out: stacked or wrapped; Stack is the default value.
 */
namespace CALLAREL.Standard.ViewModels
{
    public enum SelectionStructure
    {
        Stack,
        Wrap
    }
}
