/*
 * Declares two product presentations; Full is pinned to zero, so it is the default value.
 */
namespace CALLAREL.Wpf.Controls
{
    public enum ProductPresentation
    {
        Full = 0,
        CustomerFriendly, 
    }
}
