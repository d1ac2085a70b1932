/*
 * Declares vertical and horizontal orientations; Vertical is zero, so an unset value means
 * Vertical.
 */
namespace CALLAREL.Wpf.Controls
{
    public enum MeasurePointSelectionControlOrientation
    {
        Vertical,
        Horizontal
    }
}
