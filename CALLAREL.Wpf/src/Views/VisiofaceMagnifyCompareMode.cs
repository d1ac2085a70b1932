/*
 * Declares three magnify compare modes; Overlay is zero, so it is the default value.
 */
namespace CALLAREL.Wpf.Views
{
    public enum VisiofaceMagnifyCompareMode
    {
        Overlay,
        SideBySide,
        All
    }
}
