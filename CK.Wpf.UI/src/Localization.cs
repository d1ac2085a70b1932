/*
 * Supplies one fixed English message for a report control taller than its page.
 */
namespace JALDATIX.Wpf.UI
{
    internal static class Localization
    {
        internal static string ReportPageCreatorDialogViewNoControlStacking => "A report control is higher than the page and cannot be placed on it.";
    }
}
