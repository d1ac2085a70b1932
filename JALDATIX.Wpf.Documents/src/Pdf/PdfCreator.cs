using System.Collections.Generic;
using PdfSharp.Drawing;
using PdfSharp.Pdf;

namespace JALDATIX.Wpf.Documents.Pdf
{
    /// <summary>
    /// Writes page images, such as rendered report pages, into a PDF file: one page per image, A4
    /// wide (595 points) and as high as the image's aspect ratio makes it.
    /// </summary>
    public class PdfCreator
    {
        private const double PageWidthInPoints = 595;

        public void CreatePdf(IEnumerable<string> pageImageFilePaths, string filePath)
        {
            using var document = new PdfDocument();
            foreach (var imageFilePath in pageImageFilePaths)
            {
                using var image = XImage.FromFile(imageFilePath);
                var page = document.AddPage();
                page.Width = XUnit.FromPoint(PageWidthInPoints);
                page.Height = XUnit.FromPoint(PageWidthInPoints * image.PixelHeight / image.PixelWidth);
                using var graphics = XGraphics.FromPdfPage(page);
                graphics.DrawImage(image, 0, 0, page.Width.Point, page.Height.Point);
            }
            document.Save(filePath);
        }
    }
}
