namespace CALLAREL.DataModel.Definitions.Extensions
{
    /// <summary>
    /// Formats and names the data exports share.
    /// </summary>
    public static class ApplicationDefinitions
    {
        /// <summary>
        /// Date and time in CSV exports, written and read in UTC with the invariant culture.
        /// </summary>
        public const string CsvDateTimeFormat = "yyyy-MM-dd HH:mm:ss";

        /// <summary>
        /// Prefix of the image files of imported products.
        /// </summary>
        public const string ProductFilePrefix = "product";
    }
}
