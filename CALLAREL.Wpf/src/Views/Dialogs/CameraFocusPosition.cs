/*
 * Declares Body and Head camera focus positions; Body is zero, so it is the default.
 */
namespace CALLAREL.Wpf.Views.Dialogs
{
    public enum CameraFocusPosition
    {
        Body,
        Head
    }
}
