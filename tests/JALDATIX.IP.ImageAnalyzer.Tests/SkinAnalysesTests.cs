/*
 * Runs the skin-analysis classes on small drawn bitmaps whose results are known in advance. Draw
 * builds each 24-bit image by clearing to a background and applying an optional drawing action.
 * Most analyses take a source bitmap and an optional mask, in which white marks pixels to measure
 * and black marks pixels to skip. A mask of a different size is rejected in the constructor, and a
 * null mask means the whole image. Each test builds an analysis, calls Calculate and then checks
 * its output fields or bitmaps.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.Linq;
using System.Threading;
using Xunit;

namespace JALDATIX.IP.ImageAnalyzer.Tests
{
    public class SkinAnalysesTests
    {
        /// <summary>
        /// A light skin tone used as background, so that the darker spots and the blue area stand
        /// out from it.
        /// </summary>
        private static readonly Color Skin = Color.FromArgb(205, 160, 140);

        /// <summary>
        /// The Graphics is disposed before returning, so all drawing is done; the caller owns and
        /// disposes the bitmap.
        /// </summary>
        private static Bitmap Draw(int width, int height, Color background, Action<Graphics> draw = null)
        {
            var bitmap = new Bitmap(width, height, PixelFormat.Format24bppRgb);
            using (var g = Graphics.FromImage(bitmap))
            {
                g.Clear(background);
                draw?.Invoke(g);
            }
            return bitmap;
        }

        [Fact]
        public void BlobDetect_FindsTheDrawnDarkSpots()
        {
            var dark = new SolidBrush(Color.FromArgb(110, 70, 60));
            using (var bitmap = Draw(90, 60, Skin, g =>
            {
                g.FillRectangle(dark, 10, 10, 6, 6);
                g.FillRectangle(dark, 40, 20, 8, 8);
                g.FillRectangle(dark, 70, 40, 10, 10);
            }))
            {
                // The spots of 6, 8 and 10 pixels give contour areas of 60, 96 and 140. All three
                // fall between AreaMin 10 and AreaMax 1000, so none is filtered out.
                var parameters = new AnalysisParams { AreaCheck = true, AreaMin = 10, AreaMax = 1000, BlurKernelSize = 0, ShadeCorrectionKernelSize = 31, ThresholdKernelSize = 10 };
                var detect = new BlobDetect(parameters, bitmap, null);

                detect.Calculate();

                // Each spot is a hole of the thresholded skin; its contour runs on the skin pixels
                // around it (the spot grown by one pixel, less the four corners).
                Assert.Equal(new[] { 8 * 8 - 4, 10 * 10 - 4, 12 * 12 - 4 }, detect.BlobList.Select(b => b.PixelArea).OrderBy(a => a).ToArray());
                // Each spot is far darker than the skin, so every blob's DeltaE is expected above
                // 10.
                Assert.All(detect.BlobList, b => Assert.True(b.DeltaE > 10));
                Assert.Equal(bitmap.Size, detect.DrawContours(1, Color.Yellow).Size);
            }
        }

        [Fact]
        public void AnalysesRefuseAMaskOfAnotherSize()
        {
            using (var bitmap = Draw(20, 20, Skin))
            using (var mask = Draw(10, 20, Color.White))
            {
                // The 10x20 mask does not match the 20x20 bitmap, so each constructor is expected
                // to throw before any calculation.
                Assert.Throws<ArgumentException>(() => new BlobDetect(new AnalysisParams(), bitmap, mask));
                Assert.Throws<ArgumentException>(() => new ColorImage(bitmap, mask));
                Assert.Throws<ArgumentException>(() => new RednessImage(bitmap, mask));
                Assert.Throws<ArgumentException>(() => new Uniformity(bitmap, mask));
            }
        }

        [Fact]
        public void ColorImage_GivesTheLabAndItaOfAFlatColourInAnyCulture()
        {
            var culture = Thread.CurrentThread.CurrentCulture;
            // de-DE writes decimals with a comma, so the results must not depend on
            // culture-sensitive number formatting. The finally block restores the thread's culture
            // for other tests.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                using (var bitmap = Draw(10, 10, Color.FromArgb(255, 0, 0)))
                using (var mask = Draw(10, 10, Color.White))
                {
                    new ColorImage(bitmap, mask).Calculate(out double l, out double a, out double b, out double ita);

                    // sRGB red under D65: L* 53.24, a* 80.09, b* 67.20; ITA = atan((L* - 50) / b*).
                    Assert.Equal(53.24, l, 1);
                    // a* and b* are compared to whole numbers only, L* to one decimal.
                    Assert.Equal(80.09, a, 0);
                    Assert.Equal(67.20, b, 0);
                    // ITA is recomputed from the returned L* and b*: atan(3.24 / 67.2) ≈ 2.76°.
                    Assert.Equal(Math.Atan((l - 50) / b) * 180 / Math.PI, ita, 1);
                }
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void ColorImage_WithoutAMaskTakesTheWholeImage()
        {
            using (var bitmap = Draw(10, 10, Color.FromArgb(255, 0, 0)))
            {
                // With no mask, every pixel counts, so the result equals the full-white-mask case
                // above.
                new ColorImage(bitmap, null).Calculate(out double l, out double a, out double b, out double ita);

                Assert.Equal(53.24, l, 1);
            }
        }

        [Fact]
        public void ColorImage_WithAnEmptyMaskGivesTheLightnessOfBlack()
        {
            using (var bitmap = Draw(10, 10, Color.FromArgb(255, 0, 0)))
            using (var mask = Draw(10, 10, Color.Black))
            {
                // A black mask selects no pixel, and the lightness is then expected to be 0.
                new ColorImage(bitmap, mask).Calculate(out double l, out double a, out double b, out double ita);

                Assert.Equal(0, l, 1);
            }
        }

        [Fact]
        public void RednessImage_MarksTheColouredPatchAndAveragesItsRed()
        {
            // A grey 128 background with a 10x10 patch of (200, 60, 60) at (5, 5).
            using (var bitmap = Draw(20, 20, Color.FromArgb(128, 128, 128), g => g.FillRectangle(new SolidBrush(Color.FromArgb(200, 60, 60)), 5, 5, 10, 10)))
            {
                var redness = new RednessImage(bitmap, null);

                redness.Calculate(out Bitmap marked);

                // The average equals the patch's red of 200. In the marked output the patch turns
                // grey 200, while the background pixel at (1, 1) keeps 128.
                Assert.Equal(200, redness.averageRedness);
                Assert.Equal(Color.FromArgb(200, 200, 200).ToArgb(), marked.GetPixel(10, 10).ToArgb());
                Assert.Equal(Color.FromArgb(128, 128, 128).ToArgb(), marked.GetPixel(1, 1).ToArgb());
            }
        }

        [Fact]
        public void SkinContrastImage_RaisesTheContrastOfCloseTones()
        {
            // The two halves differ by 10 per channel, so their channel sums are 380 and 410, a
            // gap of 30.
            using (var bitmap = Draw(40, 20, Color.FromArgb(150, 120, 110), g => g.FillRectangle(new SolidBrush(Color.FromArgb(160, 130, 120)), 20, 0, 20, 20)))
            {
                new SkinContrastImage().Calculate(bitmap, out Bitmap result);

                Func<Bitmap, int, int> grey = (b, x) => { var c = b.GetPixel(x, 10); return c.R + c.G + c.B; };
                // After the contrast step the gap must be more than three times the original,
                // above 90.
                Assert.True(grey(result, 35) - grey(result, 5) > 3 * (grey(bitmap, 35) - grey(bitmap, 5)));
            }
        }

        [Fact]
        public void Uniformity_RanksAFlatImageAboveANoisyOne()
        {
            // A fixed seed keeps the noise the same on each run, so the expected range of 20 to 40
            // stays stable.
            var random = new Random(2);
            using (var flat = Draw(20, 20, Skin))
            using (var noisy = Draw(20, 20, Skin))
            using (var mask = Draw(20, 20, Color.White))
            {
                for (int x = 0; x < 20; x++)
                    for (int y = 0; y < 20; y++)
                        noisy.SetPixel(x, y, Color.FromArgb(random.Next(150, 250), random.Next(110, 210), random.Next(90, 190)));

                var flatUniformity = new Uniformity(flat, mask);
                flatUniformity.Calculate();
                var noisyUniformity = new Uniformity(noisy, mask);
                noisyUniformity.Calculate();

                // A flat image has a histogram spread of 0. The all-white 20x20 mask counts 400
                // pixels.
                Assert.Equal(0, flatUniformity.HistogramSD, 6);
                Assert.InRange(noisyUniformity.HistogramSD, 20, 40);
                Assert.Equal(400, noisyUniformity.countMaskPixel);
            }
        }

        [Fact]
        public void SkinDetect_SeparatesSkinFromABlueArea()
        {
            using (var bitmap = Draw(80, 40, Skin, g => g.FillRectangle(Brushes.Blue, 40, 0, 40, 40)))
            {
                // The rectangle covers x 5 to 24 and y 5 to 34, wholly inside the skin half. Skin
                // pixels are expected to keep their colour and blue ones to turn white.
                var result = new SkinDetect(new Rectangle(5, 5, 20, 30)).Calculate(bitmap);

                Assert.Equal(Skin.ToArgb(), result.GetPixel(5, 20).ToArgb());
                Assert.Equal(Color.White.ToArgb(), result.GetPixel(75, 20).ToArgb());
            }
        }

        [Fact]
        public void Mask_KeepsBrushAreasInsideTheCurves()
        {
            using (var brush = Draw(20, 20, Color.Black, g => g.FillRectangle(Brushes.White, 0, 0, 10, 20)))
            {
                // The brush is white on the left half. The expected pixels show (5, 5), brushed
                // and inside the curve, as black. (15, 5), unbrushed and inside the curve, is
                // white. (15, 15), in the lower half, is black.
                var curve = new List<PointF> { new PointF(0, 0), new PointF(1, 0), new PointF(1, 0.5f), new PointF(0, 0.5f) };

                var mask = new Mask().Apply(brush, new List<List<PointF>> { curve });

                Assert.Equal(Color.Black.ToArgb(), mask.GetPixel(5, 5).ToArgb());
                Assert.Equal(Color.White.ToArgb(), mask.GetPixel(15, 5).ToArgb());
                Assert.Equal(Color.Black.ToArgb(), mask.GetPixel(15, 15).ToArgb());
            }
        }

        [Fact]
        public void ManualBlobSelector_MeasuresTheSelectedSpot()
        {
            using (var bitmap = Draw(60, 60, Skin, g => g.FillRectangle(new SolidBrush(Color.FromArgb(120, 80, 60)), 20, 20, 10, 10)))
            using (var selector = new ManualBlobSelector(bitmap))
            {
                // The polygon runs through the corner pixels of the spot drawn at 20..29, so its
                // sides are 9 long and its area is 9 × 9 = 81.
                var curve = new[] { new Point(20, 20), new Point(29, 20), new Point(29, 29), new Point(20, 29) };

                selector.BlobSelection(new[] { curve }, out List<Blob> blobs);

                var spot = Assert.Single(blobs);
                Assert.Equal(81, spot.Area, 0);
                // The mean colour is exactly the fill colour, so only spot pixels are averaged.
                Assert.Equal(Color.FromArgb(120, 80, 60).ToArgb(), spot.MeanBlobRGB.ToArgb());
                Assert.True(spot.DeltaE > 10);
            }
        }

        [Fact]
        public void ManualBlobSelector_CountsTheTopValueInTheSpotsHistogram()
        {
            using (var bitmap = Draw(60, 60, Skin, g => g.FillRectangle(Brushes.White, 20, 20, 10, 10)))
            using (var selector = new ManualBlobSelector(bitmap))
            {
                var curve = new[] { new Point(20, 20), new Point(29, 20), new Point(29, 29), new Point(20, 29) };

                // Bin 255 of the white spot's histogram is expected to hold the whole fraction 1.
                selector.BlobSelection(new[] { curve }, out List<Blob> blobs);

                // Every pixel of the white spot has the value 255 in each channel.
                Assert.Equal(1f, Assert.Single(blobs).HistogrammValues[255], 3);
            }
        }
    }
}
