/*
 * Declares three magnify image types; Raw is zero, so it is the default value.
 */
namespace CALLAREL.Wpf.Views
{
    public enum VisiofaceMagnifyImageType
    {
        Raw,
        UV,
        Redness
    }
}
