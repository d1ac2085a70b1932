/*
 * Checks two bitmap extensions. SaveCompressed writes a JPEG with a given quality and file-name
 * prefix into a folder and returns its path. ToBitmap builds a bitmap from tightly packed pixel
 * bytes. The first test works in a temporary folder that its finally block deletes. It checks the
 * reloaded file for size and approximate colours, since JPEG is lossy, and checks that an invalid
 * quality is rejected. The second test uses rows whose byte length is not a multiple of four, so
 * each row must land at its own place in the bitmap.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using JALDATIX.IP.Extensions;
using Xunit;

namespace JALDATIX.IP.Tests
{
    public class BitmapAndWebcamTests
    {
        [Fact]
        public void SaveCompressed_WritesAJpegThatReloadsWithSizeAndColours()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                using (var bitmap = new Bitmap(40, 30, PixelFormat.Format24bppRgb))
                {
                    using (var g = Graphics.FromImage(bitmap))
                    {
                        g.Clear(Color.FromArgb(200, 150, 120));
                        // Navy fills the left half (x < 20); the right half keeps the light tone
                        // (200, 150, 120).
                        g.FillRectangle(Brushes.Navy, 0, 0, 20, 30);
                    }

                    // Quality 90 with the prefix "take"; the returned path is the file that was
                    // written.
                    string path = bitmap.SaveCompressed(90, folder, null, "take");

                    Assert.StartsWith("take", Path.GetFileName(path));
                    Assert.Equal(".jpeg", Path.GetExtension(path));
                    using (var reloaded = new Bitmap(path))
                    {
                        Assert.Equal(bitmap.Size, reloaded.Size);
                        Color right = reloaded.GetPixel(30, 15), left = reloaded.GetPixel(5, 15);
                        // The ranges allow for JPEG loss around the original red 200 and blue 120.
                        Assert.InRange(right.R, 190, 210);
                        Assert.InRange(right.B, 110, 130);
                        // Navy has no red and a blue of 128, so blue must still exceed red by more
                        // than 60 after compression.
                        Assert.True(left.B > left.R + 60);
                    }
                    // A quality of 101 is expected to be rejected with
                    // ArgumentOutOfRangeException.
                    Assert.Throws<ArgumentOutOfRangeException>(() => bitmap.SaveCompressed(101, folder));
                }
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void ToBitmap_OfPackedRowsWhoseLengthIsNoMultipleOfFour_KeepsEachRowInPlace()
        {
            // 5 x 2 pixels at 24 bpp: rows of 15 bytes, the second row all blue.
            var data = new byte[5 * 2 * 3];
            // 24-bit pixels are stored as blue, green, red, so offsets 15, 18, 21, 24 and 27 are
            // the blue bytes of the five second-row pixels.
            for (int i = 15; i < 30; i += 3)
                data[i] = 255;

            // GDI+ pads each 15-byte row to 16 bytes. A single block copy would shift the second
            // row by one byte, so the assertions check that (4, 0) stays black and that both ends
            // of row 1 are blue.
            using (var bitmap = data.ToBitmap(5, 2, PixelFormat.Format24bppRgb))
            {
                Assert.Equal(Color.Black.ToArgb(), bitmap.GetPixel(4, 0).ToArgb());
                Assert.Equal(Color.Blue.ToArgb(), bitmap.GetPixel(0, 1).ToArgb());
                Assert.Equal(Color.Blue.ToArgb(), bitmap.GetPixel(4, 1).ToArgb());
            }
        }
    }
}
