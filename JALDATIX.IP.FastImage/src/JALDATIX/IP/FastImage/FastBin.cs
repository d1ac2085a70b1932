/*
 * Holds a black-and-white image as a bool array indexed [x, y], where true is bright: ToImage
 * draws true as white and false as black. The constructors fill the array by thresholding a
 * FastGrayScale, a FastRGB (the mean of the channels, one channel or one HSV component) or a
 * locked Bitmap. The other methods then work on that array: nearest-neighbour cropping and
 * scaling, a box-mean filter, margin brightening, And/Or/Invert, erosion (Min) and dilation (Max),
 * strip measurement and removal of small dark blobs. Methods ending in "Ip" change this instance;
 * the others build and return a new FastBin.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;

namespace JALDATIX.IP.FastImage
{
    public class FastBin : ICloneable, IDisposable
    {
        private delegate byte ByteCombiner(byte p0, byte p1, byte p2);

        public enum ScaleType
        {
            HighQuality,
            Smooth,
            Fast
        }

        /// <summary>
        /// Chooses what the FastRGB/SubColor constructor compares with the threshold: one RGB
        /// channel, or the H, S or V value that FastHSV computes from the pixel.
        /// </summary>
        public enum SubColor
        {
            Red,
            Green,
            Blue,
            Hue,
            Saturation,
            Value
        }

        /// <summary>
        /// Every constructor sets these to the array's dimensions. ToImage reads the size from the
        /// array itself.
        /// </summary>
        private int width = 0, height = 0;

        /// <summary>
        /// The first index is the column and the second is the row. After Dispose this is null, so
        /// any member that reads pixels throws.
        /// </summary>
        private bool[,] data;

        /// <summary>
        /// A bool array starts all false, so a new image is completely dark.
        /// </summary>
        public FastBin(int w, int h)
        {
            width = w;
            height = h;
            data = new bool[w, h];
        }

        /// <summary>
        /// Deep copy, so writes to the new instance never reach iIn. MinIp, MaxIp, Min9Ip and
        /// Max9Ip rely on this to keep an unchanged snapshot to read from.
        /// </summary>
        public FastBin(FastBin iIn)
        {
            width = iIn.W;
            height = iIn.H;

            data = new bool[width, height];

            for (int x = 0; x < width; x++)
            {
                for (int y = 0; y < height; y++)
                {
                    data[x, y] = iIn.GetPixel(x, y);
                }
            }
        }

        /// <summary>
        /// Uses a strict greater-than. With threshold 128 a gray value of 128 gives false and 129
        /// gives true, and threshold 255 makes every pixel false.
        /// </summary>
        public FastBin(FastGrayScale iIn, byte threshold)
        {
            width = iIn.Width;
            height = iIn.Height;

            data = new bool[width, height];

            for (int x = 0; x < width; x++)
            {
                for (int y = 0; y < height; y++)
                {
                    data[x, y] = iIn.GetPixel(x, y) > threshold;
                }
            }
        }

        /// <summary>
        /// Compares the channel sum with 3 * threshold, which is the same as testing the mean with
        /// &gt;= but needs no division. The sum is an int, so it cannot overflow a byte. Example:
        /// (100, 120, 140) sums to 360, and 3 * 120 = 360, so the pixel is true at threshold 120.
        /// </summary>
        public FastBin(FastRGB iIn, byte threshold)
        {
            width = iIn.Width;
            height = iIn.Height;

            data = new bool[width, height];

            byte r, g, b;
            for (int x = 0; x < width; x++)
            {
                for (int y = 0; y < height; y++)
                {
                    iIn.GetPixel(x, y, out r, out g, out b);
                    data[x, y] = r + g + b >= 3 * threshold;
                }
            }
        }

        /// <summary>
        /// Reads the pixels straight from GDI+ memory. Every format except 24bppRgb and 32bppRgb is
        /// converted to 32bppArgb when the bits are locked, so the buffer always uses 3 or 4 bytes
        /// per pixel.
        /// </summary>
        public unsafe FastBin(Bitmap iIn, byte threshold)
        {
            width = iIn.Width;
            height = iIn.Height;
            data = new bool[width, height];

            int bp;

            BitmapData bd = iIn.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly,
                iIn.PixelFormat == PixelFormat.Format24bppRgb || iIn.PixelFormat == PixelFormat.Format32bppRgb ? iIn.PixelFormat : PixelFormat.Format32bppArgb);
            // The stride is chosen from the bitmap's own format. This matches the locked layout
            // because every format other than 24bppRgb is locked as a 4-byte format.
            switch (iIn.PixelFormat)
            {
                case PixelFormat.Format32bppArgb:
                    bp = 4;
                    break;
                case PixelFormat.Format32bppRgb:
                    bp = 4;
                    break;
                case PixelFormat.Format24bppRgb:
                    bp = 3;
                    break;
                default:
                    bp = 4;
                    break;
            }

            byte* start = (byte*)(void*)bd.Scan0;
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    // The first three bytes are blue, green and red, but their order does not
                    // matter for the sum. The alpha or padding byte is ignored.
                    data[x, y] = *(start) + *(start + 1) + *(start + 2) >= 3 * threshold;
                    start += bp;
                }
                // Skips the padding at the end of each row. For a 24bpp image 5 pixels wide, a row
                // holds 15 bytes of pixels in a 16-byte stride, so 1 byte is skipped.
                start += bd.Stride - bd.Width * bp;
            }
            iIn.UnlockBits(bd);
        }

        /// <summary>
        /// For each SubColor value the loop reads the full RGB pixel and tests only the selected
        /// value with &gt;=. An integer cast to SubColor outside the defined values falls to the
        /// default branch, which uses the same mean-of-RGB rule as the FastRGB/threshold
        /// constructor.
        /// </summary>
        public FastBin(FastRGB iIn, FastBin.SubColor sc, byte threshold)
        {
            width = iIn.Width;
            height = iIn.Height;

            data = new bool[width, height];

            byte R, G, B;
            switch (sc)
            {
                case SubColor.Red:
                    for (int x = 0; x < width; x++)
                    {
                        for (int y = 0; y < height; y++)
                        {
                            iIn.GetPixel(x, y, out R, out G, out B);
                            data[x, y] = R >= threshold;
                        }
                    }
                    break;
                case SubColor.Green:
                    for (int x = 0; x < width; x++)
                    {
                        for (int y = 0; y < height; y++)
                        {
                            iIn.GetPixel(x, y, out R, out G, out B);
                            data[x, y] = G >= threshold;
                        }
                    }
                    break;
                case SubColor.Blue:
                    for (int x = 0; x < width; x++)
                    {
                        for (int y = 0; y < height; y++)
                        {
                            iIn.GetPixel(x, y, out R, out G, out B);
                            data[x, y] = B >= threshold;
                        }
                    }
                    break;
                case SubColor.Hue:
                    for (int x = 0; x < width; x++)
                    {
                        for (int y = 0; y < height; y++)
                        {
                            iIn.GetPixel(x, y, out R, out G, out B);
                            data[x, y] = FastHSV.getH(R, G, B) >= threshold;
                        }
                    }
                    break;
                case SubColor.Saturation:
                    for (int x = 0; x < width; x++)
                    {
                        for (int y = 0; y < height; y++)
                        {
                            iIn.GetPixel(x, y, out R, out G, out B);
                            data[x, y] = FastHSV.getS(R, G, B) >= threshold;
                        }
                    }
                    break;
                case SubColor.Value:
                    for (int x = 0; x < width; x++)
                    {
                        for (int y = 0; y < height; y++)
                        {
                            iIn.GetPixel(x, y, out R, out G, out B);
                            data[x, y] = FastHSV.getV(R, G, B) >= threshold;
                        }
                    }
                    break;
                default:
                    for (int x = 0; x < width; x++)
                    {
                        for (int y = 0; y < height; y++)
                        {
                            iIn.GetPixel(x, y, out R, out G, out B);
                            data[x, y] = R + G + B >= 3 * threshold;
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Returns a deep copy made through the copy constructor.
        /// </summary>
        public object Clone()
        {
            return new FastBin(this);
        }

        /// <summary>
        /// Only the managed array is released, and a full garbage collection is forced. The
        /// instance is unusable afterwards.
        /// </summary>
        public void Dispose()
        {
            data = null;
            GC.Collect();
        }

        public int W
        {
            get { return width; }
        }

        public int H
        {
            get { return height; }
        }

        /// <summary>
        /// Every read builds a new Bitmap through ToImage, and the caller owns each one.
        /// </summary>
        public Bitmap Image
        {
            get { return this.ToImage(); }
        }

        /// <summary>
        /// Writes each pixel as four bytes in blue, green, red, fourth-byte order. True becomes
        /// 255,255,255 (white), false becomes 0,0,0, and the fourth byte is always 255.
        /// </summary>
        public unsafe Bitmap ToImage()
        {
            int w = data.GetLength(0);
            int h = data.GetLength(1);
            Bitmap res = new Bitmap(w, h, PixelFormat.Format32bppRgb);

            BitmapData bmd = res.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.WriteOnly, PixelFormat.Format32bppRgb);
            byte* ptr = (byte*)(void*)bmd.Scan0;

            for (int y = 0; y < h; y++)
            {
                for (int x = 0; x < w; x++)
                {
                    *ptr = (byte)(Convert.ToByte(data[x, y]) * 255); // B
                    *(ptr + 1) = (byte)(Convert.ToByte(data[x, y]) * 255); // G
                    *(ptr + 2) = (byte)(Convert.ToByte(data[x, y]) * 255); // R
                    *(ptr + 3) = 255;
                    ptr += 4;
                }
                // Adds nothing when Stride equals Width * 4; otherwise it skips the row padding.
                ptr += bmd.Stride - bmd.Width * 4;
            }

            res.UnlockBits(bmd);

            return res;
        }

        /// <summary>
        /// No bounds check is made: coordinates outside the image throw IndexOutOfRangeException
        /// from the array.
        /// </summary>
        public void SetPixel(int x, int y, bool v)
        {
            data[x, y] = v;
        }

        public bool GetPixel(int x, int y)
        {
            return data[x, y];
        }

        public void GetPixel(int x, int y, out bool v)
        {
            v = data[x, y];
        }

        // <summary>
        // Return a scaled portion of an image.
        // </summary>
        // <param name="rec">Portion of the source image to draw.</param>
        // <param name="wOut">Width of the output.</param>
        // <param name="hOut">Height of the output.</param>
        // <returns>A new scaled FastBin subsection of the image.</returns>
        public FastBin getScaledSection(Rectangle rec, int wOut, int hOut)
        {
            // Clamps the source rectangle. A side smaller than 2 is raised to 2, and a side that
            // runs past the image is cut so it ends one pixel before the edge. Example: with width
            // 100, X = 90 and Width = 20, Width becomes 100 - 90 - 1 = 9.
            if (rec.Width < 2) { rec.Width = 2; }
            if (rec.X + rec.Width > width) { rec.Width = width - rec.X - 1; }
            if (rec.Height < 2) { rec.Height = 2; }
            if (rec.Y + rec.Height > height) { rec.Height = height - rec.Y - 1; }
            if (wOut < 2) { wOut = 2; }
            if (hOut < 2) { hOut = 2; }

            FastBin res = new FastBin(wOut, hOut);

            // Nearest-neighbour sampling. Output column i reads source column round(X + i *
            // xDelta). Example: Width 11 and wOut 5 give xDelta 2, so columns X+0, X+2, X+4, X+6
            // and X+8 are read, and column X+10 is never reached.
            double xDelta = 1.0 * (rec.Width - 1) / wOut;
            double yDelta = 1.0 * (rec.Height - 1) / hOut;
            for (int i = 0; i < wOut; i++)
            {
                int x = (int)Math.Round(rec.X + i * xDelta);
                // Rounding can land on the width, so the column is clamped to the last column.
                // Rows are clamped the same way below.
                if(x >= width) { x = width - 1; }

                for (int j = 0; j < hOut; j++)
                {
                    int y = (int)Math.Round(rec.Y + j * yDelta);
                    if (y >= height) { y = height - 1; }
                    res.SetPixel(i, j, data[x, y]);
                }
            }

            GC.Collect();
            return res;
        }

        /// <summary>
        /// A full-image rectangle never exceeds the bounds, so only the output size changes the
        /// result.
        /// </summary>
        public FastBin getScaledSection(int wOut, int hOut)
        {
            return this.getScaledSection(new Rectangle(0, 0, width, height), wOut, hOut);
        }

        /// <summary>
        /// Konvexisiert (weichspühlt) Bild.
        /// </summary>
        /// <param name="fSize">Größe des Mittelwertfilters</param>
        /// <param name="percentage">Threshold</param>
        /// <returns>Konvexisiertes Bild</returns>
        public FastBin Konvexize(int fSize, double percentage)
        {
            // Each output pixel is true when the fraction of true pixels around it is at least
            // percentage. surround returns values from 0 to 1, so percentage must be a fraction
            // too: 0.5 means at least half the window is true. The window is 2 * (fSize / 2) + 1
            // pixels wide, so fSize 4 and fSize 5 both give a 5 by 5 window.
            FastBin res = new FastBin(width, height);

            double[,] f = surround(fSize);

            for (int x = 0; x < width; x++)
            {
                for (int y = 0; y < height; y++)
                {
                    res.SetPixel(x, y, f[x, y] >= percentage);
                }
            }

            return res;
        }

        /// <summary>
        /// Box mean done in two separable passes with running sums: first down each column into tr,
        /// then along each row of tr. Near the edges the window is clipped and divided only by the
        /// number of pixels inside the image. Every column uses the same clipped row span for a
        /// given y, so the result equals the fraction of true pixels in the clipped rectangle.
        /// </summary>
        private double[,] surround(int size)
        {
            double v;
            int vSum;

            double[,] tr = new double[width, height];
            double[,] res = new double[width, height];
            int r = size / 2;

            for (int x = 0; x < width; x++)
            {
                // v holds the number of true pixels in the current window and vSum the number of
                // pixels in it. Both are reset for each column.
                v = vSum = 0;
                for (int y = -r; y < height + r; y++)
                {
                    // Adds the pixel entering at the bottom of the window, y + r, while it is
                    // still inside the image.
                    if (y + r < height)
                    {
                        if (data[x, y + r]) { v++; }
                        vSum++;
                    }

                    // Drops the pixel leaving at the top, y - r - 1. The test y - r > 0 starts the
                    // removal at y = r + 1, the first step whose window [y - r, y + r] no longer
                    // contains row 0.
                    if (y - r > 0)
                    {
                        if (data[x, y - r - 1]) { v--; }
                        vSum--;
                    }

                    // Only rows inside the image are stored. Example with r = 1 and a column of
                    // true, false, true: the stored means are 1/2, 2/3 and 1/2.
                    if (y >= 0 && y < height)
                        tr[x, y] = 1.0 * v / vSum;
                }
            }

            // The same running window is applied horizontally to the column means in tr.
            for (int y = 0; y < height; y++)
            {
                v = vSum = 0;
                for (int x = -r; x < width + r; x++)
                {
                    if (x + r < width)
                    {
                        v += tr[x + r, y];
                        vSum++;
                    }

                    if (x - r > 0)
                    {
                        v -= tr[x - r - 1, y];
                        vSum--;
                    }

                    if (x >= 0 && x < width)
                        res[x, y] = 1.0 * v / vSum;
                }
            }

            return res;
        }


        /// <summary>
        /// Setzt Randbereich des Bildes auf hell
        /// </summary>
        /// <param name="offset">breite des betroffenen rahmens</param>
        public FastBin BrightenMargin(int offset)
        {
            // Pixels less than offset from any edge become true, and the interior is copied.
            // Offset 0 gives a plain copy, and an offset of half the smaller side or more makes
            // every pixel true.
            FastBin res = new FastBin(width, height);

            for (int x = 0; x < width; x++)
            {
                for (int y = 0; y < height; y++)
                {
                    if (x < offset || x >= width - offset || y < offset || y >= height - offset)
                    {
                        res.SetPixel(x, y, true);
                    }
                    else
                    {
                        res.SetPixel(x, y, data[x, y]);
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// siehe BrightenMargin
        /// </summary>
        /// <param name="offset">offset</param>
        public void BrightenMarginIp(int offset)
        {
            // Works in place on the same frame as BrightenMargin.
            for (int x = 0; x < width; x++)
            {
                for (int y = 0; y < height; y++)
                {
                    // When the scan reaches the interior, y jumps to the last interior row, so the
                    // loop's y++ continues at the first bottom-margin row. Example: height 10 and
                    // offset 2 jump from y = 2 to 7, and the next row visited is 8.
                    if (x >= offset && x < width - offset && y >= offset && y < height - offset)
                    {
                        y = height - offset - 1;
                    }
                    else
                    {
                        data[x, y] = true;
                    }
                }
            }
        }

        /// <summary>
        /// Gibt prozentuale Anteil TRUE Pixel an
        /// </summary>
        /// <returns>prozentuale Anteil von wahren Pixel</returns>
        public double PercentageOf()
        {
            // Returns the share of true pixels on a 0 to 100 scale.
            int pr = 0;
            for (int x = 0; x < width; x++)
            {
                for (int y = 0; y < height; y++)
                {
                    if (data[x, y]) { pr++; }
                }
            }

            // The division is done in double. An empty image gives 0.0 / 0.0, which is NaN.
            return 100.0 * pr / (width * height);
        }

        /// <summary>
        /// Counts only the pixels inside a frame of margin pixels and divides by that inner area.
        /// Example: a 10 by 10 image with margin 2 uses the inner 6 by 6, so 36 pixels.
        /// </summary>
        public double PercentageOf(int margin)
        {
            int pr = 0;
            for (int x = margin; x < width - margin; x++)
            {
                for (int y = margin; y < height - margin; y++)
                {
                    if (data[x, y]) { pr++; }
                }
            }

            return 100.0 * pr / ((width - 2 * margin) * (height - 2 * margin));
        }

        /// <summary>
        /// The result has this instance's size, and iIn is read at the same coordinates.
        /// </summary>
        public FastBin And(FastBin iIn)
        {
            FastBin res = new FastBin(width, height);
            bool carry;
            for (int x = 0; x < width; x++)
            {
                for (int y = 0; y < height; y++)
                {
                    carry = data[x, y] && iIn.GetPixel(x, y);
                    res.SetPixel(x, y, carry);
                }
            }
            return res;
        }

        public FastBin Or(FastBin iIn)
        {
            FastBin res = new FastBin(width, height);
            bool carry;
            for (int x = 0; x < width; x++)
            {
                for (int y = 0; y < height; y++)
                {
                    carry = data[x, y] || iIn.GetPixel(x, y);
                    res.SetPixel(x, y, carry);
                }
            }
            return res;
        }

        public FastBin Invert()
        {
            FastBin res = new FastBin(width, height);
            for (int x = 0; x < width; x++)
            {
                for (int y = 0; y < height; y++)
                {
                    res.SetPixel(x, y, !data[x, y]);
                }
            }
            return res;
        }

        /// <summary>
        /// In-place erosion with a disc of radius r: a true pixel stays true only if every pixel of
        /// the disc inside the image is true in the snapshot src. Reading from src keeps pixels
        /// cleared earlier in the scan from spreading the erosion. Returns this, so calls can be
        /// chained.
        /// </summary>
        public FastBin MinIp(int r)
        {
            FastBin src = new FastBin(this);
            for (int x = 0; x < width; x++)
            {
                for (int y = 0; y < height; y++)
                {
                    data[x, y] = src.GetPixel(x, y);
                    if (data[x, y])
                    {
                        // Disc offsets that fall outside the image are skipped, so the image edge
                        // itself never erodes a pixel.
                        for (int i = Math.Max(-x, -r); i <= Math.Min(width - x - 1, r); i++)
                        {
                            // Half-height of the disc at column offset i. Example: r = 3 and i = 2
                            // give sqrt(5) ≈ 2.24, which rounds to 2, so rows y - 2 to y + 2 are
                            // checked. With r = 0 only the pixel itself is checked.
                            int inRadius = (int)Math.Round(Math.Sqrt(r * r - i * i));
                            for (int j = Math.Max(-inRadius, -y); j <= Math.Min(inRadius, height - y - 1); j++)
                            {
                                if (!src.GetPixel(x + i, y + j))
                                {
                                    data[x, y] = false;
                                    // Leaves only the row loop. Later columns are still scanned,
                                    // but the pixel is already false.
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            return this;
        }

        /// <summary>
        /// 3 by 3 erosion written into a copy. The loops start and end 2 pixels from each edge, so
        /// a frame 2 pixels wide keeps its original values. The neighbours are read from this
        /// instance, which stays unchanged.
        /// </summary>
        public FastBin Min9()
        {
            FastBin res = new FastBin(this);
            for (int x = 2; x < width - 2; x++)
            {
                for (int y = 2; y < height - 2; y++)
                {

                    res.SetPixel(x, y, data[x, y]);
                    if (data[x, y])
                    {
                        if (!data[x - 1, y - 1])
                        {
                            res.SetPixel(x, y, false);
                        }
                        if (!data[x - 1, y])
                        {
                            res.SetPixel(x, y, false);
                        }
                        if (!data[x - 1, y + 1])
                        {
                            res.SetPixel(x, y, false);
                        }
                        if (!data[x, y - 1])
                        {
                            res.SetPixel(x, y, false);
                        }
                        if (!data[x, y + 1])
                        {
                            res.SetPixel(x, y, false);
                        }
                        if (!data[x + 1, y - 1])
                        {
                            res.SetPixel(x, y, false);
                        }
                        if (!data[x + 1, y])
                        {
                            res.SetPixel(x, y, false);
                        }
                        if (!data[x + 1, y + 1])
                        {
                            res.SetPixel(x, y, false);
                        }
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// In-place 3 by 3 erosion that reads from the copy src. Only the outer 1-pixel frame is
        /// left unchanged.
        /// </summary>
        public void Min9Ip()
        {
            // A snapshot is needed because data is overwritten during the scan. Without it, a left
            // or upper neighbour that was just cleared would clear the next pixel as well.
            FastBin src = new FastBin(this);
            for (int x = 1; x < width - 1; x++)
            {
                for (int y = 1; y < height - 1; y++)
                {
                    data[x, y] = src.GetPixel(x, y);
                    if (data[x, y])
                    {
                        if (!src.GetPixel(x - 1, y - 1))
                        {
                            data[x, y] = false;
                        }
                        if (!src.GetPixel(x - 1, y))
                        {
                            data[x, y] = false;
                        }
                        if (!src.GetPixel(x - 1, y + 1))
                        {
                            data[x, y] = false;
                        }
                        if (!src.GetPixel(x, y - 1))
                        {
                            data[x, y] = false;
                        }
                        if (!src.GetPixel(x, y + 1))
                        {
                            data[x, y] = false;
                        }
                        if (!src.GetPixel(x + 1, y - 1))
                        {
                            data[x, y] = false;
                        }
                        if (!src.GetPixel(x + 1, y))
                        {
                            data[x, y] = false;
                        }
                        if (!src.GetPixel(x + 1, y + 1))
                        {
                            data[x, y] = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// In-place dilation with a disc of radius r: a false pixel becomes true if any pixel of
        /// the disc inside the image is true in the snapshot src. Reading from src stops newly set
        /// pixels from growing again in the same pass. Returns this.
        /// </summary>
        public FastBin MaxIp(int r)
        {
            FastBin src = new FastBin(this);
            for (int x = 0; x < width; x++)
            {
                for (int y = 0; y < height; y++)
                {
                    if (!data[x, y])
                    {
                        for (int i = Math.Max(-x, -r); i <= Math.Min(width - x - 1, r); i++)
                        {
                            // Same disc half-height as in MinIp. Example: r = 3 and i = 3 give 0,
                            // so only the pixel's own row is checked in that column.
                            int inRadius = (int)Math.Round(Math.Sqrt(r * r - i * i));
                            for (int j = Math.Max(-inRadius, -y); j <= Math.Min(inRadius, height - y - 1); j++)
                            {
                                if (src.GetPixel(x + i, y + j))
                                {
                                    data[x, y] = true;
                                }
                            }
                        }
                    }
                }
            }
            return this;
        }

        /// <summary>
        /// 3 by 3 dilation written into a copy. Only false pixels are examined, and a frame 2
        /// pixels wide keeps its original values.
        /// </summary>
        public FastBin Max9()
        {
            FastBin res = new FastBin(this);
            for (int x = 2; x < width - 2; x++)
            {
                for (int y = 2; y < height - 2; y++)
                {
                    if (!data[x, y])
                    {
                        if (data[x - 1, y - 1]) { res.SetPixel(x, y, true); }
                        if (data[x - 1, y]) { res.SetPixel(x, y, true); }
                        if (data[x - 1, y + 1]) { res.SetPixel(x, y, true); }
                        if (data[x, y - 1]) { res.SetPixel(x, y, true); }
                        if (data[x, y + 1]) { res.SetPixel(x, y, true); }
                        if (data[x + 1, y - 1]) { res.SetPixel(x, y, true); }
                        if (data[x + 1, y]) { res.SetPixel(x, y, true); }
                        if (data[x + 1, y + 1]) { res.SetPixel(x, y, true); }
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// In-place 3 by 3 dilation that reads from the copy src. Only the outer 1-pixel frame is
        /// left unchanged.
        /// </summary>
        public void Max9Ip()
        {
            // Reading from the snapshot makes each true pixel grow by exactly one ring. Without
            // it, the growth could chain to the right and downward through pixels set earlier in
            // the same scan.
            FastBin src = new FastBin(this);
            for (int x = 1; x < width - 1; x++)
            {
                for (int y = 1; y < height - 1; y++)
                {
                    data[x, y] = src.GetPixel(x, y);
                    if (!data[x, y])
                    {
                        if (src.GetPixel(x - 1, y - 1)) { data[x, y] = true; }
                        if (src.GetPixel(x - 1, y)) { data[x, y] = true; }
                        if (src.GetPixel(x - 1, y + 1)) { data[x, y] = true; }
                        if (src.GetPixel(x, y - 1)) { data[x, y] = true; }
                        if (src.GetPixel(x, y + 1)) { data[x, y] = true; }
                        if (src.GetPixel(x + 1, y - 1)) { data[x, y] = true; }
                        if (src.GetPixel(x + 1, y)) { data[x, y] = true; }
                        if (src.GetPixel(x + 1, y + 1)) { data[x, y] = true; }
                    }
                }
            }
        }

        /// <summary>
        /// findet Bild zu einem binarisierten Plates-Image.
        /// </summary>
        /// <param name="pixelPerSquareCm">gefundene Pixel pro Quadratzentimeter</param>
        /// <param name="pixelPerCm">gefundene Pixel pro Zentimeter</param>
        public FastBin FindReferencesAndCut(int maxSize, out double pixelPerSquareCm, out double pixelPerCm, byte v1, byte v2)
        {
            // Counts dark (false) pixels per row in timesB and per column in timesS. It then looks
            // for a strip of similar dark counts along each edge and measures the mean count
            // inside the left and top strips (xDiv1, yDiv1) and the right and bottom strips
            // (xDiv2, yDiv2). The returned image is the region between the inner edges of the four
            // strips.
            FastBin res = new FastBin(this);
            int[] timesB = new int[height];
            int[] timesS = new int[width];

            for (int j = 0; j < height; j++)
            {
                for (int i = 0; i < width; i++)
                {
                    if (!data[i, j])
                    {
                        timesB[j]++;
                    }
                }
            }

            for (int i = 0; i < width; i++)
            {
                for (int j = 0; j < height; j++)
                {
                    if (!data[i, j])
                    {
                        timesS[i]++;
                    }
                }
            }

            double xDiv1 = 0, xDiv2 = 0, yDiv1 = 0, yDiv2 = 0;
            int xLInd, xMInd, xRInd, yTInd, yMInd, yBInd;
            int x = 0, y = 0;

            //Step1X: left
            for (; x < width - 1 && timesS[x] < height / 100; x++) ;

            // xRInd holds the strip start for now. The strip then extends while each column's
            // count stays strictly between 0.5 and 1.5 times the start column's count, and xLInd
            // ends on the first column outside it.
            xLInd = xRInd = x;
            for (; x < width - 1 && timesS[x] < 1.5 * timesS[xLInd] && timesS[x] > .5 * timesS[xLInd]; x++) ;
            xLInd = x;

            x = xRInd + 1;
            for (; x <= xLInd - 1; x++)
            {
                // Averages the columns strictly between the start and the end. Example: start 10
                // and end 15 average columns 11 to 14 over 4. If the end is at most one past the
                // start, the loop does not run and xDiv1 stays 0.
                xDiv1 += 1.0 / (xLInd - xRInd - 1) * timesS[x];
            }

            //Step1Y: top
            for (; y < height - 1 && timesB[y] < width / 100; y++) ;

            yTInd = yBInd = y;
            for (; y < height - 1 && timesB[y] < 1.5 * timesB[yTInd] && timesB[y] > .5 * timesB[yTInd]; y++) ;
            yTInd = y;

            y = yBInd + 1;
            for (; y <= yTInd - 1; y++)
            {
                yDiv1 += 1.0 / (yTInd - yBInd - 1) * timesB[y];
            }

            x = width - 1;
            y = height - 1;
            //Step2X: right
            for (; x > 0 && timesS[x] < height / 100; x--) ;

            xMInd = xRInd = x;
            for (; x > 0 && timesS[x] < 1.5 * timesS[xRInd] && timesS[x] > .5 * timesS[xRInd]; x--) ;
            xRInd = x;

            x = xRInd + 1;
            for (; x <= xMInd - 1; x++)
            {
                xDiv2 += 1.0 / (xMInd - xRInd - 1) * timesS[x];
            }

            //Step2Y: bottom
            for (; y > 0 && timesB[y] < width / 100; y--) ;

            yMInd = yBInd = y;
            for (; y > 0 && timesB[y] < 1.5 * timesB[yBInd] && timesB[y] > .5 * timesB[yBInd]; y--) ;
            yBInd = y;

            y = yBInd + 1;
            for (; y <= yMInd - 1; y++)
            {
                yDiv2 += 1.0 / (yMInd - yBInd - 1) * timesB[y];
            }

            //Ergebnisse
            pixelPerSquareCm = 2 * (xDiv1 * yDiv1 + xDiv2 * yDiv2);
            // The square root of the product formula above.
            pixelPerCm = Math.Sqrt(pixelPerSquareCm);
            // The crop is scaled to its own size, which is not an exact copy. getScaledSection
            // steps by (W - 1) / W. Example: W = 5 steps 0.8, so the columns read are 0, 1, 2, 2
            // and 3; column 2 appears twice and column 4 is dropped.
            return res.getScaledSection(new Rectangle(xLInd, yTInd, xRInd - xLInd + 1, yBInd - yTInd + 1), xRInd - xLInd + 1, yBInd - yTInd + 1);
        }

        /// <summary>
        /// Delete black speckles in an image.
        /// </summary>
        /// <param name="minSize">Minimal size for a speckle</param>
        /// <returns>An image with no black speckles smaller than minSize</returns>
        public FastBin DeleteSmall(int minSize)
        {
            // Initiate collections
            List<Point> toBlack = new List<Point>(); // List of black pixels
            // Both flood fills read and change the copy res, so this instance is left unchanged.
            // done marks dark pixels already counted, so each dark region is measured only once.
            FastBin res = new FastBin(this);
            bool[,] done = new bool[width, height]; // Collection of already found black pixels
            // Search image for black pixel
            for (int x = 1; x < width - 1; x++)
            {
                for (int y = 1; y < height - 1; y++)
                {
                    // The seed scan skips the outer 1-pixel frame. Each dark pixel not yet counted
                    // starts a breadth-first fill over its 4-connected dark neighbours, with
                    // toBlack used as a FIFO queue.
                    if (!res.GetPixel(x, y) && !done[x, y])
                    {
                        int found = 0;
                        toBlack.Add(new Point(x, y));
                        done[x, y] = true;
                        while (toBlack.Count > 0)
                        {
                            // Remove black Pixel
                            int t = toBlack[0].X;
                            int k = toBlack[0].Y;

                            // found counts every pixel taken from the queue, which gives the
                            // region's size when the queue empties.
                            found++; // found another black pixel

                            // 4 Pixel von Block-Pixel angrenzend und nicht gefoindert?
                            // Wenn ja, schwarz und in toBlack schreiben.
                            if (t > 1 && !res.GetPixel(t - 1, k) && !done[t - 1, k])
                            {
                                toBlack.Add(new Point(t - 1, k));
                                done[t - 1, k] = true;
                            }
                            if (k > 1 && !res.GetPixel(t, k - 1) && !done[t, k - 1])
                            {
                                toBlack.Add(new Point(t, k - 1));
                                done[t, k - 1] = true;
                            }
                            if (t < width - 1 && !res.GetPixel(t + 1, k) && !done[t + 1, k])
                            {
                                toBlack.Add(new Point(t + 1, k));
                                done[t + 1, k] = true;
                            }
                            if (k < height - 1 && !res.GetPixel(t, k + 1) && !done[t, k + 1])
                            {
                                toBlack.Add(new Point(t, k + 1));
                                done[t, k + 1] = true;
                            }

                            // RemoveAt(0) takes from the front, so pixels are handled in the order
                            // they were found.
                            toBlack.RemoveAt(0);
                        }

                        // Wenn die gefundene Gruppe kleiner als der Treshold ist, entferne sie
                        if (found < minSize)
                        {
                            // The region is smaller than minSize, so a second fill from the same
                            // seed turns it bright. Setting a pixel true also marks it visited, so
                            // done is not needed here. Example: minSize 5 removes a 3-pixel blob.
                            // minSize 1 or less removes nothing, because found is at least 1.
                            toBlack.Add(new Point(x, y));
                            res.SetPixel(x, y, true);
                            while (toBlack.Count > 0)
                            {
                                // Remove black Pixel
                                int t = toBlack[0].X;
                                int k = toBlack[0].Y;

                                res.SetPixel(t, k, true); // "delete"

                                // 4 Pixel von Block-Pixel angrenzend?
                                // Wenn ja, ebenfalls weiß und in toBlack schreiben.
                                if (t > 1 && !res.GetPixel(t - 1, k))
                                {
                                    toBlack.Add(new Point(t - 1, k));
                                    res.SetPixel(t - 1, k, true);
                                }
                                if (k > 1 && !res.GetPixel(t, k - 1))
                                {
                                    toBlack.Add(new Point(t, k - 1));
                                    res.SetPixel(t, k - 1, true);
                                }
                                if (t < width - 1 && !res.GetPixel(t + 1, k))
                                {
                                    toBlack.Add(new Point(t + 1, k));
                                    res.SetPixel(t + 1, k, true);
                                }
                                if (k < height - 1 && !res.GetPixel(t, k + 1))
                                {
                                    toBlack.Add(new Point(t, k + 1));
                                    res.SetPixel(t, k + 1, true);
                                }

                                toBlack.RemoveAt(0);
                            }
                        }
                    }
                }
            }

            return res;
        }
    }
}
