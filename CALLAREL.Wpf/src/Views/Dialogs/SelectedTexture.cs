/*
 * Declares four texture choices in order Raw, Pseudo1, Pseudo2, Pseudo3; Raw is zero and the
 * default.
 */
namespace CALLAREL.Wpf.Views.Dialogs
{
    public enum SelectedTexture
    {
        Raw,
        Pseudo1,
        Pseudo2,
        Pseudo3
    }
}
