/*
 * Runs the image analysis classes on small drawn bitmaps whose shapes and colors are known in
 * advance. Draw builds every 24-bit test image. Separate tests cover wrinkle hunting from a seed
 * point with undo, manual blob selection, redness separation, uniformity over a mask, skin
 * detection from a sample rectangle, curve masking and blob classification. Seeded Random
 * instances make the noisy images the same on every run.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using Xunit;

namespace ImageAnalyzer.Tests
{
    public class ImageAnalyzerTests
    {
        /// <summary>
        /// A light skin tone used as the background, so darker shapes drawn on it stand out.
        /// </summary>
        private static readonly Color Skin = Color.FromArgb(205, 160, 140);

        /// <summary>
        /// Builds a 24-bit RGB bitmap filled with the background color. The Graphics is disposed
        /// before the bitmap is returned, and a null draw leaves only the background.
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
        public void WrinkleHunter_FindsTheDrawnLineFromASeedOnIt()
        {
            // The dark bar spans x 10–59 and y 27–32, and the seed (30,30) lies inside it.
            using (var bitmap = Draw(80, 60, Skin, g => g.FillRectangle(new SolidBrush(Color.FromArgb(30, 20, 15)), 10, 27, 50, 6)))
            using (var hunter = new WrinkleHunter(bitmap, 1, Color.Red))
            {
                hunter.Do(new Point(30, 30), out Bitmap result, out List<Blob> blobs);

                var wrinkle = Assert.Single(blobs);
                // The ranges allow about two pixels either way around the drawn bar's left edge of
                // 10, right edge of 60 and height of 6.
                Assert.InRange(wrinkle.BoundingRectangle.Left, 8, 12);
                Assert.InRange(wrinkle.BoundingRectangle.Right, 58, 62);
                Assert.InRange(wrinkle.BoundingRectangle.Height, 4, 8);
                Assert.Equal(bitmap.Size, result.Size);
            }
        }

        [Fact]
        public void WrinkleHunter_UndoLeavesNoOutline()
        {
            using (var bitmap = Draw(80, 60, Skin, g => g.FillRectangle(new SolidBrush(Color.FromArgb(30, 20, 15)), 10, 27, 50, 6)))
            using (var hunter = new WrinkleHunter(bitmap, 1, Color.Red))
            {
                hunter.Do(new Point(30, 30), out _, out _);

                hunter.Undo(out Bitmap result, out List<Blob> blobs);

                Assert.Empty(blobs);
                // Index i walks all 4800 pixels, with i % 80 as x and i / 80 as y. Every pixel
                // must match the source, so no outline remains.
                Assert.All(Enumerable.Range(0, 80 * 60), i => Assert.Equal(bitmap.GetPixel(i % 80, i / 80).ToArgb(), result.GetPixel(i % 80, i / 80).ToArgb()));
            }
        }

        [Fact]
        public void WrinkleHunter_IgnoresASeedOnBrightSkin()
        {
            using (var bitmap = Draw(40, 40, Skin))
            using (var hunter = new WrinkleHunter(bitmap, 1, Color.Red))
            {
                // A seed on plain skin finds no dark region, so no blob is produced.
                hunter.Do(new Point(20, 20), out _, out List<Blob> blobs);

                Assert.Empty(blobs);
            }
        }

        [Fact]
        public void ManualBlobSelector_MeasuresTheSelectedSpot()
        {
            // The filled spot covers x and y from 20 to 29, which is 100 pixels.
            using (var bitmap = Draw(60, 60, Skin, g => g.FillRectangle(new SolidBrush(Color.FromArgb(120, 80, 60)), 20, 20, 10, 10)))
            using (var selector = new ManualBlobSelector(bitmap))
            {
                var curve = new[] { new Point(20, 20), new Point(29, 20), new Point(29, 29), new Point(20, 29) };

                selector.BlobSelection(new[] { curve }, out List<Blob> blobs);

                var spot = Assert.Single(blobs);
                // The corners at 20 and 29 enclose a 9×9 polygon, so Area is 81, while PixelArea
                // counts all 10×10 = 100 pixels of the spot.
                Assert.Equal(81, spot.Area, 0);
                Assert.Equal(100, spot.PixelArea);
                // The spot is one flat color, so its mean equals the fill color exactly.
                Assert.Equal(Color.FromArgb(120, 80, 60).ToArgb(), spot.MeanBlobRGB.ToArgb());
                // Only lower bounds are checked here: DeltaE above 10 and a positive AverageDepth.
                Assert.True(spot.DeltaE > 10);
                Assert.True(spot.AverageDepth > 0);
            }
        }

        [Fact]
        public void Redness_SeparatesARedPatchIntoTheRednessImage()
        {
            var random = new Random(1);
            using (var bitmap = Draw(60, 60, Skin))
            {
                // Rows 12 and below are repainted: a red patch at x 25–44 and y 25–44, a brown
                // patch at x 0–14 on the same rows, and noisy skin elsewhere. Rows 0–11 keep the
                // flat skin.
                for (int x = 0; x < 60; x++)
                    for (int y = 12; y < 60; y++)
                    {
                        // Next's upper bound is exclusive, so the noise runs from -8 to 8.
                        int n = random.Next(-8, 9);
                        bool red = x >= 25 && x < 45 && y >= 25 && y < 45;
                        bool brown = x < 15 && y >= 25 && y < 45;
                        var c = red ? Color.FromArgb(215, 110 + n, 110 + n) : brown ? Color.FromArgb(150 + n, 110 + n, 90 + n) : Color.FromArgb(205 + n, 160 + n, 140 + n);
                        bitmap.SetPixel(x, y, c);
                    }

                var result = new Redness(false).Calculate(bitmap);

                // The redness image is tinted from white to red: the patch is less green than the skin.
                Func<int, int, int> green = (x, y) => result.ColorRednessImage.GetPixel(x, y).G;
                // (35,35) lies in the red patch and (50,15) in the noisy skin. Their green
                // channels must differ by more than 40.
                Assert.True(green(35, 35) + 40 < green(50, 15));
            }
        }

        [Fact]
        public void Uniformity_OfAFlatImageIsZeroAndOfANoisyImageIsNot()
        {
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

                // The all-white mask selects every one of the 20×20 = 400 pixels.
                Assert.Equal(400, flatUniformity.countMaskPixel);
                // The flat image has a single color, so its histogram spread is 0. The noisy image
                // has to fall between 20 and 40.
                Assert.Equal(0, flatUniformity.HistogramSD, 6);
                Assert.InRange(noisyUniformity.HistogramSD, 20, 40);
                // A 10×10 mask does not match the 20×20 image, so the constructor throws.
                Assert.Throws<ArgumentException>(() => new Uniformity(flat, new Bitmap(10, 10)));
            }
        }

        [Fact]
        public void SkinDetect_KeepsSkinAndWhitensTheRest()
        {
            // The left half is skin and x 40–79 is blue.
            using (var bitmap = Draw(80, 40, Skin, g => g.FillRectangle(Brushes.Blue, 40, 0, 40, 40)))
            {
                // The sample rectangle covers x 5–24 and y 5–34, which lies entirely in the skin
                // half.
                var result = new SkinDetect(new Rectangle(5, 5, 20, 30)).Calculate(bitmap);

                Assert.Equal(Skin.ToArgb(), result.GetPixel(5, 20).ToArgb());
                Assert.Equal(Color.White.ToArgb(), result.GetPixel(75, 20).ToArgb());
                // A 100-pixel-wide rectangle runs past the 80-pixel image, so Calculate throws.
                Assert.Throws<ArgumentException>(() => new SkinDetect(new Rectangle(0, 0, 100, 10)).Calculate(bitmap));
            }
        }

        [Fact]
        public void Mask_KeepsWhiteBrushAreasInsideTheCurves()
        {
            using (var brush = Draw(20, 20, Color.Black, g => g.FillRectangle(Brushes.White, 0, 0, 10, 20)))
            {
                // The points are fractions of the image size, so this curve spans the full width
                // and the top half, rows 0–9.
                var curve = new List<PointF> { new PointF(0, 0), new PointF(1, 0), new PointF(1, 0.5f), new PointF(0, 0.5f) };

                var mask = new Mask().Apply(brush, new List<List<PointF>> { curve });

                // Inside the brush the filled areas turn black; outside them, only the curve stays white.
                Assert.Equal(Color.Black.ToArgb(), mask.GetPixel(5, 5).ToArgb());
                Assert.Equal(Color.White.ToArgb(), mask.GetPixel(15, 5).ToArgb());
                // (15,15) lies below the curve, outside it, and the brush there is black, so the
                // mask is black.
                Assert.Equal(Color.Black.ToArgb(), mask.GetPixel(15, 15).ToArgb());
            }
        }

        [Fact]
        public void Classifier_LearnsTwoSeparableSetsAndClassifiesNewBlobs()
        {
            // Each blob becomes the feature vector [Area, Circularity].
            var classifier = new Classifier(b => new[] { b.Area, b.Circularity });
            Func<double, double, Classification, Blob> blob = (area, circularity, label) => new Blob { Area = area, Circularity = circularity, Label = label };
            var training = new List<Blob>();
            // Positives have area 1.0–1.9 and circularity 0.90 down to 0.72. Negatives have area
            // 4.0–4.9 and circularity 0.20 up to 0.38. The two sets are cleanly apart.
            for (int i = 0; i < 10; i++)
            {
                training.Add(blob(1 + 0.1 * i, 0.9 - 0.02 * i, Classification.Positive));
                training.Add(blob(4 + 0.1 * i, 0.2 + 0.02 * i, Classification.Negative));
            }

            Assert.True(classifier.Learn(training) >= 0);

            var unknown = new List<Blob> { blob(1.5, 0.85, Classification.Unknown), blob(4.4, 0.25, Classification.Unknown) };
            // Classify returns 1 for Positive and -1 for Negative, and it also writes the label
            // into each blob.
            Assert.Equal(new[] { 1, -1 }, classifier.Classify(unknown));
            Assert.Equal(Classification.Positive, unknown[0].Label);
            Assert.Equal(Classification.Negative, unknown[1].Label);
            // A classifier that was never trained, here with one feature, throws on Classify.
            Assert.Throws<Exception>(() => new Classifier(b => new[] { b.Area }).Classify(unknown));
        }
    }
}
