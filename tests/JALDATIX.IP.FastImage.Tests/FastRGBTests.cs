/*
 * Wraps small 24-bit bitmaps in FastRGB and checks that pixels read back as set. GaussIp blurs in
 * place, and ToImage converts back without changing pixels. A FastGrayScale built from one colour
 * channel has the expected mean.
 */
using System.Drawing;
using System.Drawing.Imaging;
using JALDATIX.IP.FastImage;
using Xunit;

namespace JALDATIX.IP.FastImage.Tests
{
    public class FastRGBTests
    {
        [Fact]
        public void GaussIp_SpreadsABrightPixelToItsNeighbours()
        {
            using (var bitmap = new Bitmap(5, 5, PixelFormat.Format24bppRgb))
            {
                using (var g = Graphics.FromImage(bitmap))
                    g.Clear(Color.Black);
                // A single coloured pixel in the centre of a black 5x5 image shows how far the
                // blur spreads.
                bitmap.SetPixel(2, 2, Color.FromArgb(200, 100, 50));

                var image = new FastRGB(bitmap);
                Assert.Equal(Color.FromArgb(200, 100, 50).ToArgb(), image.GetPixel(2, 2).ToArgb());

                image.GaussIp(1);

                // After the blur the centre is dimmer but not black, its direct neighbour gains
                // red, and the corner at (0,0) is expected to stay at 0.
                Assert.InRange(image.GetPixel(2, 2).R, 1, 199);
                Assert.True(image.GetPixel(1, 2).R > 0);
                Assert.Equal(0, image.GetPixel(0, 0).R);
                Assert.Equal(image.GetPixel(2, 2).ToArgb(), image.ToImage().GetPixel(2, 2).ToArgb());
            }
        }

        [Fact]
        public void GrayMean_OfAUniformImage_IsItsGrayValue()
        {
            using (var bitmap = new Bitmap(4, 3, PixelFormat.Format24bppRgb))
            {
                using (var g = Graphics.FromImage(bitmap))
                    g.Clear(Color.FromArgb(100, 100, 100));

                // Every channel of the grey 100/100/100 image is 100, so the blue channel gives a
                // mean of exactly 100.
                var gray = new FastGrayScale(new FastRGB(bitmap), FastGrayScale.SubColor.Blue);

                Assert.Equal(100, gray.Mean(), 9);
            }
        }
    }
}
