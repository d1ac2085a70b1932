// Stand-in for MvvmCross (core): namespaces that callers import without using any type from them.
namespace MvvmCross.Binding.Attributes
{
    // Imported by CALLAREL.Standard's BrandFormDialogViewModel; nothing in it is used.
    internal static class NamespaceMarker { }
}

namespace MvvmCross.Controls
{
    // Imported by CK.Wpf.UI.Mvx's MvxMetroWindow<T>; nothing in it is used.
    internal static class NamespaceMarker { }
}
