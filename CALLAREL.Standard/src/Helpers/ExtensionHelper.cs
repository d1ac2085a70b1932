namespace CALLAREL.Standard.Helpers
{
    /// <summary>
    /// File extensions of the files the program writes.
    /// </summary>
    public static class ExtensionHelper
    {
        public const string PdfExtension = ".pdf";

        /// <summary>
        /// The file dialog filter pattern of PDF files.
        /// </summary>
        public const string Pdf = "*" + PdfExtension;
    }
}
