namespace JALDATIX.Wpf.Documents.Helpers
{
    /// <summary>
    /// How a report is laid out on its pages. Sizes are in device-independent units (1/96 inch).
    /// </summary>
    public class ReportingOptions
    {
        /// <summary>
        /// Where the page images are kept while the PDF is written.
        /// </summary>
        public string TempDirectory { get; set; }

        public PageSize PageSize { get; set; }

        /// <summary>
        /// The space between two elements of a page.
        /// </summary>
        public int ElementMargin { get; set; }
    }

    public readonly struct PageSize
    {
        public PageSize(int width, int height)
        {
            Width = width;
            Height = height;
        }

        public int Width { get; }

        public int Height { get; }
    }
}
