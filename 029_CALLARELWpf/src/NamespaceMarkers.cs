namespace CALLAREL.Wpf.Base
{
    // Imported by Setup; nothing in it is used.
    internal static class NamespaceMarker { }
}

namespace CALLAREL.Wpf.Controls.Dialogs.Base
{
    // Imported by ProductOverViewControl; nothing in it is used.
    internal static class NamespaceMarker { }
}

namespace CALLAREL.Wpf.Controls.Dialogs.ContentControls
{
    // Imported by ProductOverViewControl; nothing in it is used.
    internal static class NamespaceMarker { }
}

namespace CALLAREL.Wpf.Converter.UIConverter
{
    // Aliased by ProductOverViewControl; nothing in it is used.
    internal static class NamespaceMarker { }
}
