/*
 * Marks pixels whose color differs from a sampled reference area as non-skin by painting them
 * white. Calculate blurs the input, converts the blurred image with Util.RGB2HSV, and draws random
 * samples from the sample rectangle. It derives a reference color from the middle band of those
 * samples, then whites out every original pixel whose converted color deviates too far from it in
 * any channel. The random generator is static and shared by every instance, so results vary
 * between runs.
 */
using System;
using System.Drawing;
using Emgu.CV;
using Emgu.CV.Structure;
using System.Linq;
using System.Collections.Generic;

namespace ImageAnalyzer
{
    public class SkinDetect
    {
        private int distance;
        private int average;
        private int sampleCount;
        private int sampleMiddleTakeCount;
        private Rectangle sampleRect;
        private Color noSkinColor;

        public double _distR = 0.6;
        public double _distG = 0.7;
        public double _distB = 0.5;

        private static Random rand = new Random(Environment.TickCount);

        public SkinDetect(Rectangle sampleRect)
        {
            this.sampleRect = sampleRect;

            // fixed values
            this.average = 15;
            this.distance = 50;
            this.sampleCount = 100;
            this.sampleMiddleTakeCount = 10;
            this.noSkinColor = Color.White;
        }

        private Image<Bgr, byte> CalcHsvImage(Image<Bgr, byte> src)
        {
            int width = src.Width;
            int height = src.Height;

            byte[, ,] csrc = src.Data;

            Image<Bgr, byte> csmoothHsv = new Image<Bgr, byte>(new Size(width, height));
            byte[, ,] csdata = csmoothHsv.Data;

            for (int iy = 0; iy < height; ++iy)
            {
                for (int ix = 0; ix < width; ++ix)
                {
                    // Channel 2 is passed as red and channel 0 as blue, and the result is written
                    // back the same way, so channels 2, 1 and 0 hold the R, G and B fields of each
                    // converted Color.
                    Color inPixel = Color.FromArgb(csrc[iy, ix, 2], csrc[iy, ix, 1], csrc[iy, ix, 0]);
                    Color outPixel = Util.RGB2HSV(128, inPixel);

                    csdata[iy, ix, 0] = outPixel.B;
                    csdata[iy, ix, 1] = outPixel.G;
                    csdata[iy, ix, 2] = outPixel.R;
                }
            }

            return csmoothHsv;
        }

        public Bitmap Calculate(Bitmap bmpInput)
        {
            if (bmpInput.PixelFormat != System.Drawing.Imaging.PixelFormat.Format24bppRgb)
                throw new ArgumentException();

            int width = bmpInput.Width;
            int height = bmpInput.Height;

            // Right and Bottom are exclusive edges, so a sample rectangle touching the image
            // border still fits, while one extending beyond it throws.
            if (width < sampleRect.Right || height < sampleRect.Bottom)
                throw new ArgumentException();

            Image<Bgr, byte> src = new Image<Bgr, byte>(bmpInput);
            // The blur window is 2 * 15 + 1 = 31 pixels square. Only the blurred image is
            // measured, but the unblurred src is what gets painted and returned.
            Image<Bgr, byte> csmoothSrc = src.SmoothBlur(2 * average + 1, 2 * average + 1);

            Image<Bgr, byte> csmoothHsv = CalcHsvImage(csmoothSrc);
            csmoothSrc.Dispose();

            byte[, ,] csdata = src.Data;
            byte[, ,] csdataHsv = csmoothHsv.Data;

            List<Color> hsvList = new List<Color>();
            for (int i = 0; i < sampleCount; ++i)
            {
                // Random.Next excludes its upper bound, matching the exclusive Right and Bottom,
                // so every sample lies inside the rectangle.
                int rx = rand.Next(sampleRect.Left, sampleRect.Right);
                int ry = rand.Next(sampleRect.Top, sampleRect.Bottom);

                hsvList.Add(Color.FromArgb(csdataHsv[ry, rx, 2], csdataHsv[ry, rx, 1], csdataHsv[ry, rx, 0]));
            }

            var hsvAverage = Color.FromArgb((byte)hsvList.Average(c => c.R),
                                            (byte)hsvList.Average(c => c.G),
                                            (byte)hsvList.Average(c => c.B));

            hsvList = hsvList.OrderBy(c => Math.Sqrt((double)((c.R - hsvAverage.R) * (c.R - hsvAverage.R)
                                                  + (c.G - hsvAverage.G) * (c.G - hsvAverage.G)
                                                  + (c.B - hsvAverage.B) * (c.B - hsvAverage.B)))).ToList();

            // Samples are ranked by distance from the first average, and (100 - 10) / 2 = 45 are
            // skipped before taking 10. Positions 45 to 54 of the ranking are kept, the middle
            // band rather than the closest samples. The byte casts on the averages truncate, so
            // 120.7 becomes 120.
            hsvList = hsvList.Skip((sampleCount - sampleMiddleTakeCount) / 2).Take(sampleMiddleTakeCount).ToList();

            hsvAverage = Color.FromArgb((byte)hsvList.Average(c => c.R),
                                        (byte)hsvList.Average(c => c.G),
                                        (byte)hsvList.Average(c => c.B));

            for (int y = 0; y < height; ++y)
            {
                for (int x = 0; x < width; ++x)
                {
                    // Each channel's deviation is relative to the reference value. A reference
                    // channel of 0 makes the division give infinity, which whites out the pixel,
                    // or NaN when the pixel is also 0, which leaves it unchanged. Example:
                    // reference 100 and pixel 170 give 0.7, which passes the second-channel limit
                    // because the test is strictly greater.
                    double bd = Math.Abs(1.0 * (csdataHsv[y, x, 0] - hsvAverage.B) / hsvAverage.B);
                    double gd = Math.Abs(1.0 * (csdataHsv[y, x, 1] - hsvAverage.G) / hsvAverage.G);
                    double rd = Math.Abs(1.0 * (csdataHsv[y, x, 2] - hsvAverage.R) / hsvAverage.R);

                    // rd is the third channel with limit 0.6, gd the second with 0.7, bd the
                    // first with 0.5.
                    if (rd > 0.6 || gd > 0.7 || bd > 0.5)
                    {
                        csdata[y, x, 0] = noSkinColor.B;
                        csdata[y, x, 1] = noSkinColor.G;
                        csdata[y, x, 2] = noSkinColor.R;
                    }
                }
            }

            csmoothHsv.Dispose();
            // The result is a new bitmap owned by the caller, and both Emgu images are released
            // here.
            Bitmap result = src.ToBitmap();
            src.Dispose();

            return result;
        }
    }
}
