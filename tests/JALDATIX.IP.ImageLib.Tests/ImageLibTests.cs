/*
 * Checks filters of the image library on drawn bitmaps with known results. Spots and
 * BlobsDetection find blobs and return an outlined image of the same size. HistoSpread must not
 * overflow on a large image. Scale has to keep corner colours at the new size. A channel is
 * extracted to 8-bit grey and then thresholded. A Gaussian blurs a one-row impulse. Row and Values
 * let one-row results be compared as integer arrays.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using JALDATIX.IP.ImageLib.Enums;
using JALDATIX.IP.ImageLib.Filter.Binarize;
using JALDATIX.IP.ImageLib.Filter.Color;
using JALDATIX.IP.ImageLib.Filter.Smoothing;
using JALDATIX.IP.ImageLib.Filter.Transform;
using JALDATIX.IP.ImageLib.Packs;
using Xunit;

namespace JALDATIX.IP.ImageLib.Tests
{
    public class ImageLibTests
    {
        /// <summary>
        /// A one-pixel-high bitmap turns each filter result into a short list of values.
        /// </summary>
        private static Bitmap Row(params Color[] pixels)
        {
            var bitmap = new Bitmap(pixels.Length, 1, PixelFormat.Format24bppRgb);
            for (int x = 0; x < pixels.Length; x++)
                bitmap.SetPixel(x, 0, pixels[x]);
            return bitmap;
        }

        /// <summary>
        /// Reads only the red channel of each column, which for the grey outputs of these tests is
        /// the grey value.
        /// </summary>
        private static int[] Values(Bitmap bitmap) => Enumerable.Range(0, bitmap.Width).Select(x => (int)bitmap.GetPixel(x, 0).R).ToArray();

        [Fact]
        public void Spots_FindsTheDarkSpotsWithTheirSize()
        {
            using (var bitmap = new Bitmap(640, 480, PixelFormat.Format24bppRgb))
            {
                using (var g = Graphics.FromImage(bitmap))
                {
                    g.Clear(Color.FromArgb(225, 175, 150));
                    g.FillEllipse(new SolidBrush(Color.FromArgb(160, 110, 80)), 100, 100, 120, 120);
                    g.FillEllipse(new SolidBrush(Color.FromArgb(160, 110, 80)), 380, 200, 140, 140);
                }
                var spots = new Spots(22);

                using (var outlined = spots.Apply(bitmap))
                {
                    Assert.Equal(bitmap.Size, outlined.Size);
                    // Drawn discs of radius 60 and 70 hold about 11300 and 15400 pixels.
                    var sizes = spots.BlobList.Select(b => b.PixelCount).OrderBy(c => c).ToArray();
                    // Exactly two spots are expected. The ranges allow for the drawn discs' edges
                    // and the detector's borders.
                    Assert.Equal(2, sizes.Length);
                    Assert.InRange(sizes[0], 10200, 13500);
                    Assert.InRange(sizes[1], 13900, 18000);
                }
            }
        }

        [Fact]
        public void BlobsDetection_WithoutParameterUsesTheDefaults()
        {
            using (var bitmap = new Bitmap(64, 64, PixelFormat.Format24bppRgb))
            {
                using (var g = Graphics.FromImage(bitmap))
                {
                    g.Clear(Color.White);
                    g.FillEllipse(Brushes.Black, 16, 16, 32, 32);
                }
                // A null argument is expected to fall back to default settings, and BlobList is
                // still filled.
                var detection = new BlobsDetection(null);

                using (var outlined = detection.Apply(bitmap))
                {
                    Assert.Equal(bitmap.Size, outlined.Size);
                    Assert.NotNull(detection.BlobList);
                }
            }
        }

        [Fact]
        public void HistoSpread_OfALargeBlackImageAboutWhiteIs255()
        {
            // The sum 40000 × 65025 = 2 601 000 000 is about 1.21 × int.MaxValue, so the expected
            // 255 needs an accumulator wider than int.
            using (var bitmap = new Bitmap(200, 200, PixelFormat.Format24bppRgb))
            {
                // 40000 pixels at 255 from the mean: 40000 * 255² exceeds int.
                Assert.Equal(255, Imaging.HistoSpread(bitmap, new Rectangle(0, 0, 200, 200), 0, 255), 6);
            }
        }

        [Fact]
        public void Scale_GivesTheRequestedSizeAndKeepsTheCorners()
        {
            using (var bitmap = new Bitmap(40, 30, PixelFormat.Format24bppRgb))
            {
                using (var g = Graphics.FromImage(bitmap))
                {
                    g.Clear(Color.White);
                    g.FillRectangle(Brushes.Red, 0, 0, 10, 10);
                    g.FillRectangle(Brushes.Lime, 30, 20, 10, 10);
                }

                // 40x30 is shrunk to 13x10. The red block must still fill (0, 0), the lime block
                // (12, 9), and the white area the top-right corner.
                using (var scaled = new Scale(13, 10).Apply(bitmap))
                {
                    Assert.Equal(new Size(13, 10), scaled.Size);
                    Assert.Equal(Color.Red.ToArgb(), scaled.GetPixel(0, 0).ToArgb());
                    Assert.Equal(Color.Lime.ToArgb(), scaled.GetPixel(12, 9).ToArgb());
                    Assert.Equal(Color.White.ToArgb(), scaled.GetPixel(12, 0).ToArgb());
                }
            }
        }

        [Fact]
        public void GreyComponentThenThreshold_BinarisesTheChosenChannel()
        {
            // Green and blue vary between the pixels, so the grey output must follow red alone.
            // With a threshold of 22, the values 10 and 21 become 0, while 22 and 200 become 255.
            using (var bitmap = Row(Color.FromArgb(10, 200, 0), Color.FromArgb(21, 0, 0), Color.FromArgb(22, 0, 255), Color.FromArgb(200, 0, 0)))
            using (var red = new GrayScaleByComponent(ColorComponent.Red_Hue_Farbton).Apply(bitmap))
            using (var binary = new Treshold(22, FilterWorkPlace.CreateNewBitmap).Apply(red))
            {
                // The grey result is an 8-bit indexed bitmap, the input that Treshold gets here.
                Assert.Equal(PixelFormat.Format8bppIndexed, red.PixelFormat);
                Assert.Equal(new[] { 10, 21, 22, 200 }, Values(red));
                Assert.Equal(new[] { 0, 0, 255, 255 }, Values(binary));
            }
        }

        [Fact]
        public void Gaussian_SpreadsAnImpulseSymmetrically()
        {
            // The weights exp(−d²/2) for d = 0..3 are 1, 0.607, 0.135 and 0.011, which sum to
            // 2.506 over both sides. Times 255 they give 101.8, 61.7, 13.8 and 1.1, which round to
            // the expected 102, 62, 14 and 1.
            using (var bitmap = Row(Color.Black, Color.Black, Color.Black, Color.White, Color.Black, Color.Black, Color.Black))
            using (var grey = new GrayScaleByComponent(ColorComponent.Red_Hue_Farbton).Apply(bitmap))
            using (var blurred = new Gaussian(3).Apply(grey))
            {
                // Kernel exp(-d²/2σ²) with σ = radius / 3 = 1, normalised over d = -3..3.
                Assert.Equal(new[] { 1, 14, 62, 102, 62, 14, 1 }, Values(blurred));
            }
        }
    }
}
