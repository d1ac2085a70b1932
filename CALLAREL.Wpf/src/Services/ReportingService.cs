/*
 * Turns report containers into a PDF. On the WPF dispatcher, the factory builds one control per
 * container, and a page dialog is shown again and again, each time laying out the remaining
 * controls into one page image. The images are saved as PNG files in the temporary directory,
 * passed in order to the PDF creator, then deleted. PrintPdf hands a finished file to the shell's
 * print action.
 */
using System.Diagnostics;
using System.IO;
using System.Drawing.Imaging;
using System.Windows;
using JALDATIX.Standard.Reporting;
using JALDATIX.Standard.Services;
using JALDATIX.Wpf.Documents.Helpers;
using JALDATIX.Wpf.Documents.Pdf;
using JALDATIX.Wpf.UI.Reporting;

namespace CALLAREL.Wpf.Services
{
    /// <summary>
    /// Renders the report sections, each as the control the factory makes for it, onto pages of
    /// the options' size, and writes the page images into a PDF.
    /// </summary>
    public class ReportingService : IReportingService
    {
        private readonly PdfCreator _pdfCreator;
        private readonly Func<ReportContainerBase, FrameworkElement> _controlFactory;
        private readonly ReportingOptions _options;

        public ReportingService(PdfCreator pdfCreator, Func<ReportContainerBase, FrameworkElement> controlFactory, ReportingOptions options)
        {
            _pdfCreator = pdfCreator;
            _controlFactory = controlFactory;
            _options = options;
        }

        /// <summary>
        /// Runs on the UI thread because it builds controls and shows dialogs; the task ends when
        /// the PDF is written or fails.
        /// </summary>
        public Task CreatePdfAsync(IEnumerable<ReportContainerBase> containers, string filePath)
            => Application.Current.Dispatcher.InvokeAsync(() => CreatePdf(containers, filePath)).Task;

        /// <summary>
        /// Each page takes the controls that still fit; the page images are removed afterwards.
        /// </summary>
        private void CreatePdf(IEnumerable<ReportContainerBase> containers, string filePath)
        {
            var controls = containers.Select(_controlFactory).ToList();
            var pageFiles = new List<string>();
            try
            {
                while (controls.Any())
                {
                    // Page numbers start at 1: before the first page is saved, the count is 0.
                    var page = new ReportPageCreatorDialogView(controls, _options.PageSize.Width, _options.PageSize.Height, _options.ElementMargin, pageFiles.Count + 1);
                    page.ShowDialog();
                    var pageFile = Path.Combine(_options.TempDirectory, $"{Guid.NewGuid()}.png");
                    page.ResultImage.Save(pageFile, ImageFormat.Png);
                    page.ResultImage.Dispose();
                    pageFiles.Add(pageFile);
                    // Controls placed on this page are dropped; the rest go to the next page.
                    controls = controls.Except(page.UsedControls).ToList();
                }
                _pdfCreator.CreatePdf(pageFiles, filePath);
            }
            finally
            {
                // Runs even when creation fails, so no page image is left behind.
                pageFiles.ForEach(File.Delete);
            }
        }

        public void PrintPdf(string filePath)
        {
            Process.Start(new ProcessStartInfo(filePath) { Verb = "print", UseShellExecute = true, CreateNoWindow = true });
        }
    }
}
