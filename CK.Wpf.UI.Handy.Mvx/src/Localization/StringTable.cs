namespace Localization
{
    /// <summary>
    /// The texts of the dialog service.
    /// </summary>
    internal static class StringTable
    {
        /// <summary>
        /// The token of the window that shows the busy dialog (set with Dialog.Token).
        /// </summary>
        internal static string GetText6() => "MainWindowToken";
    }
}
