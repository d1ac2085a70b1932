/*
 * Stores an 8-bit grayscale image as a byte array indexed [x, y] and provides conversions,
 * filters, statistics and region analyses on it. Constructors fill the array from bitmaps, color
 * or binary images, or one color channel, and ToImage writes it back as an opaque 32 bpp bitmap.
 * Methods ending in Ip, and also Min, Max, MinBin, MaxBin and the WrinkleHunter methods, change
 * this instance's array; most other methods return a new instance. The region methods grow areas
 * from seed pixels, using a List as a first-in-first-out queue. They mark visited pixels with
 * intermediate gray values so that each pixel is queued once.
 */
using System;
using System.Collections.Generic;

using System.Drawing;
using System.Drawing.Imaging;

namespace JALDATIX.IP.FastImage {
    /// <summary>
    /// Cloning goes through the copy constructor, so a clone never shares its pixel array. Dispose
    /// only drops the array reference: any later pixel access throws a NullReferenceException,
    /// while Width and Height still report the old size.
    /// </summary>
    public class FastGrayScale : ICloneable, IDisposable {

        /// <summary>
        /// Chooses the algorithm of getScaledSection. Fast samples the nearest source pixel. Smooth
        /// runs Fast and then a one-pixel Gaussian blur on that result. HighQuality averages or
        /// linearly interpolates each axis separately.
        /// </summary>
        public enum ScaleType { HighQuality = 0, Smooth = 1, Fast = 2}

        /// <summary>
        /// Selects what the single-channel constructors copy into the gray array. Hue, Saturation
        /// and Value are computed per pixel by the FastHSV helpers, each of which returns one byte.
        /// </summary>
        public enum SubColor { Red = 0, Green = 1, Blue = 2, Hue = 3, Saturation = 4, Value = 5 }


        /// <summary>
        /// Width and height are set once by each constructor and match the two dimensions of
        /// pixels; no method resizes the array afterwards.
        /// </summary>
        private int width;
        private int height;
        /// <summary>
        /// The first index is the column x and the second the row y, so every loop here addresses
        /// pixels[x, y] even though bitmap memory is stored row by row.
        /// </summary>
        private byte[,] pixels;

        /// <summary>
        /// Maps one red, green, blue triple to a gray byte. The Bitmap channel constructor picks
        /// one selector before its pixel loop, so the loop does no per-pixel switch on the channel.
        /// </summary>
        private delegate byte PixelSelector(byte red, byte green, byte blue);

        /// <summary>
        /// A new byte array starts zeroed, so the result is an all-black image; a negative size
        /// makes the array allocation throw.
        /// </summary>
        public FastGrayScale(int w, int h) {
            width = w;
            height = h;
            pixels = new byte[w, h];
        }

        /// <summary>
        /// Copies element by element into a fresh array, so later in-place changes to either image
        /// never affect the other. The morphological and region methods rely on this to read
        /// unchanged values while they overwrite the original.
        /// </summary>
        public FastGrayScale(FastGrayScale iIn) {
            width = iIn.Width;
            height = iIn.Height;
            pixels = new byte[width, height];
            for (int i = 0; i < width; i++) {
                for (int j = 0; j < height; j++) {
                    pixels[i, j] = iIn.GetPixel(i, j);
                }
            }
        }

        /// <summary>
        /// Gray is the plain mean of the three channels, rounded: R=10, G=20, B=31 gives 61/3 =
        /// 20.33 and stores 20. A sum divided by three always ends in .0, .33 or .67, so Math.Round
        /// never meets a midpoint tie here.
        /// </summary>
        public FastGrayScale(FastRGB iIn) {
            width = iIn.Width;
            height = iIn.Height;
            pixels = new byte[width, height];
            byte R, G, B;
            for (int i = 0; i < width; i++) {
                for (int j = 0; j < height; j++) {
                    iIn.GetPixel(i, j, out R, out G, out B);
                    pixels[i, j] = (byte)Math.Round(1.0 * (R + G + B) / 3.0);
                }
            }
        }

        /// <summary>
        /// Convert.ToByte turns each source pixel into a byte that is then scaled by 255, so a
        /// source value of 1 becomes white and 0 stays black. The dimensions come from the source's
        /// W and H.
        /// </summary>
        public FastGrayScale(FastBin iIn) {
            width = iIn.W;
            height = iIn.H;
            pixels = new byte[width, height];

            for (int i = 0; i < width; i++) {
                for (int j = 0; j < height; j++) {
                    pixels[i, j] = (byte)(Convert.ToByte(iIn.GetPixel(i,j)) * 255);
                }
            }
        }

        /// <summary>
        /// Reads the bitmap memory through LockBits and a raw pointer, storing the rounded mean of
        /// the three color bytes of each pixel, the same conversion the FastRGB constructor uses.
        /// </summary>
        public unsafe FastGrayScale(Bitmap iIn) {
            width = iIn.Width;
            height = iIn.Height;
            pixels = new byte[width, height];
            // pix is the number of bytes each pixel occupies in the locked buffer: 3 for 24 bpp,
            // and 4 for every 32 bpp layout including the converted fallback.
            int pix;
            double o;
            // The four listed formats are locked in their own pixel format, so their bytes are
            // read without conversion; any other format is converted to 32 bpp ARGB by the lock.
            PixelFormat lockFormat = iIn.PixelFormat;
            switch (iIn.PixelFormat) {
                case PixelFormat.Format32bppRgb: pix = 4; break;
                case PixelFormat.Format24bppRgb: pix = 3; break;
                case PixelFormat.Format32bppArgb: pix = 4; break;
                case PixelFormat.Format32bppPArgb: pix = 4; break;
                default: pix = 4; lockFormat = PixelFormat.Format32bppArgb; break;
            }
            // The lock covers the whole image, so bmd.Width equals width and the row-padding
            // arithmetic below holds; the buffer is read only.
            BitmapData bmd = iIn.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, lockFormat);

            // Scan0 points to the first byte of the top row. The pointer walks each row left to
            // right and is moved past any padding after each row.
            byte* s = (byte*)bmd.Scan0;
            for (int y = 0; y < height; y++) {
                for (int x = 0; x < width; x++) {
                    // In these layouts the bytes of a pixel lie in blue, green, red order, with
                    // alpha last for 32 bpp. The alpha byte is skipped, and the channel order does
                    // not matter for a plain mean.
                    o = 1.0 * (*s + s[1] + s[2]) / 3.0;
                    pixels[x, y] = (byte)Math.Round(o);
                    s = s + pix;
                }
                // After a row the pointer has advanced width times pix bytes, while rows are
                // Stride bytes apart; adding the difference skips the padding. Example: width 5 at
                // 24 bpp uses 15 bytes, so a stride of 16 skips 1 byte.
                s = s + bmd.Stride - bmd.Width * pix;
            }
            // Releases the lock taken above; because the mode was ReadOnly, nothing is written
            // back to the bitmap.
            iIn.UnlockBits(bmd);
        }

