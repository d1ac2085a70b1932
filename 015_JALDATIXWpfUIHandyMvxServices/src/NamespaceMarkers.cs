namespace JALDATIX.Wpf.UI.Handy.Mvx.Commands
{
    // Imported by CALLAREL.Wpf's Setup; nothing in it is used.
    internal static class NamespaceMarker { }
}

namespace JALDATIX.Wpf.UI.Handy.Mvx.UI
{
    // Imported by CALLAREL.Wpf's SelectionDialogView; nothing in it is used.
    internal static class NamespaceMarker { }
}
