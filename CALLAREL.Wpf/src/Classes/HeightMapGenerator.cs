/*
 * Turns a grayscale byte image into a float height map, and separately renders a byte image as a
 * palette bitmap. The constructor smooths the input with three box blurs whose widths approximate
 * a Gaussian and keeps the result in _surface. Generate then maps each smoothed byte through a
 * fixed curve into Map, scaled by roughness and the mean of the two dimensions. Map holds only
 * zeros until Generate is called. The blur helpers work on copies and return new arrays, so the
 * caller's bytes are left unchanged.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;

namespace CALLAREL.Wpf.Classes
{
    public class HeightMapGenerator
    {
        #region Pubilc Member Variables

        /// <summary>
        /// Blurred copy of the input image, row-major with width * height bytes; _Divide reads its
        /// last row as map row y = 0.
        /// </summary>
        public byte[] _surface;
        #endregion

        #region Private Member Variables

        private System.Random m_random = new System.Random();
        private int m_surfaceSampleMin;
        private int m_surfaceSampleMax;
        private int m_width;
        private int m_height;
        /// <summary>
        /// Indexed as [x, y], with x below m_width and y below m_height, and written only through
        /// SetPoint.
        /// </summary>
        private float[,] m_map;
        private float m_roughness;
        #endregion

        #region Properties

        public int Width { get { return m_width; } }
        public int Height { get { return m_height; } }
        public float[,] Map { get { return m_map; } }

        #endregion

        #region Constructors

        /// <summary>
        /// bytes must hold width * height values because both the blur and _Divide index up to that
        /// count. blur is passed to boxesForGauss as the standard deviation; with 0 every box is 1
        /// wide, so _surface equals the input.
        /// </summary>
        public HeightMapGenerator(int width, int height, byte[] bytes, int blur)
        {
            _surface = new byte[bytes.Length];

            _surface = Blur(bytes, width, height, blur);

            m_width = width;
            m_height = height;

            m_surfaceSampleMin = _surface.Min();
            m_surfaceSampleMax = _surface.Max();

            m_map = new float[m_width, m_height];
        }

        #endregion
        #region Public Member Functions

        public void Generate(float roughness)
        {
            m_roughness = roughness;

            // The size is the integer mean of the dimensions, so a 100 x 50 map gives 75, and
            // roughness 0.1 then gives a scale of 7.5 in _Divide.
            _Divide((m_width + m_height) / 2);
        }
        #endregion

        #region Static Functions
        /// <summary>
        /// Builds an 8-bit indexed bitmap whose palette entries minGL through maxGL come from row 0
        /// of gradient, then copies bytes into it as palette indices.
        /// </summary>
        public unsafe static Bitmap ByteArray1dToBitmap(byte[] bytes, Bitmap gradient, int width, int height, int minGL, int maxGL)
        {
            PixelFormat formatIndexed = PixelFormat.Format8bppIndexed;

            Bitmap bitmap = new(width, height, formatIndexed);

            ColorPalette palette = bitmap.Palette;

            // Palette indices run right to left across the gradient. With minGL 10 and a 256-wide
            // gradient, entry 10 takes x = 255 and entry 19 takes x = 246. maxGL must be below
            // 256, the size of an 8bpp palette.
            for (int i = minGL; i < maxGL; i++)
            {
                palette.Entries[i] = gradient.GetPixel(gradient.Width - (i - minGL) - 1, 0);
            }
            // The top index takes the gradient's leftmost pixel. Entries outside minGL through
            // maxGL keep the bitmap's default palette.
            palette.Entries[maxGL] = gradient.GetPixel(0, 0);

            bitmap.Palette = palette;

            BitmapData bitmapData = bitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height), ImageLockMode.ReadWrite, formatIndexed);

            //Pixel size in byte
            int pixelSize = Image.GetPixelFormatSize(formatIndexed) / 8;

            // Get the address of the first line.
            byte* pointerImage = (byte*)bitmapData.Scan0;

            // Declare an array to hold the bytes of the bitmap.
            int numPixels = width * height;
            int numBytes = numPixels * pixelSize;

            // Copies bytes into consecutive bytes from Scan0, one per pixel, for width * height
            // bytes.
            for (int i = 0; i < numPixels; i++)
            {
                pointerImage[i] = bytes[i];
            }

            bitmap.UnlockBits(bitmapData);

            return bitmap;
        }
        #endregion

        #region Private Member Functions

        /// <summary>
        /// Sets every map cell from the blurred surface through a lookup curve, so the result
        /// depends only on _surface and the scale, not on m_random.
        /// </summary>
        public void _Divide(int size)
        {
            float scale = m_roughness * size;
            double[] shift = new double[256];

            // shift[i] is 0.5 plus half the i-th harmonic number, minus 2.5. This gives shift[0] =
            // -2.0, shift[1] = -1.5, shift[2] = -1.25 and shift[255] of about 1.06. Dark values
            // therefore fall steeply and bright values rise slowly.
            shift[0] = 0.5;
            for (int i = 1; i < 256; i++) shift[i] = shift[i - 1] + 0.5 / i;
            for (int i = 0; i < 256; i++) shift[i] -= 2.5;


            for (int x = 0; x < m_width; x++)
            {
                for (int y = 0; y < m_height; y++)
                {
                    // The row index is flipped, so surface row m_height - 1 becomes y = 0. With
                    // scale 7.5, a byte of 1 yields -1.5 * 7.5 = -11.25.
                    double levelShift = shift[_surface[x + (m_height - y - 1) * m_width]];

                    SetPoint(x, y, (float)(levelShift * scale));
                }
            }
        }

        /// <summary>
        /// Diamond step of the diamond-square algorithm    
        /// </summary>
        private void DiamondStep(int x, int y, int reach, float offset)
        {
            // Reads the four diagonal neighbours at distance reach. Out-of-range reads come back
            // as -1 and are left out of the average. The cell itself is set to offset.
            float topLeft = GetPoint(x - reach, y - reach);
            float topRight = GetPoint(x + reach, y - reach);
            float bottomRight = GetPoint(x + reach, y + reach);
            float bottomLeft = GetPoint(x - reach, y + reach);
            float[] values = new float[] { topLeft, topRight, bottomRight, bottomLeft };
            float Average = AverageNoRange(values);

            SetPoint(x, y, offset);
        }

        /// <summary>
        /// Square step of the diamond-square algorithm
        /// </summary>
        private void SquareStep(int x, int y, int reach, float offset)
        {
            // Reads the four orthogonal neighbours at distance reach, then stores offset at (x,
            // y).
            float[] values = new float[] { GetPoint(x, y - reach), GetPoint(x + reach, y), GetPoint(x, y + reach), GetPoint(x - reach, y) };

            float Average = AverageNoRange(values);

            SetPoint(x, y, offset);
        }

        /// <summary>
        /// My own function to average 4 points together
        /// </summary>
        private float AverageNoRange(float[] values)
        {
            // Each value is truncated to int before the test, so -1.7 becomes -1 and is skipped.
            // {2.7, -1, 4.2, -1} averages 2 and 4 to give 3. If every value is skipped, 0 / 0
            // returns NaN.
            float total = 0f;
            float validCount = 0f;
            foreach (float val in values)
            {
                int convertedVal = (int)val;
                if (convertedVal != -1)
                {
                    total += convertedVal;
                    validCount++;
                }
            }
            return total / validCount;
        }

        /// <summary>
        /// No direct access to map, as it may be resized, or have other
        /// actions done upon it when it is accessed
        /// </summary>
        private float GetPoint(int x, int y)
        {
            // The -1 returned here is the marker that AverageNoRange skips.
            if (x < 0 || x > m_width || y < 0 || y > m_height)
                return -1f;
            else
                return m_map[x, y];
        }

        /// <summary>
        /// No direct access to map, as it may be resized, or have other
        /// actions done upon it when it is accessed
        /// </summary>
        private void SetPoint(int x, int y, float val)
        {
            m_map[x, y] = val;
        }

        /// <summary>
        /// Three box blurs in a row approximate one Gaussian blur of standard deviation r. Each box
        /// width w becomes the radius (w - 1) / 2, so widths {3, 3, 5} give radii 1, 1 and 2.
        /// </summary>
        private byte[] Blur(byte[] bytes, int w, int h, int r)
        {
            byte[] buffer1 = new byte[bytes.Length];

            byte[] buffer2 = new byte[bytes.Length];

            bytes.CopyTo(buffer2, 0);

            // compute box sizes list from radius
            double[] boxes = boxesForGauss(r, 3);
            // perform several box blur iterations on source array
            buffer1 = boxBlur(buffer2, w, h, (int)(boxes[0] - 1) / 2);
            buffer2 = boxBlur(buffer1, w, h, (int)(boxes[1] - 1) / 2);
            buffer1 = boxBlur(buffer2, w, h, (int)(boxes[2] - 1) / 2);
            // return result

            return buffer1;
        }

        /**
         * Single box blur: horizontal pass followed by vertical pass
         * @param ch channel (Must have width * height elements)
         * @param w width
         * @param h height
         * @param r radius
         */
        private byte[] boxBlur(byte[] ch, int w, int h, int r)
        {
            // Blurs the rows first and then blurs the columns of that result.
            byte[] source = new byte[ch.Length];

            byte[] target = new byte[ch.Length];

            ch.CopyTo(source, 0);

            ch.CopyTo(target, 0);

            target = boxBlurH(target, w, h, r);

            source = boxBlurT(target, w, h, r);

            return source;
        }

        /**
         * Horizontal blur
         */
        private byte[] boxBlurH(byte[] ch, int w, int h, int r)
        {
            byte[] target = new byte[ch.Length];

            byte[] source = new byte[ch.Length];

            ch.CopyTo(source, 0);

            // Each output is the mean of a 2r + 1 window, kept as a running integer sum. Positions
            // past the row ends are clamped to the first value (fv) or the last value (lv). The
            // three phases write exactly w outputs only when w >= 2r + 1.
            double iar = (double)1 / (r + r + 1);
            for (int i = 0; i < h; i++)
            {
                int ti = i * w, li = ti, ri = ti + r;
                int fv = source[ti];
                int lv = source[ti + w - 1];
                // The sum starts as the window centred one pixel left of the row: r + 1 copies of
                // fv plus the first r pixels.
                int val = (r + 1) * fv;
                for (int j = 0; j < r; j++) val += source[ti + j];
                // Example with r = 1 and the row [10, 20, 30]. The sum starts at 30 and then
                // becomes 40, 60 and 80, and dividing by 3 gives 13, 20 and 27.
                for (int j = 0; j <= r; j++)
                {
                    val += source[ri++] - fv;

                    target[ti++] = (byte)Math.Round(val * iar);
                }
                for (int j = r + 1; j < w - r; j++)
                {
                    val += source[ri++] - source[li++];

                    target[ti++] = (byte)Math.Round(val * iar);
                }
                for (int j = w - r; j < w; j++)
                {
                    val += lv - source[li++];

                    target[ti++] = (byte)Math.Round(val * iar);
                }
            }

            return target;
        }

        /**
         * Vertical blur
         */
        private byte[] boxBlurT(byte[] ch, int w, int h, int r)
        {
            byte[] target = new byte[ch.Length];

            byte[] source = new byte[ch.Length];

            ch.CopyTo(source, 0);

            double iar = (double)1 / (r + r + 1);
            for (int i = 0; i < w; i++)
            {
                // Same sliding sum as boxBlurH but down each column, stepping by w. lv is the
                // column's bottom value, and h >= 2r + 1 is needed.
                int ti = i, li = ti, ri = ti + r * w;
                int fv = source[ti];
                int lv = source[ti + w * (h - 1)];
                int val = (r + 1) * fv;
                for (int j = 0; j < r; j++) val += source[ti + j * w];
                for (int j = 0; j <= r; j++)
                {
                    val += source[ri] - fv;

                    target[ti] = (byte)Math.Round(val * iar);
                    ri += w;
                    ti += w;
                }
                for (int j = r + 1; j < h - r; j++)
                {
                    val += source[ri] - source[li];

                    target[ti] = (byte)Math.Round(val * iar);
                    li += w;
                    ri += w;
                    ti += w;
                }
                for (int j = h - r; j < h; j++)
                {
                    val += lv - source[li];

                    target[ti] = (byte)Math.Round(val * iar);
                    li += w;
                    ti += w;
                }
            }

            return target;
        }

        private double[] boxesForGauss(int sigma, int n)  // standard deviation, number of boxes
        {
            // The integer division in 12 * sigma * sigma / n happens before the square root. For
            // sigma 2 and n 3 this gives sqrt(17) = 4.12, wl = 3 after the even width is lowered,
            // and wu = 5.
            double wIdeal = Math.Sqrt(12 * sigma * sigma / n + 1);  // Ideal averaging filter width 
            double wl = Math.Floor(wIdeal);
            if (wl % 2 == 0)
                wl--;
            double wu = wl + 2;

            // m is the number of boxes that use the smaller width wl. For sigma 2 this is -24 /
            // -16 = 1.5, and Math.Round's default half-to-even rounding gives 2, so the widths are
            // {3, 3, 5}.
            double mIdeal = (12 * sigma * sigma - n * wl * wl - 4 * n * wl - 3 * n) / (-4 * wl - 4);
            double m = Math.Round(mIdeal);

            double[] sizes = new double[n];
            for (int i = 0; i < n; i++)
            {
                sizes[i] = i < m ? wl : wu;
            }
            return sizes;
        }
        #endregion
    }

}
