/*
 * Declares horizontal and vertical overlay modes; Horizontal is zero, so it is the default.
 */
namespace CALLAREL.Wpf.Views
{
    public enum VisiofaceMagnifyOverlayMode
    {
        Horizontal,
        Vertical
    }
}