        /// <summary>
        /// Copies one channel or one HSV component of each source pixel into the gray array. An
        /// enum value outside the six defined ones falls to the default branch, which stores the
        /// rounded channel mean like the plain FastRGB constructor.
        /// </summary>
        public FastGrayScale(FastRGB iIn, SubColor sc) {
            width = iIn.Width;
            height = iIn.Height;
            pixels = new byte[width, height];

            byte R, G, B;

            // The switch is evaluated once outside the loops, so each branch repeats the same
            // column-major walk with a different per-pixel expression.
            switch (sc) {
                case SubColor.Red:
                    for (int i = 0; i < width; i++) {
                        for (int j = 0; j < height; j++) {
                            iIn.GetPixel(i, j, out R, out G, out B);
                            pixels[i, j] = R;
                        }
                    }
                    break;
                case SubColor.Green:
                    for (int i = 0; i < width; i++) {
                        for (int j = 0; j < height; j++) {
                            iIn.GetPixel(i, j, out R, out G, out B);
                            pixels[i, j] = G;
                        }
                    }
                    break;
                case SubColor.Blue:
                    for (int i = 0; i < width; i++) {
                        for (int j = 0; j < height; j++) {
                            iIn.GetPixel(i, j, out R, out G, out B);
                            pixels[i, j] = B;
                        }
                    }
                    break;
                case SubColor.Hue:
                    for (int i = 0; i < width; i++) {
                        for (int j = 0; j < height; j++) {
                            iIn.GetPixel(i, j, out R, out G, out B);
                            pixels[i, j] = FastHSV.getH(R, G, B);
                        }
                    }
                    break;
                case SubColor.Saturation:
                    for (int i = 0; i < width; i++) {
                        for (int j = 0; j < height; j++) {
                            iIn.GetPixel(i, j, out R, out G, out B);
                            pixels[i, j] = FastHSV.getS(R, G, B);
                        }
                    }
                    break;
                case SubColor.Value:
                    for (int i = 0; i < width; i++) {
                        for (int j = 0; j < height; j++) {
                            iIn.GetPixel(i, j, out R, out G, out B);
                            pixels[i, j] = FastHSV.getV(R, G, B);
                        }
                    }
                    break;
                default:
                    for (int i = 0; i < width; i++) {
                        for (int j = 0; j < height; j++) {
                            iIn.GetPixel(i, j, out R, out G, out B);
                            pixels[i, j] = (byte)Math.Round(1.0 * (R + G + B) / 3.0);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Uses the same locking and row-padding walk as the Bitmap constructor, but stores the
        /// channel or HSV component chosen by sc through a PixelSelector.
        /// </summary>
        public unsafe FastGrayScale(Bitmap iIn, SubColor sc) {
            width = iIn.Width;
            height = iIn.Height;
            pixels = new byte[width, height];
            int pix;
            // An unlisted source format is locked as 32 bpp ARGB, which converts it during the
            // lock so that pix = 4 matches the buffer.
            PixelFormat lockFormat = iIn.PixelFormat;
            switch (iIn.PixelFormat) {
                case PixelFormat.Format32bppRgb: pix = 4; break;
                case PixelFormat.Format24bppRgb: pix = 3; break;
                case PixelFormat.Format32bppArgb: pix = 4; break;
                case PixelFormat.Format32bppPArgb: pix = 4; break;
                default: pix = 4; lockFormat = PixelFormat.Format32bppArgb; break;
            }
            BitmapData bmd = iIn.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, lockFormat);

            PixelSelector sgc;
            switch (sc) {
                case SubColor.Red: sgc = (red, green, blue) => { return red; }; break;
                case SubColor.Green: sgc = (red, green, blue) => { return green; }; break;
                case SubColor.Blue: sgc = (red, green, blue) => { return blue; }; break;
                case SubColor.Hue: sgc = (red, green, blue) => { return FastHSV.getH(red, green, blue); }; break;
                case SubColor.Saturation: sgc = (red, green, blue) => { return FastHSV.getS(red, green, blue); }; break;
                case SubColor.Value: sgc = (red, green, blue) => { return FastHSV.getV(red, green, blue); }; break;
                // An undefined channel value falls back to the HSV value component here, whereas
                // the FastRGB channel constructor falls back to the channel mean.
                default: sgc = (red, green, blue) => { return FastHSV.getV(red, green, blue); }; break;
            }

            byte* s = (byte*)bmd.Scan0;
            for (int y = 0; y < height; y++) {
                for (int x = 0; x < width; x++) {
                    // Bytes are stored blue, green, red, so s[2] is passed as red, s[1] as green
                    // and s[0] as blue, matching the selector's parameter order.
                    pixels[x, y] = sgc(s[2], s[1], *s);
                    s = s + pix;
                }
                s = s + bmd.Stride - bmd.Width * pix;
            }
            // The lock must be released before the bitmap can be locked again by other code.
            iIn.UnlockBits(bmd);
        }

        /// <summary>
        /// Returns a deep copy typed as object; callers cast it back, as Gauss does for sigma 0.
        /// </summary>
        public object Clone() {
            return (new FastGrayScale(this));
        }

        /// <summary>
        /// Drops the only reference to the pixel array and forces a full, blocking garbage
        /// collection; the instance holds no unmanaged handle. Any later pixel method fails because
        /// pixels is null.
        /// </summary>
        public void Dispose() {
            this.pixels = null;
            GC.Collect();
        }

        public int Width {
            get { return width; }
        }

        public int Height {
            get { return height; }
        }

        /// <summary>
        /// Each read converts the pixels anew into a separate Bitmap, so repeated reads allocate
        /// repeatedly, and each returned Bitmap belongs to the caller.
        /// </summary>
        public Bitmap Image {
            get { return ToImage(); }
        }


        /// <summary>
        /// Builds an opaque 32 bpp premultiplied-ARGB bitmap with the gray value copied into blue,
        /// green and red. With alpha fixed at 255, premultiplied values equal plain ones. The
        /// dimensions come from the array itself, not from the cached fields.
        /// </summary>
        public unsafe Bitmap ToImage() {
            int w = pixels.GetLength(0);
            int h = pixels.GetLength(1);
            Bitmap oOut = new Bitmap(w, h, PixelFormat.Format32bppPArgb);
            BitmapData bmd = oOut.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.WriteOnly, PixelFormat.Format32bppPArgb);
            // Rows are walked in the outer loop, so the pointer only moves forward through the
            // bitmap memory.
            byte* s = (byte*)bmd.Scan0;
            for (int y = 0; y < h; y++) {
                for (int x = 0; x < w; x++) {
                    *s = pixels[x, y];
                    s[1] = pixels[x, y];
                    s[2] = pixels[x, y];
                    s[3] = 255;
                    s = s + 4;
                }
                // Skips any row padding so that each row starts at Scan0 plus a multiple of
                // Stride.
                s = s + bmd.Stride - bmd.Width * 4;
            }
            oOut.UnlockBits(bmd);
            return oOut;
        }

        /// <summary>
        /// Set the value of a pixel at the (x,y) position.
        /// </summary>
        /// <param name="x">The x coordinate.</param>
        /// <param name="y">The y coordinate.</param>
        /// <param name="v">The gray intensity.</param>
        public void SetPixel(int x, int y, byte v) {
            // No check beyond the array's own: coordinates outside 0..Width-1 or 0..Height-1 throw
            // IndexOutOfRangeException, as in every pixel accessor here.
            pixels[x, y] = v;
        }

        /// <summary>
        /// Set the value of a pixel at the (x,y) position
        /// </summary>
        /// <param name="x">The x coordinate.</param>
        /// <param name="y">The y coordinate.</param>
        /// <param name="c">The RGB color.</param>
        public void SetPixel(int x, int y, Color c) {
            // Stores the rounded mean of the three channels and ignores alpha, the same conversion
            // the FastRGB constructor uses.
            pixels[x, y] = (byte)Math.Round(1.0 * (c.R + c.G + c.B) / 3.0);
        }

        /// <summary>
        /// Returns the Color structure corresponding with the RGB value of a pixel at the (x,y) position.
        /// </summary> 
        /// <param name="x">The x coordinate.</param>
        /// <param name="y">The y coordinate.</param>
        /// <returns>RGB color.</returns>
        public Color GetPixelColor(int x, int y) {
            // The three-argument FromArgb sets alpha to 255, so the returned color is an opaque
            // gray.
            return Color.FromArgb(pixels[x, y], pixels[x, y], pixels[x, y]);
        }

        /// <summary>
        /// Return the pixel value at the specified position.
        /// </summary>
        /// <param name="x">The x coordinate.</param>
        /// <param name="y">The y coordinate.</param>
        /// <returns>The gray intensity.</returns>
        public byte GetPixel(int x, int y) {
            return pixels[x, y];
        }

        /// <summary>
        /// Return the pixel value at the specified position.
        /// </summary>
        /// <param name="x">The x coordinate.</param>
        /// <param name="y">The y coordinate.</param>
        /// <param name="v">The gray intensity.</param>
        public void GetPixel(int x, int y, out byte v) {
            v = pixels[x, y];
        }


//Gauß-Filter / Glättung

        public FastGrayScale GaussIp(int sigma) {
            // Separable Gaussian blur written back into this image. A horizontal pass stores
            // unrounded sums in d, then a vertical pass over d rounds once into pixels, and this
            // is returned for chaining. Sigma 0 returns at once without change.
            if (sigma == 0) return this;
            double[,] d = new double[width, height];
            double g, sumG, work;
            // Only the non-negative half of the symmetric kernel is stored; offsets index it
            // through Math.Abs(h).
            double[] G = new double[sigma + 1];
            for (int i = 0; i <=sigma; i++) {
                // The weight is exp(-i²/σ²) for offsets up to σ. Example: sigma 2 gives 1, e^-0.25
                // = 0.779 and e^-1 = 0.368 for offsets 0, 1 and 2.
                G[i] = Math.Exp(-1.0 * (i * i) / (sigma * sigma));
            }
            for (int i = 0; i < width; i++) {
                for (int j = 0; j < height; j++) {
                    sumG = 0d;
                    work = 0.0;
                    for (int h = -sigma; h <= sigma; h++) {
                        // Taps outside the image are skipped, and sumG adds only the taps used, so
                        // border pixels are divided by a smaller weight instead of being darkened
                        // by missing neighbors. Example with sigma 1 at x = 0: weights 1 and 0.368
                        // over values 100 and 0 give 100/1.368 = 73.1.
                        if (i + h >= 0 & i + h < width) {
                            g = G[Math.Abs(h)];
                            sumG = sumG + g;
                            work = work + g * pixels[i + h, j];
                        }
                    }
                    // d keeps the fractional result of the first pass so that rounding happens
                    // only once, after the vertical pass.
                    d[i, j] = 1.0 * work / sumG;
                }
            }
            for (int i = 0; i < width; i++) {
                for (int j = 0; j < height; j++) {
                    sumG = 0d;
                    work = 0.0;
                    for (int h = -sigma; h <= sigma; h++) {
                        if (j + h >= 0 & j + h < height) {
                            g = G[Math.Abs(h)];
                            sumG = sumG + g;
                            work = work + g * d[i, j + h];
                        }
                    }
                    // The vertical pass reads only d, so overwriting pixels here cannot disturb
                    // values that are still needed.
                    pixels[i, j] = (byte)Math.Round(1.0 * work / sumG);
                }
            }
            // Returning this lets calls chain, as the Smooth scaling path does.
            return this;
        }

        /// <summary>
        /// Same two-pass Gaussian as GaussIp, but it writes into a new image and leaves this
        /// unchanged. Sigma 0 returns a clone, so the result never shares storage with this.
        /// </summary>
        public FastGrayScale Gauss(int sigma) {
            if (sigma == 0) return (FastGrayScale)Clone();
            double[,] d = new double[width, height];
            double g, sumG, work;
            FastGrayScale oOut = new FastGrayScale(width, height);
            double[] G = new double[sigma + 1];
            for (int i = 0; i < (sigma + 1); i++) {
                G[i] = Math.Exp(-1.0 * (i * i) / (sigma * sigma));
            }
            for (int i = 0; i < width; i++) {
                for (int j = 0; j < height; j++) {
                    sumG = 0d;
                    work = 0.0;
                    for (int h = -sigma; h <= sigma; h++) {
                        if (i + h >= 0 & i + h < width) {
                            g = G[Math.Abs(h)];
                            sumG = sumG + g;
                            work = work + g * pixels[i + h, j];
                        }
                    }
                    d[i, j] = 1.0 * work / sumG;
                }
            }
            for (int i = 0; i < width; i++) {
                for (int j = 0; j < height; j++) {
                    sumG = 0d;
                    work = 0.0;
                    for (int h = -sigma; h <= sigma; h++) {
                        if (j + h >= 0 & j + h < height) {
                            g = G[Math.Abs(h)];
                            sumG = sumG + g;
                            work = work + g * d[i, j + h];
                        }
                    }
                    // Example: a single pixel of 100 in a black field with sigma 1 becomes
                    // 100/1.736 = 57.6 after the horizontal pass and 57.6/1.736 = 33.2 after the
                    // vertical one, stored as 33.
                    oOut.SetPixel(i, j, (byte)Math.Round(1.0 * work / sumG));
                }
            }
            return oOut;
        }
//Ende Gauß

//Skalierungsroutinen

        public FastGrayScale getScaledSection(Rectangle rec, int wOut, int hOut, ScaleType st) {
            // Region limits are normalized first. Width and height are raised to at least 2. A
            // region running past the right edge is cut so its last column is width - 2, and past
            // the bottom so its last row is height - 2. The output size is raised to at least 2 by
            // 2.
            if (rec.Width < 2) rec.Width = 2;
            if (rec.X + rec.Width > width) rec.Width = width - rec.X - 1;
            if (rec.Height < 2) rec.Height = 2;
            if (rec.Y + rec.Height > height) rec.Height = height - rec.Y - 1;
            if (wOut < 2) wOut = 2;
            if (hOut < 2) hOut = 2;

            // The output is created before the switch, so the default branch for an undefined type
            // can still return an all-black image of the requested size.
            FastGrayScale output = new FastGrayScale(wOut, hOut);

            double rX, rY;

            switch (st) {
                case ScaleType.Fast:
                    // Nearest-neighbor sampling with step (rec.Width - 1)/wOut. Example: rec.X 0,
                    // rec.Width 101 and wOut 50 give step 2, so output column 49 reads source
                    // column 98.
                    rX = 1.0 * (rec.Width - 1) / wOut;
                    rY = 1.0 * (rec.Height - 1) / hOut;

                    for (int i = 0; i < wOut; i++) {
                        int x = (int)Math.Round(rec.X + i * rX);
                        // The clamps guard only against rounding past the last image column or
                        // row.
                        if (x >= width) x = width - 1;
                        for (int j = 0; j < hOut; j++) {
                            int y = (int)Math.Round(rec.Y + j * rY);
                            if (y >= height) y = height - 1;
                            output.SetPixel(i, j, pixels[x, y]);
                        }
                    }
                    GC.Collect();
                    return output;

                case ScaleType.Smooth:
                    // The Fast result is a fresh object, so the in-place blur with sigma 1 smooths
                    // only that copy and this stays unchanged.
                    return this.getScaledSection(rec, wOut, hOut, ScaleType.Fast).GaussIp(1);

                case ScaleType.HighQuality:
                    // HighQuality scales the axes in turn. Columns are resampled into work, which
                    // keeps the region's full row count and fractional values. The rows of work
                    // are then resampled into output.
                    double[,] work = new double[wOut, rec.Height];
                    int lowX, highX;
                    int val;
                    double sum, count;

                    // Shrinking horizontally: each output column averages the source columns from
                    // lowX up to, but not including, highX around its center curX. Example: rec.X
                    // 0, rec.Width 300, wOut 100 give rX 3. For i = 10, curX is 30, and under
                    // banker's rounding lowX = Round(28.5) = 28 and highX = Round(31.5) = 32, so
                    // columns 28 to 31 are averaged.
                    if (rec.Width > wOut) {  //  h
                        rX = 1.0 * rec.Width / wOut;
                        rY = 1.0 * rec.Height / hOut;

                        for (int i = 0; i < wOut; i++) {
                            double curX = (rec.X + i * rX);

                            lowX = (int)Math.Max(Math.Round(curX - 0.5 * rX), 0);
                            highX = (int)Math.Min(Math.Round(curX + 0.5 * rX), width - 1);

                            for (int j = 0; j < rec.Height; j++) {
                                count = val = 0;
                                for (int h = lowX; h < highX; h++) {
                                    count++;
                                    val = val + pixels[h, rec.Y + j];
                                }
                                work[i, j] = 1.0 * val / count;
                            }
                        }
                    } else if (rec.Width == wOut) {
                        for (int i = 0; i < wOut; i++) {
                            for (int j = 0; j < rec.Height; j++) {
                                work[i, j] = pixels[rec.X + i, rec.Y + j];
                            }
                        }
                    } else if (rec.Width < wOut) {
                        // Enlarging horizontally: each output column blends two neighboring source
                        // columns by linear interpolation. The step (rec.Width - 1)/wOut keeps the
                        // right neighbor (int)curXa + 1 inside the region. Example: rec.X 0,
                        // rec.Width 11, wOut 20 give step 0.5, so i = 3 lands on 1.5 and takes
                        // half of column 1 and half of column 2.
                        rX = 1.0 * (rec.Width - 1) / wOut;

                        double curWeightB;
                        double curWeightA;

                        for (int i = 0; i < wOut; i++) {
                            double curXa;
                            curXa = (rec.X + i * rX);
                            // curWeightB is the fractional part of the position and weights the
                            // right column; curWeightA weights the left one, and the two always
                            // add up to 1.
                            curWeightB = curXa - (int)(curXa);
                            curWeightA = 1.0 - curWeightB;
                            for (int j = 0; j < rec.Height; j++) {
                                work[i, j] = curWeightA * pixels[(int)(curXa), rec.Y + j] + curWeightB * pixels[(int)(curXa) + 1, rec.Y + j];
                            }
                        }
                    }

                    // The vertical pass works on work, whose row 0 is region row rec.Y, so the
                    // positions j·rY start at 0 rather than at rec.Y, and highY is clamped to the
                    // last row of work.
                    if (rec.Height > hOut) { //v
                        rX = 1.0 * rec.Width / wOut;
                        rY = 1.0 * rec.Height / hOut;

                        for (int j = 0; j < hOut; j++) {
                            double curY = j * rY;

                            // Example: rec.Height 200 and hOut 50 give rY 4. For j = 5, curY is
                            // 20, lowY is Round(18) = 18 and highY is Round(22) = 22, so rows 18
                            // to 21 of work are averaged.
                            int lowY = (int)Math.Max(Math.Round(curY - 0.5 * rY), 0);
                            int highY = (int)Math.Min(Math.Round(curY + 0.5 * rY), rec.Height - 1);

                            for (int i = 0; i < wOut; i++) {
                                sum = count = 0;
                                for (int h = lowY; h < highY; h++) {
                                    count++;
                                    sum = sum + work[i, h];
                                }
                                output.SetPixel(i, j, (byte)Math.Round(1.0 * sum / count));
                            }
                        }
                    } else if (rec.Height == hOut) {
                        // Equal heights just round the work values into the output.
                        for (int j = 0; j < hOut; j++) {
                            for (int i = 0; i < wOut; i++) {
                                output.SetPixel(i, j, (byte)Math.Round(work[i, j]));
                            }
                        }
                    } else if (rec.Height < hOut) {
                        // Enlarging vertically mirrors the horizontal case; the step (rec.Height -
                        // 1)/hOut keeps row (int)curYa + 1 inside work.
                        rY = 1.0 * (rec.Height - 1) / hOut;
                        double curWeightB;
                        double curWeightA;

                        for (int j = 0; j < hOut; j++) {
                            double curYa;
                            curYa = j * rY;
                            curWeightB = curYa - (int)(curYa);
                            curWeightA = 1.0 - curWeightB;
                            for (int i = 0; i < wOut; i++) {
                                output.SetPixel(i, j, (byte)Math.Round(curWeightA * work[i, (int)(curYa)] + curWeightB * work[i, (int)(curYa) + 1]));
                            }
                        }
                    }
                    GC.Collect();
                    return output;

                default:
                    // Reached only for a ScaleType value outside the three defined ones; the
                    // output is returned still black.
                    return output;
            }
        }

        public FastGrayScale getScaledSection(int wOut, int hOut, ScaleType st) {
            // Scales the whole image. The full-size rectangle does not run past the edges, so the
            // clipping in the main overload leaves it unchanged.
            return (this.getScaledSection(new Rectangle(0, 0, width, height), wOut, hOut, st));
        }
//Ende Skalierung

//Binarisieren
        
        /// <summary>
        /// Binarizes image by threshold value. Works a copy out of method, leaves this unchanged.
        /// </summary>
        /// <param name="threshold"></param>
        /// <returns>The FastGrayScale object, with every pixel either 255 or 0.</returns>
        public FastGrayScale Binarize(byte threshold) {
            // Only values strictly greater than the threshold become 255. Threshold 128 maps 128
            // to 0 and 129 to 255; threshold 255 yields an all-black result.
            FastGrayScale oOut = new FastGrayScale(width, height);
            for (int x = 0; x < width; x++) {
                for (int y = 0; y < height; y++) {
                    if (pixels[x, y] > threshold) {
                        oOut.SetPixel(x, y, 255);
                    } else {
                        oOut.SetPixel(x, y, 0);
                    }
                }
            }
            return oOut;
        }

        /// <summary>
        /// Binarizes image by threshold value. Works the FastGrayScale object itself.
        /// </summary>
        /// <param name="threshold"></param>
        public void BinarizeIp(byte threshold) {
            // Same rule as Binarize, applied to this image's own array.
            for (int x = 0; x < width; x++) {
                for (int y = 0; y < height; y++) {
                    if (pixels[x, y] > threshold) {
                        pixels[x, y] = 255;
                    } else {
                        pixels[x, y] = 0;
                    }
                }
            }
        }
//Ende Binarisieren

//Histogramm

        /// <summary>
        /// Calculates a histogram from a FastGrayScale object.
        /// </summary>
        /// <returns>An array of 256 integers for 256 levels of gray.</returns>
        public int[] Histogram() {
            // Each gray byte indexes its own bin directly, so the 256 counts always sum to width
            // times height.
            int[] histo = new int[256];
            for (int x = 0; x < width; x++) {
                for (int y = 0; y < height; y++) {
                    histo[pixels[x, y]]++;
                }
            }
            return histo;
        }

        /// <summary>
        /// Calculates a colours smooth histogram from a FastGrayScale object.
        /// </summary>
        /// <returns>An array of 256 integers for 256 levels of gray.</returns>
        public int[] SmoothHistogram(int sigma) {
            // Builds a fresh histogram and passes it to the private overload; the histogram itself
            // is not kept.
            return SmoothHistogram(Histogram(), sigma);
        }

        /// <summary>
        /// Calculates a smooth Histogram from an already created histogram.
        /// </summary>
        /// <param name="unsmooth">The histogram.</param>
        /// <returns>An array of 256 integers for 256 levels of gray.</returns>
        private int[] SmoothHistogram(int[] unsmooth, int sigma) {
            // Sigma 0 returns a copy of the input counts, so the caller never gets back the array
            // it passed in.
            if (sigma == 0) return (int[])unsmooth.Clone();

            int[] smooth = new int[256];
            double g, sumG, sumI;
            // The array holds 2σ+1 weights, but only indices 0 to σ are read, through Math.Abs(h).
            double[] G = new double[2 * sigma + 1];
            for (int i = 0; i < 2 * sigma + 1; i++) {
                G[i] = Math.Exp(-1.0 * (i * i) / (sigma * sigma));
            }
            for (int i = 0; i < 256; i++) {
                sumG = 0d;
                sumI = 0.0;
                for (int h = -sigma; h <= sigma; h++) {
                    if (i + h >= 0 & i + h < 256) {
                        g = G[Math.Abs(h)];
                        sumG = sumG + g;
                        sumI = sumI + g * unsmooth[i + h];
                    }
                }
                // Each bin is the weighted sum of its neighbors, not divided by sumG, so the
                // totals grow by roughly the kernel sum. Example with sigma 1: a lone bin of 10
                // stays 10, and each neighbor becomes Round(3.68) = 4.
                smooth[i] = (int)Math.Round(sumI);
            }
            return smooth;
        }
//Ende Histo

//Tophat-Planarisation

        /// <summary>
        /// Corrects an image by substracting its own inverted local mean.
        /// </summary>
        /// <param name="fSize">Filter size used for the mean.</param>
        public void PlanIp(int fSize) {
            // Subtracts the local box mean from each pixel and shifts the result to 128. Example:
            // pixel 90 with local mean 120 becomes 98, and any uniform area becomes 128, which
            // flattens slow brightness gradients.
            int val;
            byte[,] m = Mean(fSize);
            for (int i = 0; i < width; i++) {
                for (int j = 0; j < height; j++) {
                    val = pixels[i, j] - m[i, j] + 128;
                    // Clamping keeps extreme differences in range: pixel 250 on a mean of 50 would
                    // give 328 and is stored as 255.
                    if (val < 0) val = 0;
                    if (val > 255) val = 255;
                    pixels[i, j] = (byte)val;
                }
            }
        }

        /// <summary>
        /// Corrects an image by substracting its own inverted local mean. Does not chnage the object, but returning a new one.
        /// </summary>
        /// <param name="fSize">Filter size used for the mean.</param>
        /// <returns>A new FastGrayScale object.</returns>
        public FastGrayScale Plan(int fSize) {
            // Same computation as PlanIp, written into a new image so that this is not changed.
            FastGrayScale oOut = new FastGrayScale(width, height);
            int val;
            byte[,] m = Mean(fSize);
            for (int i = 0; i < width; i++) {
                for (int j = 0; j < height; j++) {
                    val = pixels[i, j] - m[i, j] + 128;
                    if (val < 0) val = 0;
                    if (val > 255) val = 255;
                    oOut.SetPixel(i, j, (byte)val);
                }
            }
            return oOut;
        }
//Ende Tophat

//Mittelwert

        /// <summary>
        /// Returns the local mean values.
        /// </summary>
        /// <param name="fSize">The size of the filter used for the mean.</param>
        /// <returns>An array with the mean values.</returns>
        private byte[,] Mean(int fSize) {
            // Separable running-sum box mean with radius fSize/2. One pass runs down each column
            // into h, and a second runs along each row of h into m. Each step adds the sample
            // entering the window and removes the one leaving it, so the cost does not depend on
            // the radius. q counts the samples in the window, so near the borders the mean covers
            // only the in-image part. fSize 4 and 5 both give radius 2, and fSize 0 or 1 copies
            // the image.
            double val;
            int q;
            byte[,] m = new byte[width, height];
            double[,] h = new double[width, height];
            int fRad = fSize / 2;

            for (int i = 0; i < width; i++) {
                val = q = 0;
                // Starting at -fRad preloads the window, so at j = 0 it holds rows 0 to fRad.
                // Example with radius 2: rows 0, 1 and 2 with q = 3; from j = 3 on, one row leaves
                // at each step and q stays 5.
                for (int j = -fRad; j < height + fRad; j++) {
                    // Only existing rows are added; in the trailing steps j + fRad has passed the
                    // bottom, so nothing enters.
                    if (j + fRad < height) {
                        val += pixels[i, j + fRad];
                        q++;
                    }

                    // j - fRad > 0 means that row j - fRad - 1 exists; it is the row that has just
                    // left the window running from j - fRad to j + fRad.
                    if (j - fRad > 0) {
                        val -= pixels[i, j - fRad - 1];
                        q--;
                    }

                    // Results are stored only for j inside the image; the trailing steps past
                    // height drain the window so that the last rows get their shrinking border
                    // averages.
                    if (j >= 0 && j < height) {
                        h[i, j] = 1.0 * val / q;
                    }
                }
            }

            // The second pass repeats the scheme along x over the column means in h, rounding only
            // here.
            for (int i = 0; i < height; i++) {
                val = q = 0;
                for (int j = -fRad; j < width + fRad; j++) {
                    if (j + fRad < width) {
                        val += h[j + fRad, i];
                        q++;
                    }

                    if (j - fRad > 0) {
                        val -= h[j - fRad - 1, i];
                        q--;
                    }

                    if (j >= 0 && j < width) {
                        m[j, i] = (byte)Math.Round(1.0 * val / q);
                    }
                }
            }
            return m;
        }
//Ende Mittelwert

        //Outlining

        /// <summary>
        /// Sets all pixels within the margin of the given width to 255.
        /// </summary>
        /// <param name="offset"></param>
        /// <returns>A new FastGrayScale object.</returns>
        public FastGrayScale BrightenMargin(int offset) {
            // Copies the image and overwrites a frame of offset pixels on every side with 255.
            // Offset 0 gives a plain copy; an offset of at least half the smaller side makes the
            // whole image white.
            FastGrayScale oOut = new FastGrayScale(width, height);
            for (int x = 0; x < width; x++) {
                for (int y = 0; y < height; y++) {
                    if (x < offset || x >= width - offset || y < offset || y >= height - offset) {
                            oOut.SetPixel(x, y, 255);
                    } else {
                        oOut.SetPixel(x, y, pixels[x,y]);
                    }
                }
            }
            return oOut;
        }

        /// <summary>
        /// Sets all pixels within the margin of the given width to 255.
        /// This overwrites the FastGrayScaleObject.
        /// </summary>
        /// <param name="offset"></param>
        public void BrightenMarginIp(int offset) {
            // Writes only the frame, in place. When a column reaches its first interior row, y
            // jumps to height - offset - 1, and the loop increment lands on the first bottom frame
            // row, so interior pixels are never visited. With offset 0 the test fails at y = 0, y
            // jumps to height - 1, and the column ends unchanged.
            for (int x = 0; x < width; x++) {
                for (int y = 0; y < height; y++) {
                    if (x < offset || x >= width - offset || y < offset || y >= height - offset) {
                        pixels[x, y] = (byte)255;
                    } else {
                        y = height - offset - 1;
                    }
                }
            }
        }

//Filter

        /// <summary>
        /// Calculates the perncentage that a pixel with the specified value occurs within the image.
        /// </summary>
        /// <param name="value"></param>
        /// <returns>The percentage of pixel with this value.</returns>
        public double PercentageOf(byte value) {
            // Share of pixels equal to value, in percent: 50 matches in a 20 by 10 image give 25.
            // An empty image gives NaN, because the double division is 0 by 0.
            int count = 0;
            for (int x = 0; x < width; x++) {
                for (int y = 0; y < height; y++) {
                    if (pixels[x, y] == value) count++;
                }
            }
            return 100.0 * count / (width * height);
        }

        /// <summary>
        /// Calculates the percentage that a pixel with the specified value occurs withing the image. Pixel within the surrounding margin are not consired.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="margin"></param>
        /// <returns>The percentage of pixel with this value, extracting the bordering pixel.</returns>
        public double PercentageOf(byte value, int margin) {
            // Counts and divides only over the interior left after removing margin pixels on each
            // side; with margin 5 on a 100 by 50 image, the denominator is 90 times 40.
            int count = 0;
            for (int x = margin; x < width - margin; x++) {
                for (int y = margin; y < height - margin; y++) {
                    if (pixels[x, y] == value) count++;
                }
            }
            return 100.0 * count / ((width - 2 * margin) * (height - 2 * margin));
        }

        /// <summary>
        /// Same count as PercentageOf, without the division.
        /// </summary>
        public int QuantityOf(byte value) {
            int count = 0;
            for (int x = 0; x < width; x++) {
                for (int y = 0; y < height; y++) {
                    if (pixels[x, y] == value) count++;
                }
            }
            return count;
        }

        /// <summary>
        /// Sobel edge magnitude. The absolute x and y responses are each capped at 255, added,
        /// scaled by factor and capped again. Example: a vertical step from 0 to 100 gives Gx =
        /// 400, capped to 255, and Gy = 0, so factor 0.5 stores 127. The one-pixel border of the
        /// result stays 0 because the loops skip it.
        /// </summary>
        public FastGrayScale Sobel(double factor) {
            FastGrayScale oOut = new FastGrayScale(width, height);
            for (int i = 1; i < width-1; i++) {
                for (int j = 1; j < height - 1; j++) {
                    // Gx is the right column minus the left, weighted 1, 2, 1 down the rows; Gy is
                    // the top row minus the bottom row, weighted the same way across the columns.
                    int Gx = -1 * pixels[i - 1, j - 1] + pixels[i + 1, j - 1] - 2 * pixels[i - 1, j] + 2 * pixels[i + 1, j] - pixels[i - 1, j + 1] + pixels[i + 1, j + 1];

                    if (Gx < 0) Gx = -Gx;
                    if (Gx > 255) Gx = 255;
                    int Gy = pixels[i - 1, j - 1] + 2 * pixels[i, j - 1] + pixels[i + 1, j - 1] - pixels[i - 1, j + 1] - 2 * pixels[i, j + 1] - pixels[i + 1, j + 1];

                    // Each directional response is capped on its own before the sum, so the sum
                    // before factor is applied can reach 510.
                    if (Gy < 0) Gy = -Gy;
                    if (Gy > 255) Gy = 255;
                    // The cast truncates toward zero, and the cap keeps the stored byte in range
                    // for factors above 0.5.
                    int output = (int)(factor * (Gx + Gy));
                    if (output > 255) output = 255;

                    oOut.SetPixel(i, j, (byte)output);
                }
            }
            return oOut;
        }

        /// <summary>
        /// Discretizes an image by a given step.
        /// </summary>
        /// <param name="step">The maximum difference two pixel can get.</param>
        /// <returns></returns>
        public FastGrayScale Discrete(int step) {
            // Integer division floors each value to a multiple of step: step 32 maps 100 to 96 and
            // 31 to 0. A step of 0 throws DivideByZeroException.
            FastGrayScale oOut = new FastGrayScale(width, height);

            for (int i = 0; i < width; i++) {
                for (int j = 0; j < height; j++) {
                    oOut.SetPixel(i, j, (byte)(pixels[i, j] / step * step));
                }
            }
            return (oOut);
        }

        /// <summary>
        /// Saturating per-pixel sum: 200 + 100 stores 255. iIn is read at every coordinate of this
        /// image, so it must be at least as large.
        /// </summary>
        public FastGrayScale Add(FastGrayScale iIn) {
            int temp;
            FastGrayScale oOut = new FastGrayScale(width, height);
            for (int i = 0; i < width; i++) {
                for (int j = 0; j < height; j++) {
                    temp = pixels[i, j] + iIn.GetPixel(i, j);
                    if (temp > 255) temp = 255;
                    oOut.SetPixel(i, j, (byte)temp);
                }
            }
            return oOut;
        }

        /// <summary>
        /// Weighted blend in which percentage is the share of iIn: 0 returns this image's values
        /// and 100 those of iIn. The byte cast truncates, so blending 100 and 101 at 50 gives 100.5
        /// and stores 100.
        /// </summary>
        public FastGrayScale Merge(FastGrayScale iIn, double percentage) {
            FastGrayScale oOut = new FastGrayScale(width, height);
            // The percentage is turned into a weight from 0 to 1 once, before the loops.
            percentage /= 100.0;
            double temp;
            for (int i = 0; i < width; i++) {
                for (int j = 0; j < height; j++) {
                    temp = (1 - percentage) * (pixels[i, j]) + percentage * (iIn.GetPixel(i, j));
                    if (temp > 255.0) temp = 255.0;
                    oOut.SetPixel(i, j, (byte)temp);
                }
            }
            return oOut;
        }

        /// <summary>
        /// Same blend as Merge, overwriting this image's own pixels.
        /// </summary>
        public void MergeIp(FastGrayScale iIn, double percentage) {
            percentage /= 100.0;
            double temp;
            for (int i = 0; i < width; i++) {
                for (int j = 0; j < height; j++) {
                    temp = (1 - percentage) * (pixels[i, j]) + percentage * (iIn.GetPixel(i, j));
                    if (temp > 255.0) temp = 255.0;
                    pixels[i, j] = (byte)temp;
                }
            }
        }

        /// <summary>
        /// Difference clipped at 0: 50 - 80 stores 0, while 80 - 50 stores 30.
        /// </summary>
        public FastGrayScale Sub(FastGrayScale iIn) {
            FastGrayScale oOut = new FastGrayScale(width, height);
            int temp = 0;

            for (int i = 0; i < width; i++) {
                for (int j = 0; j < height; j++) {
                    temp = pixels[i, j] - iIn.GetPixel(i, j);
                    if (temp < 0) temp = 0;
                    oOut.SetPixel(i, j, (byte)temp);
                }
            }
            return oOut;
        }

        /// <summary>
        /// Maps each value v to 255 - v, so 0 and 255 swap and 128 becomes 127.
        /// </summary>
        public FastGrayScale Invert() {
            FastGrayScale oOut = new FastGrayScale(width, height);

            for (int i = 0; i < width; i++) {
                for (int j = 0; j < height; j++) {
                    oOut.SetPixel(i, j, (byte)(255 - pixels[i, j]));
                }
            }

            return oOut;
        }

        /// <summary>
        /// Adaptive local contrast stretch. First an edge strength kappa is computed. Then each
        /// pixel gets a kappa-weighted local mean m and a contrast s = (|l - m| / (l + m))^r, and
        /// the new value is derived from m and s. Pixels closer than fSize to the border stay 0 in
        /// the result.
        /// </summary>
        public FastGrayScale ContrastEnhancement(double r, int fSize) {
            FastGrayScale oOut = new FastGrayScale(width, height);

            int val1, val2;
            double s, m, val;
            double a;
            double Z;
            int[,] kappa = new int[width, height];

            for (int x = 1; x < width - 1; x++) {
                for (int y = 1; y < height - 1; y++) {
                    val1 = Math.Abs(
                        pixels[x - 1, y + 1] + pixels[x, y + 1] + pixels[x + 1, y + 1] 
                        - pixels[x - 1, y - 1] - pixels[x, y - 1] - pixels[x + 1, y - 1]
                    );
                    val2 = Math.Abs(
                        pixels[x - 1, y + 1] + pixels[x - 1, y] + pixels[x - 1, y - 1]
                        - pixels[x + 1, y + 1] - pixels[x + 1, y] - pixels[x + 1, y - 1]
                    );
                    // kappa is the larger of two absolute differences over a 3 by 3 block: the row
                    // below minus the row above, and the left column minus the right. The
                    // outermost pixels keep kappa 0 and add nothing to any weighted mean.
                    kappa[x, y] = Math.Max(val1, val2);
                }
            }

            for (int x = fSize; x < width - fSize; x++) {
                for (int y = fSize; y < height - fSize; y++) {
                    val = 0;
                    Z = 0;
                    // The window runs from x - fSize up to x + fSize - 1, so it spans 2·fSize
                    // columns and rows; fSize 1 uses a 2 by 2 block.
                    for (int x2 = x - fSize; x2 < x + fSize; x2++) {
                        for (int y2 = y - fSize; y2 < y + fSize; y2++) {
                            // Each pixel counts in proportion to its edge strength, so m follows
                            // the gray levels near edges rather than those of flat areas.
                            val = val + kappa[x2, y2] * pixels[x2, y2];
                            Z = Z + kappa[x2, y2];
                        }
                    }

                    // A window without edges has no weights, so m falls back to 1 instead of
                    // dividing by zero.
                    if (Z != 0) {
                        m = 1.0 * val / Z;
                    } else {
                        m = 1.0;
                    }

                    // Fall l_{i,j} = m = 0
                    // da das nur im Hintergrund (weiß) vorkommt → Wir nehmen s=0 für diesen Fall
                    if (pixels[x, y] == 0 && m == 0) {
                        s = 0;
                    } else {
                        // For r = 1 the formulas below reproduce the original value, since m(1 -
                        // s)/(1 + s) simplifies to l. An r below 1 raises s and pushes values away
                        // from m. Example: l 50, m 100 and r 0.5 give s = 0.577 and a =
                        // 100·0.423/1.577 = 26.8, stored as 27.
                        s = Math.Pow(Math.Abs(1.0 * (pixels[x, y] - m) / (pixels[x, y] + m)), r);
                    }

                    // Pixels at or below m are mapped below m, and brighter ones above it; the
                    // result is clamped to 0..255 before rounding.
                    if (pixels[x, y] <= m) {
                        a = 1.0 * m * (1 - s) / (1 + s);
                    } else {
                        a = 1.0 * m * (1 + s) / (1 - s);
                    }
                    if (a > 255.0) a = 255.0;
                    if (a < 0) a = 0.0;
                    oOut.SetPixel(x, y, (byte)Math.Round(a));
                }
            }

            return oOut;
        }

//Morphologischer Filter

        /// <summary>
        /// Detects all darkest pixels within a given circular radius.
        /// </summary>
        /// <param name="r"></param>
        /// <returns></returns>
        public FastGrayScale Min(int r) {
            // Gray-level erosion with a disc of radius r, done in place. Each pixel takes the
            // minimum of the copy oIn over the disc clipped to the image, so changed pixels never
            // feed later ones. Column offset h gets half-height n = Round(√(r² - h²)). For r = 2
            // this is 2 for h = 0 and ±1, and 0 for ±2, covering 17 pixels. Returns this.
            FastGrayScale oIn = new FastGrayScale(this);

            int n, h;
            for (int i = 0; i < width; i++) {
                for (int j = 0; j < height; j++) {
                    // The pixel starts from its own old value, so with r = 0 the image is
                    // unchanged.
                    pixels[i, j] = oIn.GetPixel(i, j);
                    // h is limited so that i + h stays inside the image, and m is limited the same
                    // way for rows.
                    for (h = Math.Max(-i, -r); h <= Math.Min(width - i - 1, r); h++) {
                        n = (int)Math.Round(Math.Sqrt(1.0 * (r * r - h * h)));
                        for (int m = Math.Max(-n, -j); m <= Math.Min(n, height - j - 1); m++) {
                            if (oIn.GetPixel(i + h, j + m) < pixels[i, j]) pixels[i, j] = oIn.GetPixel(i + h, j + m);
                        }
                    }
                }
            }

            return this;
        }

        /// <summary>
        /// Detects all darkest pixels within a given circular radius and extracts them.
        /// </summary>
        /// <param name="r"></param>
        /// <returns></returns>
        public FastGrayScale MinBin(int r) {
            // Binary erosion in place: a pixel of 255 becomes 0 when the copy oIn holds a 0
            // anywhere in the same clipped disc that Min uses. Pixels other than 255 are left as
            // they are, and only exact 0 values count as dark neighbors.
            FastGrayScale oIn = new FastGrayScale(this);

            int n, h;
            for (int i = 0; i < width; i++) {
                for (int j = 0; j < height; j++) {
                    if (pixels[i, j] == 255) {
                        for (h = Math.Max(-i, -r); h <= Math.Min(width - i - 1, r); h++) {
                            n = (int)Math.Round(Math.Sqrt(1.0 * (r * r - h * h)));
                            for (int m = Math.Max(-n, -j); m <= Math.Min(n, height - j - 1); m++) {
                                if (oIn.GetPixel(i + h, j + m) == 0) {
                                    pixels[i, j] = 0;
                                    // Setting both loop counters to r + 1 leaves both loops at
                                    // once, since n never exceeds r; one dark neighbor is enough.
                                    m = r + 1;
                                    h = r + 1;
                                }
                            }
                        }
                    }
                }
            }

            return this;
        }

        /// <summary>
        /// Detects all darkest pixels within a 4-neighbourhood.
        /// </summary>
        /// <returns></returns>
        public FastGrayScale Min4() {
            // Minimum over the pixel and its four direct neighbors, read from this image and
            // written into the copy s. Only pixels at least two away from each edge are filtered,
            // so a two-pixel frame is returned as copied.
            FastGrayScale s = new FastGrayScale(this);
            for (int i = 2; i < width - 2; i++) {
                for (int j = 2; j < height - 2; j++) {
                    if (pixels[i - 1, j] < s.GetPixel(i, j)) {
                        s.SetPixel(i, j, pixels[i - 1, j]);
                    }
                    if (pixels[i, j - 1] < s.GetPixel(i, j)) {
                        s.SetPixel(i, j, pixels[i, j - 1]);
                    }
                    if (pixels[i, j + 1] < s.GetPixel(i, j)) {
                        s.SetPixel(i, j, pixels[i, j + 1]);
                    }
                    if (pixels[i + 1, j] < s.GetPixel(i, j)) {
                        s.SetPixel(i, j, pixels[i + 1, j]);
                    }
                }
            }
            return s;
        }

        /// <summary>
        /// Detects all darkest pixels within a 3x3 neigbourhood.
        /// </summary>
        /// <returns></returns>
        public FastGrayScale Min9() {
            // Minimum over the full 3 by 3 block, with the same two-pixel unfiltered frame as
            // Min4. It reads this image and writes the copy, so results never cascade.
            FastGrayScale s = new FastGrayScale(this);
            for (int i = 2; i < width - 2; i++) {
                for (int j = 2; j < height - 2; j++) {
                    if (pixels[i - 1, j - 1] < s.GetPixel(i, j)) {
                        s.SetPixel(i, j, pixels[i - 1, j - 1]);
                    }
                    if (pixels[i - 1, j] < s.GetPixel(i, j)) {
                        s.SetPixel(i, j, pixels[i - 1, j]);
                    }
                    if (pixels[i - 1, j + 1] < s.GetPixel(i, j)) {
                        s.SetPixel(i, j, pixels[i - 1, j + 1]);
                    }
                    if (pixels[i, j - 1] < s.GetPixel(i, j)) {
                        s.SetPixel(i, j, pixels[i, j - 1]);
                    }
                    if (pixels[i, j + 1] < s.GetPixel(i, j)) {
                        s.SetPixel(i, j, pixels[i, j + 1]);
                    }
                    if (pixels[i + 1, j - 1] < s.GetPixel(i, j)) {
                        s.SetPixel(i, j, pixels[i + 1, j - 1]);
                    }
                    if (pixels[i + 1, j] < s.GetPixel(i, j)) {
                        s.SetPixel(i, j, pixels[i + 1, j]);
                    }
                    if (pixels[i + 1, j + 1] < s.GetPixel(i, j)) {
                        s.SetPixel(i, j, pixels[i + 1, j + 1]);
                    }
                }
            }
            return s;
        }

        /// <summary>
        /// Detects all darkest pixels in a 3x3 and a +-shaped neigbourhood.
        /// </summary>
        /// <returns></returns>
        public FastGrayScale Min21() {
            // Minimum over the 5 by 5 block without its four corners, 21 pixels including the
            // center. The two-pixel frame that offsets of ±2 require is left unfiltered.
            FastGrayScale s = new FastGrayScale(this);
            for (int i = 2; i < width - 2; i++) {
                for (int j = 2; j < height - 2; j++) {
                    if (pixels[i - 2, j - 1] < s.GetPixel(i, j)) {
                        s.SetPixel(i, j, pixels[i - 2, j - 1]);
                    }
                    if (pixels[i - 2, j] < s.GetPixel(i, j)) {
                        s.SetPixel(i, j, pixels[i - 2, j]);
                    }
                    if (pixels[i - 2, j + 1] < s.GetPixel(i, j)) {
                        s.SetPixel(i, j, pixels[i - 2, j + 1]);
                    }
                    if (pixels[i - 1, j - 2] < s.GetPixel(i, j)) {
                        s.SetPixel(i, j, pixels[i - 1, j - 2]);
                    }
                    if (pixels[i - 1, j - 1] < s.GetPixel(i, j)) {
                        s.SetPixel(i, j, pixels[i - 1, j - 1]);
                    }
                    if (pixels[i - 1, j] < s.GetPixel(i, j)) {
                        s.SetPixel(i, j, pixels[i - 1, j]);
                    }
                    if (pixels[i - 1, j + 1] < s.GetPixel(i, j)) {
                        s.SetPixel(i, j, pixels[i - 1, j + 1]);
                    }
                    if (pixels[i - 1, j + 2] < s.GetPixel(i, j)) {
                        s.SetPixel(i, j, pixels[i - 1, j + 2]);
                    }
                    if (pixels[i, j - 2] < s.GetPixel(i, j)) {
                        s.SetPixel(i, j, pixels[i, j - 2]);
                    }
                    if (pixels[i, j - 1] < s.GetPixel(i, j)) {
                        s.SetPixel(i, j, pixels[i, j - 1]);
                    }
                    if (pixels[i, j + 1] < s.GetPixel(i, j)) {
                        s.SetPixel(i, j, pixels[i, j + 1]);
                    }
                    if (pixels[i, j + 2] < s.GetPixel(i, j)) {
                        s.SetPixel(i, j, pixels[i, j + 2]);
                    }
                    if (pixels[i + 1, j - 2] < s.GetPixel(i, j)) {
                        s.SetPixel(i, j, pixels[i + 1, j - 2]);
                    }
                    if (pixels[i + 1, j - 1] < s.GetPixel(i, j)) {
                        s.SetPixel(i, j, pixels[i + 1, j - 1]);
                    }
                    if (pixels[i + 1, j] < s.GetPixel(i, j)) {
                        s.SetPixel(i, j, pixels[i + 1, j]);
                    }
                    if (pixels[i + 1, j + 1] < s.GetPixel(i, j)) {
                        s.SetPixel(i, j, pixels[i + 1, j + 1]);
                    }
                    if (pixels[i + 1, j + 2] < s.GetPixel(i, j)) {
                        s.SetPixel(i, j, pixels[i + 1, j + 2]);
                    }
                    if (pixels[i + 2, j - 1] < s.GetPixel(i, j)) {
                        s.SetPixel(i, j, pixels[i + 2, j - 1]);
                    }
                    if (pixels[i + 2, j] < s.GetPixel(i, j)) {
                        s.SetPixel(i, j, pixels[i + 2, j]);
                    }
                    if (pixels[i + 2, j + 1] < s.GetPixel(i, j)) {
                        s.SetPixel(i, j, pixels[i + 2, j + 1]);
                    }
                }
            }
            return s;
        }
        /// <summary>
        /// Detects all darkest pixels within the 3x3 neigbourhood. Overwrites the current object.
        /// </summary>
        public void Min9Ip() {
            // In-place 3 by 3 minimum that reads only from the snapshot s. Unlike Min9, it filters
            // everything except a one-pixel frame.
            FastGrayScale s = new FastGrayScale(this);
            for (int i = 1; i < width - 1; i++) {
                for (int j = 1; j < height - 1; j++) {
                    // Each pixel restarts from its snapshot value before it is compared with its
                    // eight neighbors.
                    pixels[i, j] = s.GetPixel(i, j);
                    if (s.GetPixel(i - 1, j - 1) < pixels[i, j]) {
                        pixels[i, j] = s.GetPixel(i - 1, j - 1);
                    }
                    if (s.GetPixel(i - 1, j) < pixels[i, j]) {
                        pixels[i, j] = s.GetPixel(i - 1, j);
                    }
                    if (s.GetPixel(i - 1, j + 1) < pixels[i, j]) {
                        pixels[i, j] = s.GetPixel(i - 1, j + 1);
                    }
                    if (s.GetPixel(i, j - 1) < pixels[i, j]) {
                        pixels[i, j] = s.GetPixel(i, j - 1);
                    }
                    if (s.GetPixel(i, j + 1) < pixels[i, j]) {
                        pixels[i, j] = s.GetPixel(i, j + 1);
                    }
                    if (s.GetPixel(i + 1, j - 1) < pixels[i, j]) {
                        pixels[i, j] = s.GetPixel(i + 1, j - 1);
                    }
                    if (s.GetPixel(i + 1, j) < pixels[i, j]) {
                        pixels[i, j] = s.GetPixel(i + 1, j);
                    }
                    if (s.GetPixel(i + 1, j + 1) < pixels[i, j]) {
                        pixels[i, j] = s.GetPixel(i + 1, j + 1);
                    }
                }
            }
        }

//Max-Filter
        /// <summary>
        /// Detects all brightest pixels within a given circular radius.
        /// </summary>
        /// <param name="r"></param>
        /// <returns></returns>
        public FastGrayScale Max(int r) {
            // Gray-level dilation, the mirror of Min: each pixel takes the maximum of the copy oIn
            // over the same clipped disc of radius r, written in place, and this is returned.
            FastGrayScale oIn = new FastGrayScale(this);

            int n, h;
            for (int i = 0; i < width; i++) {
                for (int j = 0; j < height; j++) {
                    pixels[i, j] = oIn.GetPixel(i, j);
                    for (h = Math.Max(-i, -r); h <= Math.Min(width - i - 1, r); h++) {
                        n = (int)Math.Round(Math.Sqrt(1.0 * (r * r - h * h)));
                        for (int m = Math.Max(-n, -j); m <= Math.Min(n, height - j - 1); m++) {
                            if (oIn.GetPixel(i + h, j + m) > pixels[i, j]) pixels[i, j] = oIn.GetPixel(i + h, j + m);
                        }
                    }
                }
            }

            return this;
        }

        /// <summary>
        /// Detects all brightest pixels within a given circular radius and extracts them.
        /// </summary>
        /// <param name="r"></param>
        /// <returns></returns>
        public FastGrayScale MaxBin(int r) {
            // Binary dilation in place: a pixel of 0 becomes 255 when oIn holds 255 anywhere in
            // the disc. Other values are left alone, and the r + 1 assignments end both loops
            // after the first hit.
            FastGrayScale oIn = new FastGrayScale(this);

            int n, h;
            for (int i = 0; i < width; i++) {
                for (int j = 0; j < height; j++) {
                    if (pixels[i, j] == 0) {
                        for (h = Math.Max(-i, -r); h <= Math.Min(width - i - 1, r); h++) {
                            n = (int)Math.Round(Math.Sqrt(1.0 * (r * r - h * h)));
                            for (int m = Math.Max(-n, -j); m <= Math.Min(n, height - j - 1); m++) {
                                if (oIn.GetPixel(i + h, j + m) == 255) {
                                    pixels[i, j] = 255;
                                    m = r + 1;
                                    h = r + 1;
                                }
                            }
                        }
                    }
                }
            }

            return this;
        }

        /// <summary>
        /// Detects all brightest pixels within a recangular neigbourhood.
        /// </summary>
        /// <returns></returns>
        public FastGrayScale Max9() {
            // 3 by 3 maximum read from this image into the copy s, leaving the two-pixel frame as
            // copied.
            FastGrayScale s = new FastGrayScale(this);
            for (int i = 2; i < width - 2; i++) {
                for (int j = 2; j < height - 2; j++) {
                    if (pixels[i - 1, j - 1] > s.GetPixel(i, j)) {
                        s.SetPixel(i, j, pixels[i - 1, j - 1]);
                    }
                    if (pixels[i - 1, j] > s.GetPixel(i, j)) {
                        s.SetPixel(i, j, pixels[i - 1, j]);
                    }
                    if (pixels[i - 1, j + 1] > s.GetPixel(i, j)) {
                        s.SetPixel(i, j, pixels[i - 1, j + 1]);
                    }
                    if (pixels[i, j - 1] > s.GetPixel(i, j)) {
                        s.SetPixel(i, j, pixels[i, j - 1]);
                    }
                    if (pixels[i, j + 1] > s.GetPixel(i, j)) {
                        s.SetPixel(i, j, pixels[i, j + 1]);
                    }
                    if (pixels[i + 1, j - 1] > s.GetPixel(i, j)) {
                        s.SetPixel(i, j, pixels[i + 1, j - 1]);
                    }
                    if (pixels[i + 1, j] > s.GetPixel(i, j)) {
                        s.SetPixel(i, j, pixels[i + 1, j]);
                    }
                    if (pixels[i + 1, j + 1] > s.GetPixel(i, j)) {
                        s.SetPixel(i, j, pixels[i + 1, j + 1]);
                    }
                }
            }
            return s;
        }

        /// <summary>
        /// Detects all brightest pixels in a 3x3 and a +-shaped neigbourhood.
        /// </summary>
        /// <returns></returns>
        public FastGrayScale Max21() {
            // Maximum over the 21-pixel 5 by 5 block without corners, mirroring Min21, with the
            // same unfiltered two-pixel frame.
            FastGrayScale s = new FastGrayScale(this);
            for (int i = 2; i < width - 2; i++) {
                for (int j = 2; j < height - 2; j++) {
                    if (pixels[i - 2, j - 1] > s.GetPixel(i, j)) {
                        s.SetPixel(i, j, pixels[i - 2, j - 1]);
                    }
                    if (pixels[i - 2, j] > s.GetPixel(i, j)) {
                        s.SetPixel(i, j, pixels[i - 2, j]);
                    }
                    if (pixels[i - 2, j + 1] > s.GetPixel(i, j)) {
                        s.SetPixel(i, j, pixels[i - 2, j + 1]);
                    }
                    if (pixels[i - 1, j - 2] > s.GetPixel(i, j)) {
                        s.SetPixel(i, j, pixels[i - 1, j - 2]);
                    }
                    if (pixels[i - 1, j - 1] > s.GetPixel(i, j)) {
                        s.SetPixel(i, j, pixels[i - 1, j - 1]);
                    }
                    if (pixels[i - 1, j] > s.GetPixel(i, j)) {
                        s.SetPixel(i, j, pixels[i - 1, j]);
                    }
                    if (pixels[i - 1, j + 1] > s.GetPixel(i, j)) {
                        s.SetPixel(i, j, pixels[i - 1, j + 1]);
                    }
                    if (pixels[i - 1, j + 2] > s.GetPixel(i, j)) {
                        s.SetPixel(i, j, pixels[i - 1, j + 2]);
                    }
                    if (pixels[i, j - 2] > s.GetPixel(i, j)) {
                        s.SetPixel(i, j, pixels[i, j - 2]);
                    }
                    if (pixels[i, j - 1] > s.GetPixel(i, j)) {
                        s.SetPixel(i, j, pixels[i, j - 1]);
                    }
                    if (pixels[i, j + 1] > s.GetPixel(i, j)) {
                        s.SetPixel(i, j, pixels[i, j + 1]);
                    }
                    if (pixels[i, j + 2] > s.GetPixel(i, j)) {
                        s.SetPixel(i, j, pixels[i, j + 2]);
                    }
                    if (pixels[i + 1, j - 2] > s.GetPixel(i, j)) {
                        s.SetPixel(i, j, pixels[i + 1, j - 2]);
                    }
                    if (pixels[i + 1, j - 1] > s.GetPixel(i, j)) {
                        s.SetPixel(i, j, pixels[i + 1, j - 1]);
                    }
                    if (pixels[i + 1, j] > s.GetPixel(i, j)) {
                        s.SetPixel(i, j, pixels[i + 1, j]);
                    }
                    if (pixels[i + 1, j + 1] > s.GetPixel(i, j)) {
                        s.SetPixel(i, j, pixels[i + 1, j + 1]);
                    }
                    if (pixels[i + 1, j + 2] > s.GetPixel(i, j)) {
                        s.SetPixel(i, j, pixels[i + 1, j + 2]);
                    }
                    if (pixels[i + 2, j - 1] > s.GetPixel(i, j)) {
                        s.SetPixel(i, j, pixels[i + 2, j - 1]);
                    }
                    if (pixels[i + 2, j] > s.GetPixel(i, j)) {
                        s.SetPixel(i, j, pixels[i + 2, j]);
                    }
                    if (pixels[i + 2, j + 1] > s.GetPixel(i, j)) {
                        s.SetPixel(i, j, pixels[i + 2, j + 1]);
                    }
                }
            }
            return s;
        }

        /// <summary>
        /// Detects all brightest pixels within the 3x3 neigbourhood. Overwrites the current object.
        /// </summary>
        public void Max9Ip() {
            // In-place 3 by 3 maximum read from the snapshot s, leaving only a one-pixel frame
            // unfiltered.
            FastGrayScale s = new FastGrayScale(this);
            for (int i = 1; i < width - 1; i++) {
                for (int j = 1; j < height - 1; j++) {
                    pixels[i, j] = s.GetPixel(i, j);
                    if (s.GetPixel(i - 1, j - 1) > pixels[i, j]) {
                        pixels[i, j] = s.GetPixel(i - 1, j - 1);
                    }
                    if (s.GetPixel(i - 1, j) > pixels[i, j]) {
                        pixels[i, j] = s.GetPixel(i - 1, j);
                    }
                    if (s.GetPixel(i - 1, j + 1) > pixels[i, j]) {
                        pixels[i, j] = s.GetPixel(i - 1, j + 1);
                    }
                    if (s.GetPixel(i, j - 1) > pixels[i, j]) {
                        pixels[i, j] = s.GetPixel(i, j - 1);
                    }
                    if (s.GetPixel(i, j + 1) > pixels[i, j]) {
                        pixels[i, j] = s.GetPixel(i, j + 1);
                    }
                    if (s.GetPixel(i + 1, j - 1) > pixels[i, j]) {
                        pixels[i, j] = s.GetPixel(i + 1, j - 1);
                    }
                    if (s.GetPixel(i + 1, j) > pixels[i, j]) {
                        pixels[i, j] = s.GetPixel(i + 1, j);
                    }
                    if (s.GetPixel(i + 1, j + 1) > pixels[i, j]) {
                        pixels[i, j] = s.GetPixel(i + 1, j + 1);
                    }
                }
            }
        }
//Ende Max

        public double Mean() {
            // Arithmetic mean of all pixels; an empty image yields NaN.
            double mean = 0;

            for (int x = 0; x < width; x++) {
                for (int y = 0; y < height; y++) {
                    mean += pixels[x, y];
                }
            }
            return mean / (width * height);
        }

        /// <summary>
        /// Root-mean-square distance of the pixels from 128, not from the image mean. An image of
        /// all 100 gives 28; an image split evenly between 0 and 255 gives 127.5.
        /// </summary>
        public double HistoSpread() {
            double spread = 0;
            for (int x = 0; x < width; x++) {
                for (int y = 0; y < height; y++) {
                    spread += Math.Pow(pixels[x, y] - 128, 2);
                }
            }
            return Math.Sqrt(spread / (width * height));
        }

        /// <summary>
        /// Root-mean-square distance from the given value; with the rounded result of Mean() as
        /// that value, it approximates the standard deviation.
        /// </summary>
        public double HistoSpread(byte mean) {
            double spread = 0;
            for (int x = 0; x < width; x++) {
                for (int y = 0; y < height; y++) {
                    spread += Math.Pow(pixels[x, y] - mean, 2);
                }
            }
            return Math.Sqrt(spread / (width * height));
        }

        /// <summary>
        /// Over the pixels flagged true in bin, size counts them, volume sums 128 minus their gray
        /// value, and depth is volume divided by size, truncated as an integer. Example: values
        /// 100, 110 and 128 give volume 28 + 18 + 0 = 46 and depth 15. Pixels brighter than 128
        /// subtract from volume. bin must be at least width by height.
        /// </summary>
        public void sizeVolumeDepth(bool[,] bin, out int depth, out int size, out int volume) {
            size = volume = depth = 0;

            for (int i = 0; i < width; i++) {
                for (int j = 0; j < height; j++) {
                    if (bin[i, j] == true) {
                        size = size + 1;
                        volume = volume + (128 - GetPixel(i, j));
                    }
                }
            }

            // An empty mask gives depth 0 instead of dividing by zero.
            if (size > 0) {
                depth = (volume / size);
            } else {
                depth = 0;
            }
        }

        /// <summary>
        /// Sets all pixels at or below offset to newValue.
        /// </summary>
        /// <param name="offset"></param>
        /// <param name="newValue"></param>
        /// <returns></returns>
        public FastGrayScale pullUp(byte offset, byte newValue) {
            // Values at or below offset become newValue, and the others are copied: offset 20 with
            // newValue 128 maps 0..20 to 128.
            FastGrayScale oOut = new FastGrayScale(width, height);

            for (int i = 0; i < width; i++) {
                for (int j = 0; j < height; j++) {
                    if (pixels[i, j] <= offset) {
                        oOut.pixels[i, j] = newValue;
                    } else {
                        oOut.pixels[i, j] = pixels[i, j];
                    }
                }
            }
            return oOut;
        }
        
        /// <summary>
        /// Fills the connected area of pixels with value 255 that starts at the top left corner with v.
        /// </summary>
        /// <param name="v">The value the filled area gets.</param>
        /// <returns></returns>
        public FastGrayScale Background(byte v) {
            // Breadth-first fill from the top-left pixel through 4-connected pixels of 255,
            // turning them to v in a copy. The seed gets v whatever its value. A pixel is
            // recolored when it is queued, which stops it from being queued twice, so v must
            // differ from 255.
            List<Point> stack = new List<Point>();
            FastGrayScale oOut = new FastGrayScale(this); ;

            stack.Add(new Point(0, 0));
            oOut.SetPixel(0, 0, v);

            while (stack.Count > 0) {
                // The front entry is read here and removed only after its four neighbors have been
                // examined.
                int x = stack[0].X;
                int y = stack[0].Y;

                if (x > 0) {
                    if (oOut.GetPixel(x - 1, y) == 255) {
                        stack.Add(new Point(x - 1, y));
                        oOut.SetPixel(x - 1, y, v);
                    }
                }

                if (y > 0) {
                    if (oOut.GetPixel(x, y - 1) == 255) {
                        stack.Add(new Point(x, y - 1));
                        oOut.SetPixel(x, y - 1, v);
                    }
                }
                if (x < width-1) {
                    if (oOut.GetPixel(x + 1, y) == 255) {
                        stack.Add(new Point(x + 1, y));
                        oOut.SetPixel(x + 1, y, v);
                    }
                }

                if (y < height-1) {
                    if (oOut.GetPixel(x, y + 1) == 255) {
                        stack.Add(new Point(x, y + 1));
                        oOut.SetPixel(x, y + 1, v);
                    }
                }

                // Removing from the front makes the list a queue; each removal shifts the
                // remaining entries.
                stack.RemoveAt(0);
            }
            return oOut;
        }

        /// <summary>
        /// The result starts black. v2 pixels are kept, a v1 pixel with a 4-neighbor equal to v2
        /// stays 0, and every other pixel becomes v3. With v1 0, v2 240 and v3 255, as WoundSurface
        /// uses them, only black pixels touching the 240 area remain black.
        /// </summary>
        public FastGrayScale OnlyMargin(byte v1, byte v2, byte v3) {
            FastGrayScale oOut = new FastGrayScale(width, height);
            for (int x = 0; x < width; x++) {
                for (int y = 0; y < height; y++) {
                    if (pixels[x, y] == v2) {
                        oOut.pixels[x, y] = v2;
                    } else if (pixels[x, y] != v1 || ((y <= 0 || pixels[x, y - 1] != v2) && (x <= 0 || pixels[x - 1, y] != v2) && (y >= height - 1 || pixels[x, y + 1] != v2) && (x >= width - 1 || pixels[x + 1, y] != v2))) {
                        oOut.pixels[x, y] = v3;
                    }
                }
            }
            return oOut;
        }

        /// <summary>
        /// Traces every 8-connected group of 0 pixels with a breadth-first fill in a copy and
        /// builds one length over all of them. It adds 1 for each pixel reached orthogonally and √2
        /// for each reached diagonally. Example: three zeros in a row, entered from the left end,
        /// give length 2.
        /// </summary>
        public FastGrayScale CountMargin(out double length) {
            List<Point> stack = new List<Point>();
            FastGrayScale oOut = new FastGrayScale(this); ;
            length = 0;
            int x, y;
            double sqrt2 = Math.Sqrt(2);

            for (int i = 1; i < width - 1; i++) {
                for (int j = 1; j < height - 1; j++) {
                    // Each group is seeded from the interior scan and marked 50; visited pixels
                    // get 50 + (length mod 150), a value in 50..199, so they never read 0 again,
                    // and the copy shows the tracing order as a gray ramp.
                    if (oOut.GetPixel(i, j) == 0) {
                        stack.Add(new Point(i, j));
                        oOut.SetPixel(i, j, 50);
                        while (stack.Count > 0) {
                            x = stack[0].X;
                            y = stack[0].Y;

                            // Neighbors are entered only at index 1 or higher, so row 0 and column
                            // 0 are never traced, while the last row and column can be.
                            if (x > 1) {
                                if (oOut.GetPixel(x - 1, y) == 0) {
                                    length = length + 1;
                                    stack.Add(new Point(x - 1, y));
                                    oOut.SetPixel(x - 1, y, (byte)(50 + (length % 150)));
                                }
                            }
                            if (y > 1) {
                                if (oOut.GetPixel(x, y - 1) == 0) {
                                    length = length + 1;
                                    stack.Add(new Point(x, y - 1));
                                    oOut.SetPixel(x, y - 1, (byte)(50 + (length % 150)));
                                }
                            }
                            if (x < width - 1) {
                                if (oOut.GetPixel(x + 1, y) == 0) {
                                    length = length + 1;
                                    stack.Add(new Point(x + 1, y));
                                    oOut.SetPixel(x + 1, y, (byte)(50 + (length % 150)));
                                }
                            }

                            if (y < height - 1) {
                                if (oOut.GetPixel(x, y + 1) == 0) {
                                    length = length + 1;
                                    stack.Add(new Point(x, y + 1));
                                    oOut.SetPixel(x, y + 1, (byte)(50 + (length % 150)));
                                }
                            }

                            // Diagonal steps add √2 instead of 1, approximating the Euclidean
                            // length of the traced line.
                            if (x > 1 && y > 1 && oOut.GetPixel(x - 1, y - 1) == 0) {
                                length = length + sqrt2;
                                stack.Add(new Point(x - 1, y - 1));
                                oOut.SetPixel(x - 1, y - 1, (byte)(50 + (length % 150)));
                            }

                            if (x < width - 1 && y > 1 && oOut.GetPixel(x + 1, y - 1) == 0) {
                                length = length + sqrt2;
                                stack.Add(new Point(x + 1, y - 1));
                                oOut.SetPixel(x + 1, y - 1, (byte)(50 + (length % 150)));
                            }

                            if (x > 1 && y < height - 1 && oOut.GetPixel(x - 1, y + 1) == 0) {
                                length = length + sqrt2;
                                stack.Add(new Point(x - 1, y + 1));
                                oOut.SetPixel(x - 1, y + 1, (byte)(50 + (length % 150)));
                            }

                            if (x < width - 1 && y < height - 1 && oOut.GetPixel(x + 1, y + 1) == 0) {
                                length = length + sqrt2;
                                stack.Add(new Point(x + 1, y + 1));
                                oOut.SetPixel(x + 1, y + 1, (byte)(50 + (length % 150)));
                            }

                            stack.RemoveAt(0);
                        }
                    }
                }
            }
            return oOut;
        }

        /// <summary>
        /// Traces only the 8-connected group of 0 pixels around the seed, with the same weights as
        /// the other overload. The traced copy is discarded, so this image is unchanged. Example: a
        /// seed with one diagonal 0 neighbor gives length 1.414 and size 2.
        /// </summary>
        public void CountMargin(int x, int y, out double length, out int size) {
            List<Point> stack = new List<Point>();
            FastGrayScale oOut = new FastGrayScale(this); ;
            length = 0;
            // size starts at 1 to count the seed, which is marked 50 even if it is not 0 and is
            // never counted inside the loop.
            size = 1;
            int pX, pY;
            double sqrt2 = Math.Sqrt(2);

            stack.Add(new Point(x, y));
            oOut.SetPixel(x, y, 50);
            while (stack.Count > 0) {
                pX = stack[0].X;
                pY = stack[0].Y;

                if (pX > 1) {
                    if (oOut.GetPixel(pX - 1, pY) == 0) {
                        length = length + 1;
                        size = size + 1;
                        stack.Add(new Point(pX - 1, pY));
                        oOut.SetPixel(pX - 1, pY, (byte)(50 + (length % 150)));
                    }
                }
                if (pY > 1) {
                    if (oOut.GetPixel(pX, pY - 1) == 0) {
                        length = length + 1;
                        size = size + 1;
                        stack.Add(new Point(pX, pY - 1));
                        oOut.SetPixel(pX, pY - 1, (byte)(50 + (length % 150)));
                    }
                }
                if (pX < width - 1) {
                    if (oOut.GetPixel(pX + 1, pY) == 0) {
                        length = length + 1;
                        size = size + 1;
                        stack.Add(new Point(pX + 1, pY));
                        oOut.SetPixel(pX + 1, pY, (byte)(50 + (length % 150)));
                    }
                }

                if (pY < height - 1) {
                    if (oOut.GetPixel(pX, pY + 1) == 0) {
                        length = length + 1;
                        size = size + 1;
                        stack.Add(new Point(pX, pY + 1));
                        oOut.SetPixel(pX, pY + 1, (byte)(50 + (length % 150)));
                    }
                }

                if (pX > 1 && pY > 1 && oOut.GetPixel(pX - 1, pY - 1) == 0) {
                    length = length + sqrt2;
                    size = size + 1;
                    stack.Add(new Point(pX - 1, pY - 1));
                    oOut.SetPixel(pX - 1, pY - 1, (byte)(50 + (length % 150)));
                }

                if (pX < width - 1 && pY > 1 && oOut.GetPixel(pX + 1, pY - 1) == 0) {
                    length = length + sqrt2;
                    size = size + 1;
                    stack.Add(new Point(pX + 1, pY - 1));
                    oOut.SetPixel(pX + 1, pY - 1, (byte)(50 + (length % 150)));
                }

                if (pX > 1 && pY < height - 1 && oOut.GetPixel(pX - 1, pY + 1) == 0) {
                    length = length + sqrt2;
                    size = size + 1;
                    stack.Add(new Point(pX - 1, pY + 1));
                    oOut.SetPixel(pX - 1, pY + 1, (byte)(50 + (length % 150)));
                }

                if (pX < width - 1 && pY < height - 1 && oOut.GetPixel(pX + 1, pY + 1) == 0) {
                    length = length + sqrt2;
                    size = size + 1;
                    stack.Add(new Point(pX + 1, pY + 1));
                    oOut.SetPixel(pX + 1, pY + 1, (byte)(50 + (length % 150)));
                }

                stack.RemoveAt(0);
            }
        }

        /// <summary>
        /// Labels every 8-connected area of 255 pixels in a copy, colors it in an RGB rendering of
        /// this image, and records each area's size and margin. Size in cm² is area plus margin
        /// pixels over pixelPerSquareCm; margin length is the traced length over pixelPerCm. The
        /// three lists get one entry per area, in the same order.
        /// </summary>
        public FastRGB FillAndCount(out List<double> sizes, out List<double> margins, out List<Color> colors, double pixelPerSquareCm, double pixelPerCm) {
            List<Point> stack = new List<Point>();
            // oInCopy holds the labels, so this image keeps its 0 margins for CountMargin. oOut
            // starts as an RGB rendering of the gray image through the Image property.
            FastGrayScale oInCopy = new FastGrayScale(this);
            FastRGB oOut = new FastRGB(this.Image);
            int x, y, regionSize, marginSeedX, marginSeedY, marginSize;
            double marginLength;
            byte id;
            int i = 0;

            sizes = new List<double>();
            margins = new List<double>();
            colors = new List<Color>();
            Color tempColor;           

            bool findSingle = true;
            marginSeedX = 0;
            marginSeedY = 0;

            // The scan starts at 1 and stops one short of each edge, so areas that reach only row
            // or column 0 are never seeded.
            for (int j = 1; j < width - 1; j++) {
                for (int h = 1; h < height - 1; h++) {
                    if (oInCopy.GetPixel(j, h) == 255) {

                        // id = 50 + (i·40) mod 159 lies in 50..208, so a labeled pixel never reads
                        // 255 again and is never mistaken for 0. Example: area 4 gets 50 + 160 mod
                        // 159 = 51.
                        id = (byte)(50 + (((i * 40)) % 159));

                        regionSize = 0;
                        marginLength = 0;
                        findSingle = true;
                        stack.Add(new Point(j, h));
                        oInCopy.SetPixel(j, h, id);

                        // Hue advances 25 per area, and value drops by 50 every ten areas: area 12
                        // gets hue 44, full saturation and value 205.
                        tempColor = FastHSV.getRGB((byte)((i * 25) % 256), 255, (byte)((255 - (50 * (i / 10))) % 256));
                        oOut.SetPixel(j, h, tempColor);

                        while (stack.Count > 0) {
                            x = stack[0].X;
                            y = stack[0].Y;

                            regionSize++;

                            // The margin seed is set by the first region pixel that has a 0 among
                            // its four neighbors; when several neighbors qualify, the last one
                            // checked wins. If an area has none, the seed of the previous area, or
                            // (0, 0) for the first, is passed on unchanged.
                            if (findSingle == true) {

                                if (x > 1 && oInCopy.GetPixel(x - 1, y) == 0) {
                                    findSingle = false;
                                    marginSeedX = x - 1;
                                    marginSeedY = y;
                                }
                                if (y > 1 && oInCopy.GetPixel(x, y - 1) == 0) {
                                    findSingle = false;
                                    marginSeedX = x;
                                    marginSeedY = y - 1;
                                }
                                if (x < width - 1 && oInCopy.GetPixel(x + 1, y) == 0) {
                                    findSingle = false;
                                    marginSeedX = x + 1;
                                    marginSeedY = y;
                                }
                                if (y < height - 1 && oInCopy.GetPixel(x, y + 1) == 0) {
                                    findSingle = false;
                                    marginSeedX = x;
                                    marginSeedY = y + 1;
                                }
                            }

                            if (x > 1) {
                                if (oInCopy.GetPixel(x - 1, y) == 255) {
                                    stack.Add(new Point(x - 1, y));
                                    oInCopy.SetPixel(x - 1, y, id);
                                    oOut.SetPixel(x - 1, y, tempColor);
                                }
                            }

                            if (y > 1) {
                                if (oInCopy.GetPixel(x, y - 1) == 255) {
                                    stack.Add(new Point(x, y - 1));
                                    oInCopy.SetPixel(x, y - 1, id);
                                    oOut.SetPixel(x, y - 1, tempColor);
                                }
                            }
                            if (x < width - 1) {
                                if (oInCopy.GetPixel(x + 1, y) == 255) {
                                    stack.Add(new Point(x + 1, y));
                                    oInCopy.SetPixel(x + 1, y, id);
                                    oOut.SetPixel(x + 1, y, tempColor);
                                }
                            }

                            if (y < height - 1) {
                                if (oInCopy.GetPixel(x, y + 1) == 255) {
                                    stack.Add(new Point(x, y + 1));
                                    oInCopy.SetPixel(x, y + 1, id);
                                    oOut.SetPixel(x, y + 1, tempColor);
                                }
                            }

                            // Unlike the margin search, the fill also follows diagonal neighbors,
                            // so areas touching only at corners form one label.
                            if (x > 1 && y > 1 && oInCopy.GetPixel(x - 1, y - 1) == 255) {
                                stack.Add(new Point(x - 1, y - 1));
                                oInCopy.SetPixel(x - 1, y - 1, id);
                                oOut.SetPixel(x - 1, y - 1, tempColor);
                            }

                            if (x < width - 1 && y > 1 && oInCopy.GetPixel(x + 1, y - 1) == 255) {
                                stack.Add(new Point(x + 1, y - 1));
                                oInCopy.SetPixel(x + 1, y - 1, id);
                                oOut.SetPixel(x + 1, y - 1, tempColor);
                            }

                            if (x > 1 && y < height - 1 && oInCopy.GetPixel(x - 1, y + 1) == 255) {
                                stack.Add(new Point(x - 1, y + 1));
                                oInCopy.SetPixel(x - 1, y + 1, id);
                                oOut.SetPixel(x - 1, y + 1, tempColor);
                            }

                            if (x < width - 1 && y < height - 1 && oInCopy.GetPixel(x + 1, y + 1) == 255) {
                                stack.Add(new Point(x + 1, y + 1));
                                oInCopy.SetPixel(x + 1, y + 1, id);
                                oOut.SetPixel(x + 1, y + 1, tempColor);
                            }

                            stack.RemoveAt(0);
                        }
                        // The counter advances before CountMargin so that the next area gets a new
                        // id and color. CountMargin reads this image, not the labeled copy, so the
                        // margin zeros are intact.
                        i++;
                        CountMargin(marginSeedX, marginSeedY, out marginLength, out marginSize);
                        
                        // Example: 900 area pixels and 100 margin pixels at 100 pixels per cm²
                        // give 10 cm²; a margin length of 120 at 10 pixels per cm gives 12 cm.
                        sizes.Add(1.0 * (regionSize + marginSize) / pixelPerSquareCm);
                        margins.Add(1.0 * marginLength / pixelPerCm);
                        colors.Add(tempColor);
                    }
                }
            }
            return oOut;
        }

        /// <summary>
        /// Finds 4-connected groups of 0 pixels in a copy and marks them 127. Only compact groups
        /// within the size limits are kept; rejected groups are refilled with 255. quantity counts
        /// the kept groups, area sums their pixels, and percentage is that area over the whole
        /// image. Row and column 0 are never visited.
        /// </summary>
        public FastGrayScale BlobCounter(int minSize, int maxSize, out double percentage, out int quantity, out int area) {
            List<Point> stack = new List<Point>();
            FastGrayScale oOut = new FastGrayScale(this);
            // maxD limits each bounding-box extent to 1.5 times the side of a square of maxSize
            // pixels: maxSize 400 gives 30.
            int maxD = (int)(Math.Sqrt(1.0 * maxSize) * 1.5);
            percentage = quantity = area = 0;
            int size;
            int x, y;
            int low_x, up_x, low_y, up_y;

            double xSumme, ySumme;
            double x2Summe, y2Summe, xySumme;
            double AP, KP;
            double hA, hBC;

            for (int i = 1; i < width - 1; i++) {
                for (int j = 1; j < height - 1; j++) {
                    if (oOut.GetPixel(i, j) == 0) {
                        size = 0;
                        xSumme = ySumme = 0;
                        x2Summe = y2Summe = 0;
                        xySumme = 0;
                        low_x = width;
                        up_x = 0;
                        low_y = height;
                        up_y = 0;

                        stack.Add(new Point(i, j));
                        // The seed is marked 127 before the loop, and each neighbor is marked when
                        // queued, so no pixel is counted twice.
                        oOut.SetPixel(i, j, 127);
                        while (stack.Count > 0) {
                            x = stack[0].X;
                            y = stack[0].Y;

                            if (x > up_x) {
                                up_x = x;
                            }

                            if (x < low_x) {
                                low_x = x;
                            }
                            if (y > up_y) {
                                up_y = y;
                            }

                            if (y < low_y) {
                                low_y = y;
                            }

                            size++;
                            // Running sums of x, y, x², xy and y² give the centroid and the second
                            // moments after the fill, without storing the pixels.
                            xSumme = xSumme + x;
                            ySumme = ySumme + y;
                            x2Summe = x2Summe + x * x;
                            xySumme = xySumme + x * y;
                            y2Summe = y2Summe + y * y;

                            if (x > 1) {
                                if (oOut.GetPixel(x - 1, y) == 0) {
                                    stack.Add(new Point(x - 1, y));
                                    oOut.SetPixel(x - 1, y, 127);
                                }
                            }

                            if (y > 1) {
                                if (oOut.GetPixel(x, y - 1) == 0) {
                                    stack.Add(new Point(x, y - 1));
                                    oOut.SetPixel(x, y - 1, 127);
                                }
                            }

                            if (x < width - 1) {
                                if (oOut.GetPixel(x + 1, y) == 0) {
                                    stack.Add(new Point(x + 1, y));
                                    oOut.SetPixel(x + 1, y, 127);
                                }
                            }

                            if (y < height - 1) {
                                if (oOut.GetPixel(x, y + 1) == 0) {
                                    stack.Add(new Point(x, y + 1));
                                    oOut.SetPixel(x, y + 1, 127);
                                }
                            }

                            stack.RemoveAt(0);
                        }

                        AP = 1.0 * xSumme / size;
                        KP = 1.0 * ySumme / size;

                        // Subtracting size times the product of the centroid coordinates turns the
                        // raw sums into the central moments Sxx, Sxy and Syy.
                        x2Summe = x2Summe - (AP * AP * size);
                        xySumme = xySumme - (AP * KP * size);
                        y2Summe = y2Summe - (KP * KP * size);

                        // hA and hBC are the larger and smaller eigenvalues of the 2 by 2 scatter
                        // matrix, trace/2 ± √(trace²/4 − determinant), and their ratio measures
                        // elongation. Example: a 3 by 3 square has Sxx = Syy = 6 and Sxy = 0, so
                        // both eigenvalues are 6 and the ratio is 1.
                        hA = 0.5 * (x2Summe + y2Summe) + Math.Sqrt((0.25 * ((x2Summe + y2Summe) * (x2Summe + y2Summe))) - x2Summe * y2Summe + xySumme * xySumme);
                        hBC = 0.5 * (x2Summe + y2Summe) - Math.Sqrt((0.25 * ((x2Summe + y2Summe) * (x2Summe + y2Summe))) - x2Summe * y2Summe + xySumme * xySumme);

                        // A group is kept only if its size lies strictly between the limits, its
                        // eigenvalue ratio is below 8, and both bounding-box extents are below
                        // maxD. A single pixel or a one-pixel-wide straight line has hBC 0, so the
                        // ratio is NaN or infinite and the group is rejected.
                        if (size > minSize && size < maxSize && (Math.Abs(1.0 * hA / hBC)) < 8 && up_x - low_x < maxD && up_y - low_y < maxD) {
                            area = area + size;
                            quantity = quantity + 1;
                        } else {
                            // Rejection refills the group from its seed, turning every 127 pixel
                            // reachable through 127 neighbors back to 255, so later scans skip it.
                            stack.Add(new Point(i, j));
                            oOut.SetPixel(i, j, 255);
                            while (stack.Count > 0) {
                                x = stack[0].X;
                                y = stack[0].Y;

                                oOut.SetPixel(x, y, 255);

                                if (x > 1) {
                                    if (oOut.GetPixel(x - 1, y) == 127) {
                                        stack.Add(new Point(x - 1, y));
                                        oOut.SetPixel(x - 1, y, 255);
                                    }
                                }

                                if (y > 1) {
                                    if (oOut.GetPixel(x, y - 1) == 127) {
                                        stack.Add(new Point(x, y - 1));
                                        oOut.SetPixel(x, y - 1, 255);
                                    }
                                }

                                if (x < width - 1) {
                                    if (oOut.GetPixel(x + 1, y) == 127) {
                                        stack.Add(new Point(x + 1, y));
                                        oOut.SetPixel(x + 1, y, 255);
                                    }
                                }

                                if (y < height - 1) {
                                    if (oOut.GetPixel(x, y + 1) == 127) {
                                        stack.Add(new Point(x, y + 1));
                                        oOut.SetPixel(x, y + 1, 255);
                                    }
                                }

                                stack.RemoveAt(0);
                            }
                        }
                    }
                }
            }
            // Example: 500 kept pixels in a 100 by 100 image give 5 percent.
            percentage = 100.0 * area / (width * height);
            return oOut;
        }

        /// <summary>
        /// Runs the same fill, moment test and refill as BlobCounter, with identical limits and
        /// outputs, so both return the same result for the same input.
        /// </summary>
        public FastGrayScale SpotCounter(int minSize, int maxSize, out double percentage, out int quantity, out int area) {
            List<Point> stack = new List<Point>();
            FastGrayScale oOut = new FastGrayScale(this);
            int maxD = (int)(Math.Sqrt(1.0 * maxSize) * 1.5);
            percentage = quantity = area = 0;
            int size;
            int x, y;
            int low_x, up_x, low_y, up_y;

            double xSumme, ySumme;
            double x2Summe, y2Summe, xySumme;
            double AP, KP;
            double hA, hBC;

            for (int i = 1; i < width - 1; i++) {
                for (int j = 1; j < height - 1; j++) {
                    if (oOut.GetPixel(i, j) == 0) {
                        size = 0;
                        xSumme = ySumme = 0;
                        x2Summe = y2Summe = 0;
                        xySumme = 0;
                        low_x = width;
                        up_x = 0;
                        low_y = height;
                        up_y = 0;

                        stack.Add(new Point(i, j));
                        oOut.SetPixel(i, j, 127);
                        while (stack.Count > 0) {
                            x = stack[0].X;
                            y = stack[0].Y;

                            if (x > up_x) {
                                up_x = x;
                            }

                            if (x < low_x) {
                                low_x = x;
                            }
                            if (y > up_y) {
                                up_y = y;
                            }

                            if (y < low_y) {
                                low_y = y;
                            }

                            size++;
                            xSumme = xSumme + x;
                            ySumme = ySumme + y;
                            x2Summe = x2Summe + x * x;
                            xySumme = xySumme + x * y;
                            y2Summe = y2Summe + y * y;

                            if (x > 1) {
                                if (oOut.GetPixel(x - 1, y) == 0) {
                                    stack.Add(new Point(x - 1, y));
                                    oOut.SetPixel(x - 1, y, 127);
                                }
                            }

                            if (y > 1) {
                                if (oOut.GetPixel(x, y - 1) == 0) {
                                    stack.Add(new Point(x, y - 1));
                                    oOut.SetPixel(x, y - 1, 127);
                                }
                            }

                            if (x < width - 1) {
                                if (oOut.GetPixel(x + 1, y) == 0) {
                                    stack.Add(new Point(x + 1, y));
                                    oOut.SetPixel(x + 1, y, 127);
                                }
                            }

                            if (y < height - 1) {
                                if (oOut.GetPixel(x, y + 1) == 0) {
                                    stack.Add(new Point(x, y + 1));
                                    oOut.SetPixel(x, y + 1, 127);
                                }
                            }

                            stack.RemoveAt(0);
                        }

                        AP = 1.0 * xSumme / size;
                        KP = 1.0 * ySumme / size;

                        x2Summe = x2Summe - (AP * AP * size);
                        xySumme = xySumme - (AP * KP * size);
                        y2Summe = y2Summe - (KP * KP * size);

                        hA = 0.5 * (x2Summe + y2Summe) + Math.Sqrt((0.25 * ((x2Summe + y2Summe) * (x2Summe + y2Summe))) - x2Summe * y2Summe + xySumme * xySumme);
                        hBC = 0.5 * (x2Summe + y2Summe) - Math.Sqrt((0.25 * ((x2Summe + y2Summe) * (x2Summe + y2Summe))) - x2Summe * y2Summe + xySumme * xySumme);

                        // Kept groups stay 127 in the result and rejected ones become 255; pixels
                        // that were neither 0 nor reached keep their original values.
                        if (size > minSize && size < maxSize && (Math.Abs(1.0 * hA / hBC)) < 8 && up_x - low_x < maxD && up_y - low_y < maxD) {
                            area = area + size;
                            quantity = quantity + 1;
                        } else {
                            stack.Add(new Point(i, j));
                            oOut.SetPixel(i, j, 255);
                            while (stack.Count > 0) {
                                x = stack[0].X;
                                y = stack[0].Y;

                                oOut.SetPixel(x, y, 255);

                                if (x > 1) {
                                    if (oOut.GetPixel(x - 1, y) == 127) {
                                        stack.Add(new Point(x - 1, y));
                                        oOut.SetPixel(x - 1, y, 255);
                                    }
                                }

                                if (y > 1) {
                                    if (oOut.GetPixel(x, y - 1) == 127) {
                                        stack.Add(new Point(x, y - 1));
                                        oOut.SetPixel(x, y - 1, 255);
                                    }
                                }

                                if (x < width - 1) {
                                    if (oOut.GetPixel(x + 1, y) == 127) {
                                        stack.Add(new Point(x + 1, y));
                                        oOut.SetPixel(x + 1, y, 255);
                                    }
                                }

                                if (y < height - 1) {
                                    if (oOut.GetPixel(x, y + 1) == 127) {
                                        stack.Add(new Point(x, y + 1));
                                        oOut.SetPixel(x, y + 1, 255);
                                    }
                                }

                                stack.RemoveAt(0);
                            }
                        }
                    }
                }
            }
            percentage = 100.0 * area / (width * height);
            return oOut;
        }

        /// <summary>
        /// Detects linear, connected pixels that area actually no wrinkles, delete them and count the rest.
        /// </summary>
        /// <param name="minSize">Minimal area/size of a wrinkle in pixel.</param>
        /// <param name="maxSize">Maximal area/size of a wrinkle in pixel.</param>
        /// <param name="percentage">Returns the wrinkeled area.</param>
        /// <returns></returns>
        public FastGrayScale WrinkleCounter(int minSize, int maxSize, out double percentage) {
            // Finds 4-connected groups of 0 pixels as BlobCounter does, but keeps the opposite
            // kind. Groups with a large extent or an elongated shape stay 127; groups that are out
            // of range, compact or small in extent are refilled with 255. percentage is the kept
            // pixel total over the image area.
            List<Point> stack = new List<Point>();
            FastGrayScale oOut = new FastGrayScale(this);
            percentage = 0;

            // The square root is truncated before doubling: minSize 50 gives √50 = 7.07, then 7,
            // then 14.
            int maxD = (int)Math.Sqrt(1.0 * minSize) * 2;

            int size;
            int x, y;
            int low_x, up_x, low_y, up_y;

            double xSumme, ySumme;
            double x2Summe, y2Summe, xySumme;
            double AP, KP;
            double hA, hBC;

            for (int i = 1; i < width - 1; i++) {
                for (int j = 1; j < height - 1; j++) {
                    if (oOut.GetPixel(i, j) == 0) {
                        size = 0;
                        xSumme = ySumme = 0;
                        // hA and hBC are reset for every group because they are recomputed only
                        // for some sizes.
                        hA = hBC = 0;
                        x2Summe = y2Summe = 0;
                        xySumme = 0;
                        low_x = width;
                        up_x = 0;
                        low_y = height;
                        up_y = 0;

                        stack.Add(new Point(i, j));
                        oOut.SetPixel(i, j, 127);
                        while (stack.Count > 0) {
                            x = stack[0].X;
                            y = stack[0].Y;

                            if (x > up_x) {
                                up_x = x;
                            }

                            if (x < low_x) {
                                low_x = x;
                            }
                            if (y > up_y) {
                                up_y = y;
                            }

                            if (y < low_y) {
                                low_y = y;
                            }

                            size++;
                            xSumme = xSumme + x;
                            ySumme = ySumme + y;
                            x2Summe = x2Summe + x * x;
                            xySumme = xySumme + x * y;
                            y2Summe = y2Summe + y * y;

                            if (x > 1) {
                                if (oOut.GetPixel(x - 1, y) == 0) {
                                    stack.Add(new Point(x - 1, y));
                                    oOut.SetPixel(x - 1, y, 127);
                                }
                            }

                            if (y > 1) {
                                if (oOut.GetPixel(x, y - 1) == 0) {
                                    stack.Add(new Point(x, y - 1));
                                    oOut.SetPixel(x, y - 1, 127);
                                }
                            }

                            if (x < width - 1) {
                                if (oOut.GetPixel(x + 1, y) == 0) {
                                    stack.Add(new Point(x + 1, y));
                                    oOut.SetPixel(x + 1, y, 127);
                                }
                            }

                            if (y < height - 1) {
                                if (oOut.GetPixel(x, y + 1) == 0) {
                                    stack.Add(new Point(x, y + 1));
                                    oOut.SetPixel(x, y + 1, 127);
                                }
                            }

                            stack.RemoveAt(0);
                        }

                        // Moments are computed only for sizes strictly between the limits; sizes
                        // strictly outside are erased by the first two conditions below, and a
                        // size equal to a limit keeps hA and hBC at 0.
                        if (size > minSize && size < maxSize) {
                            AP = 1.0 * xSumme / size;
                            KP = 1.0 * ySumme / size;

                            x2Summe = x2Summe - (AP * AP * size);
                            xySumme = xySumme - (AP * KP * size);
                            y2Summe = y2Summe - (KP * KP * size);

                            hA = 0.5 * (x2Summe + y2Summe) + Math.Sqrt((0.25 * ((x2Summe + y2Summe) * (x2Summe + y2Summe))) - x2Summe * y2Summe + xySumme * xySumme);
                            hBC = 0.5 * (x2Summe + y2Summe) - Math.Sqrt((0.25 * ((x2Summe + y2Summe) * (x2Summe + y2Summe))) - x2Summe * y2Summe + xySumme * xySumme);
                        }

                        // A group is erased in three cases. First, its size is out of range.
                        // Second, it is compact: eigenvalue ratio below 8, bounding box under 2.5
                        // times its pixel count, and size below √(minSize·maxSize), which is what
                        // the log10 test checks. Third, both extents are below maxD. Limits 100
                        // and 10000 put the size split at 1000. At a size equal to a limit, hA/hBC
                        // is 0/0 = NaN, so only the extent test decides.
                        if (size < minSize || size > maxSize
                            || ( Math.Abs(1.0 * hA / hBC) < 8
                            && Math.Abs(((up_x - low_x) * (up_y - low_y))) < 2.5 * size
                                && Math.Log10(1.0 * size) < 0.5 * (Math.Log10(minSize) + Math.Log10(maxSize)))
                            || ((up_x - low_x) < maxD && (up_y - low_y) < maxD)) {
                            stack.Add(new Point(i, j));
                            oOut.SetPixel(i, j, 255);
                            while (stack.Count > 0) {
                                x = stack[0].X;
                                y = stack[0].Y;

                                oOut.SetPixel(x, y, 255);

                                if (x > 1) {
                                    if (oOut.GetPixel(x - 1, y) == 127) {
                                        stack.Add(new Point(x - 1, y));
                                        oOut.SetPixel(x - 1, y, 255);
                                    }
                                }

                                if (y > 1) {
                                    if (oOut.GetPixel(x, y - 1) == 127) {
                                        stack.Add(new Point(x, y - 1));
                                        oOut.SetPixel(x, y - 1, 255);
                                    }
                                }

                                if (x < width - 1) {
                                    if (oOut.GetPixel(x + 1, y) == 127) {
                                        stack.Add(new Point(x + 1, y));
                                        oOut.SetPixel(x + 1, y, 255);
                                    }
                                }

                                if (y < height - 1) {
                                    if (oOut.GetPixel(x, y + 1) == 127) {
                                        stack.Add(new Point(x, y + 1));
                                        oOut.SetPixel(x, y + 1, 255);
                                    }
                                }

                                stack.RemoveAt(0);
                            }
                        } else {
                            // percentage first accumulates the kept pixel count and becomes a
                            // percentage after the scan.
                            percentage += size;
                        }
                    }
                }
            }
            percentage = 100.0 * percentage / (width * height);
            return oOut;
        }

        /// <summary>
        /// Fills the 4-connected group of 0 pixels around (x, y) into a mask that starts white,
        /// with the seed marked 127 and each pixel reached from a neighbor set to 0. This image is
        /// changed as well, so a second call on the same group finds nothing to fill. volume sums
        /// 127 minus image's gray value at each visited entry, floored at 0. depth is volume over
        /// size, rounded: a volume of 54 over size 2 gives 27.
        /// </summary>
        public FastGrayScale WrinkleHunter(int x, int y, FastGrayScale image, out int depth, out int size, out int volume) {
            List<Point> stack = new List<Point>();
            FastGrayScale oOut = new FastGrayScale(width, height);
            int pX, pY;


            for (int i = 0; i < width; i++) {
                for (int j = 0; j < height; j++) {
                    oOut.SetPixel(i, j, 255);
                }
            }

            size = depth = volume = 0;
            stack.Add(new Point(x, y));
            oOut.SetPixel(x, y, 127);
            while (stack.Count > 0) {
                pX = stack[0].X;
                pY = stack[0].Y;

                size = size + 1;
                // image is read at the same coordinates as this one, so it must be at least as
                // large.
                volume = volume + (127 - image.GetPixel(pX, pY));

                // Here neighbors at index 0 are allowed, unlike the counters above.
                if (pX >= 1) {
                    if (pixels[pX - 1, pY] == 0) {
                        stack.Add(new Point(pX - 1, pY));
                        oOut.SetPixel(pX - 1, pY, 0);
                        // Marking this image's pixel as 127 is what prevents requeueing, because
                        // the fill tests pixels, not the mask.
                        pixels[pX - 1, pY] = 127;
                    }
                }
                if (pY >= 1) {
                    if (pixels[pX, pY - 1] == 0) {
                        stack.Add(new Point(pX, pY - 1));
                        oOut.SetPixel(pX, pY - 1, 0);
                        pixels[pX, pY - 1] = 127;
                    }
                }
                if (pX < width - 1) {
                    if (pixels[pX + 1, pY] == 0) {
                        stack.Add(new Point(pX + 1, pY));
                        oOut.SetPixel(pX + 1, pY, 0);
                        pixels[pX + 1, pY] = 127;
                    }
                }
                if (pY < height - 1) {
                    if (pixels[pX, pY + 1] == 0) {
                        stack.Add(new Point(pX, pY + 1));
                        oOut.SetPixel(pX, pY + 1, 0);
                        pixels[pX, pY + 1] = 127;
                    }
                }

                stack.RemoveAt(0);
            }
            // Flooring at 0 makes groups that are brighter than 127 on average report depth 0
            // rather than a negative one.
            volume = Math.Max(0, volume);
            depth = (int)Math.Round(1.0 * volume / size);
            return oOut;
        }
        
        /// <summary>
        /// Fills the same 4-connected group of 0 pixels as WrinkleHunter, setting each pixel
        /// reached from a neighbor to 127 in this image and to true in bin; it builds no mask and
        /// takes no measurements. bin must cover width by height and has the layout sizeVolumeDepth
        /// reads. The seed itself is flagged only if a neighbor reaches it.
        /// </summary>
        public void WrinkleHunter2(int x, int y, FastGrayScale image, ref bool[,] bin) {
            List<Point> stack = new List<Point>();
            int pX, pY;

            // The bounds test covers only the seed; each neighbor is checked against the edges
            // before it is accessed.
            if (x >= width || x < 0 || y >= height || y < 0) return;

            stack.Add(new Point(x, y));
            
            while (stack.Count > 0) {
                pX = stack[0].X;
                pY = stack[0].Y;

                if (pX >= 1) {
                    if (pixels[pX - 1, pY] == 0) {
                        stack.Add(new Point(pX - 1, pY));
                        pixels[pX - 1, pY] = 127;
                        bin[pX - 1, pY] = true;
                    }
                }
                if (pY >= 1) {
                    if (pixels[pX, pY - 1] == 0) {
                        stack.Add(new Point(pX, pY - 1));
                        pixels[pX, pY - 1] = 127;
                        bin[pX, pY - 1] = true;
                    }
                }
                if (pX < width - 1) {
                    if (pixels[pX + 1, pY] == 0) {
                        stack.Add(new Point(pX + 1, pY));
                        pixels[pX + 1, pY] = 127;
                        bin[pX + 1, pY] = true;
                    }
                }
                if (pY < height - 1) {
                    if (pixels[pX, pY + 1] == 0) {
                        stack.Add(new Point(pX, pY + 1));
                        pixels[pX, pY + 1] = 127;
                        bin[pX, pY + 1] = true;
                    }
                }

                stack.RemoveAt(0);
            }
            return;
        }

        /// <summary>
        /// Counts connected dark areas within the size range that are not elongated and removes all other areas.
        /// </summary>
        /// <param name="minSize">Minimal area/size in pixel.</param>
        /// <param name="maxSize">Maximal area/size in pixel.</param>
        /// <param name="percentage">Returns the percentage of the counted area.</param>
        /// <param name="quantity">Returns the number of counted areas.</param>
        /// <returns></returns>
        public FastGrayScale BacCounter(int minSize, int maxSize, out double percentage, out int quantity) {
            // Uses the same fill and eigenvalue test as BlobCounter, without the bounding-box
            // limit. Kept groups stay 127 and are counted in quantity; the others are refilled
            // with 255.
            List<Point> stack = new List<Point>();
            FastGrayScale oOut = new FastGrayScale(this);
            percentage = quantity = 0;

            int size;
            int x, y;

            double xSumme, ySumme;
            double x2Summe, y2Summe, xySumme;
            double AP, KP;
            double hA, hBC;

            for (int i = 1; i < width - 1; i++) {
                for (int j = 1; j < height - 1; j++) {
                    if (oOut.GetPixel(i, j) == 0) {
                        size = 0;
                        xSumme = ySumme = 0;
                        x2Summe = y2Summe = 0;
                        xySumme = 0;

                        stack.Add(new Point(i, j));
                        oOut.SetPixel(i, j, 127);
                        while (stack.Count > 0) {
                            x = stack[0].X;
                            y = stack[0].Y;

                            size++;
                            xSumme = xSumme + x;
                            ySumme = ySumme + y;
                            x2Summe = x2Summe + x * x;
                            xySumme = xySumme + x * y;
                            y2Summe = y2Summe + y * y;

                            if (x > 1) {
                                if (oOut.GetPixel(x - 1, y) == 0) {
                                    stack.Add(new Point(x - 1, y));
                                    oOut.SetPixel(x - 1, y, 127);
                                }
                            }

                            if (y > 1) {
                                if (oOut.GetPixel(x, y - 1) == 0) {
                                    stack.Add(new Point(x, y - 1));
                                    oOut.SetPixel(x, y - 1, 127);
                                }
                            }

                            if (x < width - 1) {
                                if (oOut.GetPixel(x + 1, y) == 0) {
                                    stack.Add(new Point(x + 1, y));
                                    oOut.SetPixel(x + 1, y, 127);
                                }
                            }

                            if (y < height - 1) {
                                if (oOut.GetPixel(x, y + 1) == 0) {
                                    stack.Add(new Point(x, y + 1));
                                    oOut.SetPixel(x, y + 1, 127);
                                }
                            }

                            stack.RemoveAt(0);
                        }

                        AP = 1.0 * xSumme / size;
                        KP = 1.0 * ySumme / size;

                        x2Summe = x2Summe - (AP * AP * size);
                        xySumme = xySumme - (AP * KP * size);
                        y2Summe = y2Summe - (KP * KP * size);

                        hA = 0.5 * (x2Summe + y2Summe) + Math.Sqrt((0.25 * ((x2Summe + y2Summe) * (x2Summe + y2Summe))) - x2Summe * y2Summe + xySumme * xySumme);
                        hBC = 0.5 * (x2Summe + y2Summe) - Math.Sqrt((0.25 * ((x2Summe + y2Summe) * (x2Summe + y2Summe))) - x2Summe * y2Summe + xySumme * xySumme);

                        // As in BlobCounter, single pixels and straight one-pixel lines give a NaN
                        // or infinite ratio and are removed.
                        if (size > minSize && size < maxSize && Math.Abs(1.0 * hA / hBC) < 8) {
                            percentage += size;
                            quantity++;
                        } else {
                            stack.Add(new Point(i, j));
                            oOut.SetPixel(i, j, 255);
                            while (stack.Count > 0) {
                                x = stack[0].X;
                                y = stack[0].Y;

                                oOut.SetPixel(x, y, 255);

                                if (x > 1) {
                                    if (oOut.GetPixel(x - 1, y) == 127) {
                                        stack.Add(new Point(x - 1, y));
                                        oOut.SetPixel(x - 1, y, 255);
                                    }
                                }

                                if (y > 1) {
                                    if (oOut.GetPixel(x, y - 1) == 127) {
                                        stack.Add(new Point(x, y - 1));
                                        oOut.SetPixel(x, y - 1, 255);
                                    }
                                }

                                if (x < width - 1) {
                                    if (oOut.GetPixel(x + 1, y) == 127) {
                                        stack.Add(new Point(x + 1, y));
                                        oOut.SetPixel(x + 1, y, 255);
                                    }
                                }

                                if (y < height - 1) {
                                    if (oOut.GetPixel(x, y + 1) == 127) {
                                        stack.Add(new Point(x, y + 1));
                                        oOut.SetPixel(x, y + 1, 255);
                                    }
                                }

                                stack.RemoveAt(0);
                            }
                        }
                    }
                }
            }
            // percentage first sums the kept pixel counts and is converted to a share of the image
            // here.
            percentage = 100.0 * percentage / (width * height);

            return oOut;
        }

        /// <summary>
        /// Schließt einen Hautausschnitt ein, ermittelt bekannte Bildinhalte und gibt eine entsprechend gefüllte und gefärbte Kopie zurück.
        /// </summary>
        /// <param name="sizes">Größe der einzelnen Hautinhalte in cm^2.</param>
        /// <param name="margins">Randlänge der einzelnen Inhalte in cm.</param>
        /// <param name="colors">Farbkonstanten jeder für den Einschnitt gefundenen Einheit.</param>
        /// <returns></returns>
        public FastRGB WoundSurface(out List<double> sizes, out List<double> margins, out List<Color> colors) {
            // Runs a fixed pipeline. A FastBin built from this image with 128 gets
            // BrightenMarginIp(5). FindReferencesAndCut then supplies the pixel-per-area and
            // pixel-per-length scales through its out parameters, and after Konvexize and
            // DeleteSmall the result is wrapped as a gray image. Background, OnlyMargin and
            // FillAndCount then turn it into a colored map of areas with measured sizes and
            // margins.
            FastBin oIn = new FastBin(this, 128);
            oIn.BrightenMarginIp(5);
            double pixelPerSquareCm, pixelPerCm;
            // pixelPerSquareCm and pixelPerCm receive their values from FindReferencesAndCut and
            // are passed unchanged to FillAndCount.
            FastGrayScale oOut = new FastGrayScale(oIn.FindReferencesAndCut(100, out pixelPerSquareCm, out pixelPerCm, 0, 100).Konvexize(5, 0.41).DeleteSmall(100));
            // Background(240) must run first, because OnlyMargin recognizes the background only by
            // the value 240. FillAndCount then finds the areas by the value 255 and their margins
            // by 0, that is, the black pixels bordering the background.
            return oOut.Background(240).OnlyMargin(0, 240, 255).FillAndCount(out sizes, out margins, out colors, pixelPerSquareCm, pixelPerCm);
        }

        /// <summary>
        /// Counts every 4-connected group of 255 pixels in a copy, marking them 127, with no size
        /// or shape filter. area is their total pixel count, and percentage is its share of the
        /// image. The scan and the fill never visit row or column 0.
        /// </summary>
        public FastGrayScale CorneoCounter(out double percentage, out int quantity, out int area) {
            List<Point> stack = new List<Point>();
            FastGrayScale oOut = new FastGrayScale(this);

            percentage = quantity = area = 0;

            int x, y, size;

            for (int i = 1; i < width - 1; i++) {
                for (int j = 1; j < height - 1; j++) {
                    if (oOut.GetPixel(i, j) == 255) {
                        size = 0;
                        stack.Add(new Point(i, j));
                        oOut.SetPixel(i, j, 127);

                        while (stack.Count > 0) {
                            x = stack[0].X;
                            y = stack[0].Y;

                            size++;

                            if (x > 1) {
                                if (oOut.GetPixel(x - 1, y) == 255) {
                                    stack.Add(new Point(x - 1, y));
                                    oOut.SetPixel(x - 1, y, 127);
                                }
                            }

                            if (y > 1) {
                                if (oOut.GetPixel(x, y - 1) == 255) {
                                    stack.Add(new Point(x, y - 1));
                                    oOut.SetPixel(x, y - 1, 127);
                                }
                            }

                            if (x < width - 1) {
                                if (oOut.GetPixel(x + 1, y) == 255) {
                                    stack.Add(new Point(x + 1, y));
                                    oOut.SetPixel(x + 1, y, 127);
                                }
                            }

                            if (y < height - 1) {
                                if (oOut.GetPixel(x, y + 1) == 255) {
                                    stack.Add(new Point(x, y + 1));
                                    oOut.SetPixel(x, y + 1, 127);
                                }
                            }

                            stack.RemoveAt(0);
                        }

                        // Every group adds to the totals, so quantity is simply the number of
                        // white groups found in the interior.
                        area = area + size;
                        quantity = quantity + 1;
                    }
                }
            }
            percentage = 100.0 * area / (width * height);

            return oOut;
        }
    }
}
