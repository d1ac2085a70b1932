/*
 * Draws plain PNG page images into a temp folder, passes them to PdfCreator, and reads the
 * finished PDF back with PdfSharp to check each page's size in points.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using JALDATIX.Wpf.Documents.Pdf;
using PdfSharp.Pdf.IO;
using Xunit;

public class PdfCreatorTests : IDisposable
{
    private readonly string _folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

    public PdfCreatorTests() => Directory.CreateDirectory(_folder);

    public void Dispose() => Directory.Delete(_folder, true);

    private string PageImage(string name, int width, int height)
    {
        var path = Path.Combine(_folder, name);
        using (var bitmap = new Bitmap(width, height))
        {
            using (var graphics = Graphics.FromImage(bitmap))
                graphics.Clear(Color.SteelBlue);
            bitmap.Save(path, ImageFormat.Png);
        }
        return path;
    }

    [Fact]
    public void EachImageBecomesAnA4WidePageAsHighAsItsAspectRatio()
    {
        var pdfPath = Path.Combine(_folder, "report.pdf");

        new PdfCreator().CreatePdf(new[] { PageImage("1.png", 1400, 2071), PageImage("2.png", 700, 350) }, pdfPath);

        // Import mode opens the file for reading page data only.
        using var document = PdfReader.Open(pdfPath, PdfDocumentOpenMode.Import);
        Assert.Equal(2, document.PageCount);
        Assert.Equal(595, document.Pages[0].Width.Point, 1);
        // The height scales the 595-point width by height/width; for the 700x350 image this gives
        // 595 * 0.5 = 297.5, as asserted below.
        Assert.Equal(595 * 2071 / 1400.0, document.Pages[0].Height.Point, 1);
        Assert.Equal(297.5, document.Pages[1].Height.Point, 1);
    }
}
