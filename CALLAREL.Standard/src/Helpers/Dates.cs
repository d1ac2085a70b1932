using System.Globalization;

namespace CALLAREL.Standard.Helpers
{
    /// <summary>
    /// Date parts of the names of report files.
    /// </summary>
    public static class Dates
    {
        /// <summary>
        /// Sortable date and time without characters that file names must not hold.
        /// </summary>
        public const string DateFormatFileName = "yyyy-MM-dd_HH-mm-ss";

        /// <summary>
        /// Today's weekday in the current culture, followed by an underscore, e.g. "Monday_".
        /// </summary>
        public static string GetCustomerTestDateStringWeekDaysName()
        {
            return DateTime.Now.ToString("dddd", CultureInfo.CurrentCulture) + "_";
        }
    }
}
