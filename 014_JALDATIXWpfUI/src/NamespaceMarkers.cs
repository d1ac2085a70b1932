namespace JALDATIX.Wpf.UI.Primitives
{
    // Imported by CALLAREL.Wpf's ShowProductReportGroupsDialog and SelectMeasurePointsDialogView; nothing in it is used.
    internal static class NamespaceMarker { }
}

namespace JALDATIX.Wpf.UI.Picker.Helpers
{
    // Imported by CALLAREL.Wpf's ProductOverViewControl; nothing in it is used.
    internal static class NamespaceMarker { }
}

namespace JALDATIX.Wpf.UI.Classes
{
    // Imported by this assembly's ReportPageCreatorDialogView; nothing in it is used.
    internal static class NamespaceMarker { }
}
