namespace JALDATIX.Wpf.UI.Mvx.Behaviors
{
    // Imported by this assembly's windows; nothing in it is used.
    internal static class NamespaceMarker { }
}

namespace JALDATIX.Wpf.UI.Mvx.Services.Abstractions
{
    // Imported by CALLAREL.Wpf's Setup; nothing in it is used.
    internal static class NamespaceMarker { }
}
