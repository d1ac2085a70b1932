using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace JALDATIX.IP.FastImage
{
    /// <summary>
    /// Special image format for fast algorithms, FastHSV stores all source layers as separate layers to gain access to all layers without the need to rearrange memory
    /// </summary>
    public class FastHSV : ICloneable, IDisposable
    {
        /// <summary>
        /// width of the image
        /// </summary>
        private readonly int w;

        /// <summary>
        /// height of the image
        /// </summary>
        private readonly int h;

        /// <summary>
        /// layer for hue values
        /// </summary>
        private byte[,] H;

        /// <summary>
        /// layer for saturation values
        /// </summary>
        private byte[,] S;

        /// <summary>
        /// layer for brightness values
        /// </summary>
        private byte[,] V;

        /// <summary>
        /// Sets up a new FastHSV image
        /// </summary>
        /// <param name="width">width of new image</param>
        /// <param name="height">height of new image</param>
        public FastHSV(int width, int height)
        {
            this.w = width;
            this.h = height;
            this.H = new byte[width, height];
            this.S = new byte[width, height];
            this.V = new byte[width, height];
        }

        /// <summary>
        /// Creates a fast HSV image
        /// </summary>
        /// <param name="iIn">Bitmap</param>
        public unsafe FastHSV(Bitmap iIn)
        {
            this.w = iIn.Width;
            this.h = iIn.Height;

            this.H = new byte[this.w, this.h];
            this.S = new byte[this.w, this.h];
            this.V = new byte[this.w, this.h];

            // The number of bytes per pixel sets the step from one pixel to the next in the locked
            // buffer.
            int bytesPerPixel;
            var lockFormat = iIn.PixelFormat;
            switch (iIn.PixelFormat)
            {
                case PixelFormat.Format32bppRgb: bytesPerPixel = 4; break;
                case PixelFormat.Format24bppRgb: bytesPerPixel = 3; break;
                case PixelFormat.Format32bppArgb: bytesPerPixel = 4; break;
                default: bytesPerPixel = 4; lockFormat = PixelFormat.Format32bppArgb; break;
            }

            // The bitmap is locked in its own pixel format if listed above, otherwise it is
            // converted to 32 bpp ARGB, so the buffer layout follows the switch above.
            var bmpData = iIn.LockBits(new Rectangle(0, 0, this.w, this.h), ImageLockMode.ReadWrite, lockFormat);
            var scan0 = (byte*)(void*)bmpData.Scan0;
            byte r, g, b;
            for (var y = 0; y < this.h; y++)
            {
                for (var x = 0; x < this.w; x++)
                {
                    // Pixel memory holds blue first, then green, then red.
                    b = scan0[0];
                    g = scan0[1];
                    r = scan0[2];

                    scan0 += bytesPerPixel;
                    getHSV(r, g, b, out this.H[x, y], out this.S[x, y], out this.V[x, y]);
                }

                // Stride can be larger than Width * bytesPerPixel because rows are padded, so the
                // gap is skipped after each row.
                scan0 += bmpData.Stride - (bmpData.Width * bytesPerPixel);
            }
            // The bitmap must be unlocked here, or later LockBits calls on it will fail.
            iIn.UnlockBits(bmpData);
        }

        /// <summary>
        /// Creates a fast HSV image
        /// </summary>
        /// <param name="iIn">Another FastHSV</param>
        public FastHSV(FastHSV iIn)
        {
            this.w = iIn.Width;
            this.h = iIn.Height;
            this.H = new byte[this.w, this.h];
            this.S = new byte[this.w, this.h];
            this.V = new byte[this.w, this.h];
            for (var c = 0; c < this.w; c++)
            {
                for (var y = 0; y < this.h; y++)
                {
                    iIn.GetPixel(c, y, out this.H[c, y], out this.S[c, y], out this.V[c, y]);
                }
            }
        }

        /// <summary>
        /// Creates a fast HSV image
        /// </summary>
        /// <param name="iIn">A FastRGB image</param>
        public FastHSV(FastRGB iIn)
        {
            this.w = iIn.Width;
            this.h = iIn.Height;
            this.H = new byte[this.w, this.h];
            this.S = new byte[this.w, this.h];
            this.V = new byte[this.w, this.h];

            for (var c = 0; c < this.w; c++)
            {
                for (var y = 0; y < this.h; y++)
                {
                    iIn.GetPixel(c, y, out var r, out var g, out var b);
                    getHSV(r, g, b, out this.H[c, y], out this.S[c, y], out this.V[c, y]);
                }
            }
        }

        /// <summary>
        /// Returns a deep copy of the image
        /// </summary>
        /// <returns>Deep copy of the image</returns>
        public object Clone()
        {
            return new FastHSV(this);
        }

        /// <summary>
        /// Dispose object
        /// </summary>
        public void Dispose()
        {
            this.H = this.S = this.V = null;
        }

        /// <summary>
        /// Width of the image
        /// </summary>
        public int Width => this.w;

        /// <summary>
        /// Height of the image
        /// </summary>
        public int Height => this.h;

        /// <summary>
        /// Converts into another representation
        /// </summary>
        public Bitmap Image => ToImage();

        /// <summary>
        /// Converts the FastHSV image into another representation
        /// </summary>
        /// <returns>Image</returns>
        public unsafe Bitmap ToImage()
        {
            // Pixels are written in blue, green, red order, with the fourth byte set to 255,
            // matching the in-memory layout of Format32bppRgb.
            byte r, g, b;
            var result = new Bitmap(this.w, this.h, PixelFormat.Format32bppRgb);
            var bmpData = result.LockBits(new Rectangle(0, 0, this.w, this.h), ImageLockMode.WriteOnly, PixelFormat.Format32bppRgb);
            var scan0 = (byte*)(void*)bmpData.Scan0;

            for (var y = 0; y < this.h; y++)
            {
                for (var x = 0; x < this.w; x++)
                {
                    getRGB(this.H[x, y], this.S[x, y], this.V[x, y], out r, out g, out b);
                    scan0[0] = b;
                    scan0[1] = g;
                    scan0[2] = r;
                    scan0[3] = 255;
                    scan0 += 4;
                }

                // Skip the row padding, because Stride can be larger than Width * 4.
                scan0 += bmpData.Stride - (bmpData.Width * 4);
            }

            result.UnlockBits(bmpData);

            return result;
        }

        /// <summary>
        /// Sets a pixel to a particular color
        /// </summary>
        /// <param name="x">x position</param>
        /// <param name="y">y position</param>
        /// <param name="h">hue</param>
        /// <param name="s">saturation</param>
        /// <param name="v">brightness</param>
        public void SetPixel(int x, int y, byte h, byte s, byte v)
        {
            this.H[x, y] = h;
            this.S[x, y] = s;
            this.V[x, y] = v;
        }

        /// <summary>
        /// Sets pixel to a particular color
        /// </summary>
        /// <param name="x">x position</param>
        /// <param name="y">y position</param>
        /// <param name="c">color</param>
        public void SetPixel(int x, int y, Color c)
        {
            var r = c.R;
            var g = c.G;
            var b = c.B;

            byte h, s, v;
            getHSV(r, g, b, out h, out s, out v);
            this.H[x, y] = h;
            this.S[x, y] = s;
            this.V[x, y] = v;
        }

        /// <summary>
        /// Gets a certain pixel as color class
        /// </summary>
        /// <param name="x">x position</param>
        /// <param name="y">y position</param>
        /// <returns>Color</returns>
        public Color GetPixel(int x, int y)
        {
            return getRGB(this.H[x, y], this.S[x, y], this.V[x, y]);
        }

        /// <summary>
        /// Gets a certain pixel hsv
        /// </summary>
        /// <param name="x">x position</param>
        /// <param name="y">y position</param>
        /// <param name="h">hue</param>
        /// <param name="s">saturation</param>
        /// <param name="v">brightness</param>
        public void GetPixel(int x, int y, out byte h, out byte s, out byte v)
        {
            h = this.H[x, y];
            s = this.S[x, y];
            v = this.V[x, y];
        }

        /// <summary>
        /// Converts RGB to HSV
        /// </summary>
        /// <param name="r">Red</param>
        /// <param name="g">Green</param>
        /// <param name="b">Blue</param>
        /// <param name="h">Hue</param>
        /// <param name="s">Saturation</param>
        /// <param name="v">Value</param>
        public static void getHSV(byte r, byte g, byte b, out byte h, out byte s, out byte v)
        {
            // Hue is scaled to 0..255 instead of 0..360 degrees, so each of the six colour sectors
            // covers 42.5 = 255 / 6 units. Pure green (0,255,0) gives 42.5 * 2 = 85, and pure blue
            // gives 170.
            double tempH;
            byte Max = Math.Max(r, Math.Max(g, b));
            byte Min = Math.Min(r, Math.Min(g, b));
            //hue
            if (Max == Min)
            {
                // Greys have no defined hue, so 0 is used.
                h = 0;
            }
            else
            {
                if (Max == r)
                {
                    // When red is the maximum and blue exceeds green, this term is negative. For
                    // example, (255,0,128) gives about -21.3.
                    tempH = 42.5 * (0 + (1.0 * (g - b) / (Max - Min)));
                }
                else if (Max == g)
                {
                    tempH = 42.5 * (2 + (1.0 * (b - r) / (Max - Min)));
                }
                else if (Max == b)
                {
                    tempH = 42.5 * (4 + (1.0 * (r - g) / (Max - Min)));
                }
                else
                {
                    tempH = 0;
                }

                // Adding 255 and taking the remainder wraps negative hues into range. The -21.3
                // above becomes 233.7, which rounds to 234.
                tempH = (tempH + 255) % 255;
                h = (byte)Math.Round(tempH);
            }

            //saturation
            if (Max != 0)
            {
                // Example: (255,128,0) gives S = 255 * 255 / 255 = 255. (200,100,100) gives
                // round(255 * 100 / 200) = 128.
                s = (byte)Math.Round(255.0 * (Max - Min) / Max);
            }
            else
            {
                s = 0;
            }

            v = Math.Max(r, Math.Max(g, b));
        }

        /// <summary>
        /// Converts RGB to Hue
        /// </summary>
        /// <param name="r">Red</param>
        /// <param name="g">Green</param>
        /// <param name="b">Blue</param>
        /// <returns>Hue</returns>
        public static byte getH(byte r, byte g, byte b)
        {
            // This uses the same hue formula as getHSV. The two must be changed together, or the
            // results will differ.
            double h;
            byte Max = Math.Max(r, Math.Max(g, b));
            byte Min = Math.Min(r, Math.Min(g, b));
            //hue
            if (Max == Min)
            {
                return 0;
            }
            else
            {
                if (Max == r)
                {
                    h = 42.5 * (0 + (1.0 * (g - b) / (Max - Min)));
                }
                else if (Max == g)
                {
                    h = 42.5 * (2 + (1.0 * (b - r) / (Max - Min)));
                }
                else if (Max == b)
                {
                    h = 42.5 * (4 + (1.0 * (r - g) / (Max - Min)));
                }
                else
                {
                    h = 0;
                }

                h = (h + 255) % 255;
                return (byte)Math.Round(h);
            }
        }

        /// <summary>
        /// Converts RGB to Saturation
        /// </summary>
        /// <param name="r">Red</param>
        /// <param name="g">Green</param>
        /// <param name="b">Blue</param>
        /// <returns>Saturation</returns>
        public static byte getS(byte r, byte g, byte b)
        {
            // This uses the same saturation formula as getHSV.
            byte Max = Math.Max(r, Math.Max(g, b));
            byte Min = Math.Min(r, Math.Min(g, b));
            //saturation
            if (Max != 0)
            {
                return (byte)Math.Round(255.0 * (Max - Min) / Max);
            }

            return 0;
        }

        /// <summary>
        /// Converts RGB to Brightness
        /// </summary>
        /// <param name="r">Red</param>
        /// <param name="g">Green</param>
        /// <param name="b">Blue</param>
        /// <returns>Brightness</returns>
        public static byte getV(byte r, byte g, byte b)
        {
            return Math.Max(r, Math.Max(g, b));
        }

        /// <summary>
        /// Converts HSV to a color
        /// </summary>
        /// <param name="h">Hue</param>
        /// <param name="s">Saturation</param>
        /// <param name="v">Brightness</param>
        /// <returns>Color</returns>
        public static Color getRGB(byte h, byte s, byte v)
        {
            // H is the colour sector from 0 to 5, found by truncating h * 6 / 255; h = 255 gives 6,
            // which is sector 0 again. f is the
            // position inside that sector, from 0 to 1. Example: h = 100 gives 2.35, so H = 2 and
            // f = 0.35.
            var H = (byte)(h / 255.0 * 6);
            var f = (h / 255.0 * 6) - H;
            // p, q and t are the standard HSV intermediate levels on a 0..1 scale. p is the floor
            // level, q falls with f, and t rises with f.
            var p = (v * 1.0 / 255) * (1 - (s * 1.0) / 255);
            var q = (v * 1.0 / 255) * (1 - (s * 1.0 / 255) * f);
            var t = (v * 1.0 / 255) * (1 - (s * 1.0 / 255) * (1 - f));
            // Each sector places v, p, q and t into a different channel. This must match the other
            // getRGB overload and getR, getG and getB.
            switch (H)
            {
                case 6:
                case 0:
                    return Color.FromArgb(
                        v,
                        (int)Math.Round(t * 255),
                        (int)Math.Round(p * 255));
                case 1:
                    return Color.FromArgb(
                        (int)Math.Round(q * 255),
                        v,
                        (int)Math.Round(p * 255));
                case 2:
                    return Color.FromArgb(
                        (int)Math.Round(p * 255),
                        v,
                        (int)Math.Round(t * 255));
                case 3:
                    return Color.FromArgb(
                        (int)Math.Round(p * 255),
                        (int)Math.Round(q * 255),
                        v);
                case 4:
                    return Color.FromArgb(
                        (int)Math.Round(t * 255),
                        (int)Math.Round(p * 255),
                        v);
                case 5:
                    return Color.FromArgb(
                        v,
                        (int)Math.Round(p * 255),
                        (int)Math.Round(q * 255));
                default:
                    return Color.FromArgb(0, 0, 0);
            }
        }

        /// <summary>
        /// Converts HSV to RGB values
        /// </summary>
        /// <param name="h">Hue</param>
        /// <param name="s">Saturation</param>
        /// <param name="v">Brightness</param>
        /// <param name="r">Red</param>
        /// <param name="g">Green</param>
        /// <param name="b">Blue</param>
        public static void getRGB(byte h, byte s, byte v, out byte r, out byte g, out byte b)
        {
            // This uses the same sector arithmetic as the Color overload. ToImage uses this
            // version.
            var H = (byte)(h / 255.0 * 6);
            var f = (h / 255.0 * 6) - H;
            var p = (v * 1.0 / 255) * (1 - (s * 1.0) / 255);
            var q = (v * 1.0 / 255) * (1 - (s * 1.0 / 255) * f);
            var t = (v * 1.0 / 255) * (1 - (s * 1.0 / 255) * (1 - f));
            switch (H)
            {
                case 6:
                case 0:
                    r = v;
                    g = (byte)Math.Round(t * 255);
                    b = (byte)Math.Round(p * 255);
                    break;
                case 1:
                    r = (byte)Math.Round(q * 255);
                    g = v;
                    b = (byte)Math.Round(p * 255);
                    break;
                case 2:
                    r = (byte)Math.Round(p * 255);
                    g = v;
                    b = (byte)Math.Round(t * 255);
                    break;
                case 3:
                    r = (byte)Math.Round(p * 255);
                    g = (byte)Math.Round(q * 255);
                    b = v;
                    break;
                case 4:
                    r = (byte)Math.Round(t * 255);
                    g = (byte)Math.Round(p * 255);
                    b = v;
                    break;
                case 5:
                    r = v;
                    g = (byte)Math.Round(p * 255);
                    b = (byte)Math.Round(q * 255);
                    break;
                default:
                    r = g = b = 0;
                    break;
            }
        }

        /// <summary>
        /// Converts HSV to RGB
        /// </summary>
        /// <param name="h">Hue</param>
        /// <param name="s">Saturation</param>
        /// <param name="v">Brightness</param>
        /// <returns>Red</returns>
        public static byte getR(byte h, byte s, byte v)
        {
            // This returns only the red channel from the shared sector table of getRGB.
            var H = (byte)(h / 255.0 * 6);
            var f = (h / 255.0 * 6) - H;
            var p = (v * 1.0 / 255) * (1 - (s * 1.0) / 255);
            var q = (v * 1.0 / 255) * (1 - (s * 1.0 / 255) * f);
            var t = (v * 1.0 / 255) * (1 - (s * 1.0 / 255) * (1 - f));
            switch (H)
            {
                case 6:
                case 0:
                    return v;
                case 1:
                    return (byte)Math.Round(q * 255);
                case 2:
                    return (byte)Math.Round(p * 255);
                case 3:
                    return (byte)Math.Round(p * 255);
                case 4:
                    return (byte)Math.Round(t * 255);
                case 5:
                    return v;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Converts HSV to RGB
        /// </summary>
        /// <param name="h">Hue</param>
        /// <param name="s">Saturation</param>
        /// <param name="v">Brightness</param>
        /// <returns>Green</returns>
        public static byte getG(byte h, byte s, byte v)
        {
            // This returns only the green channel from the shared sector table of getRGB.
            var H = (byte)(h / 255.0 * 6);
            var f = (h / 255.0 * 6) - H;
            var p = (v * 1.0 / 255) * (1 - (s * 1.0) / 255);
            var q = (v * 1.0 / 255) * (1 - (s * 1.0 / 255) * f);
            var t = (v * 1.0 / 255) * (1 - (s * 1.0 / 255) * (1 - f));
            switch (H)
            {
                case 6:
                case 0:
                    return (byte)Math.Round(t * 255);
                case 1:
                    return v;
                case 2:
                    return v;
                case 3:
                    return (byte)Math.Round(q * 255);
                case 4:
                    return (byte)Math.Round(p * 255);
                case 5:
                    return (byte)Math.Round(p * 255);
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Converts HSV to RGB
        /// </summary>
        /// <param name="h">Hue</param>
        /// <param name="s">Saturation</param>
        /// <param name="v">Brightness</param>
        /// <returns>Blue</returns>
        public static byte getB(byte h, byte s, byte v)
        {
            // This returns only the blue channel from the shared sector table of getRGB.
            var H = (byte)(h / 255.0 * 6);
            var f = (h / 255.0 * 6) - H;
            var p = (v * 1.0 / 255) * (1 - (s * 1.0) / 255);
            var q = (v * 1.0 / 255) * (1 - (s * 1.0 / 255) * f);
            var t = (v * 1.0 / 255) * (1 - (s * 1.0 / 255) * (1 - f));
            switch (H)
            {
                case 6:
                case 0:
                    return (byte)Math.Round(p * 255);
                case 1:
                    return (byte)Math.Round(p * 255);
                case 2:
                    return (byte)Math.Round(t * 255);
                case 3:
                    return v;
                case 4:
                    return v;
                case 5:
                    return (byte)Math.Round(q * 255);
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Calculates a gaussian blurred version of itself, modifies itself
        /// </summary>
        /// <param name="sigma">standard deviation</param>
        public FastHSV GaussIp(int sigma)
        {
            // A sigma of 0 would give a zero-length kernel and divide by zero in the weights, so
            // the image is returned unchanged.
            if (sigma == 0)
            {
                return this;
            }

            var sTemp = new double[this.w, this.h];
            var vTemp = new double[this.w, this.h];
            var hTemp = new double[this.w, this.h];
            double div, sumS, sumH, sumV, weight;
            // These are the kernel weights exp(-c² / sigma²) for distances 0 to sigma. For sigma =
            // 2 they are 1, 0.78 and 0.37. The window is cut at ±sigma.
            var fakt = new double[sigma + 1];
            for (var c = 0; c <= sigma; c++)
            {
                // The kernel weights are the same as in Gauss.
                fakt[c] = Math.Exp((-1.0 * (c * c)) / (sigma * sigma));
            }

            // The blur is separable. This pass blurs along x into temporary double arrays, and the
            // second pass blurs those arrays along y. Keeping doubles between the passes avoids
            // rounding twice.
            for (var c = 0; c < this.w; c++)
            {
                for (var y = 0; y < this.h; y++)
                {
                    div = sumH = sumV = sumS = 0;
                    for (var dx = -sigma; dx <= sigma; dx++)
                    {
                        // Samples outside the image are skipped, and div only adds the weights
                        // that were used. Border pixels are therefore normalised over a shorter
                        // window instead of being darkened.
                        if ((c + dx >= 0) & (c + dx < this.w))
                        {
                            weight = fakt[Math.Abs(dx)];
                            div += weight;
                            sumS += weight * S[c + dx, y];
                            sumV += weight * V[c + dx, y];
                            sumH += weight * H[c + dx, y];
                        }
                    }

                    sTemp[c, y] = 1.0 * sumS / div;
                    vTemp[c, y] = 1.0 * sumV / div;
                    hTemp[c, y] = 1.0 * sumH / div;
                }
            }

            //finished first loop, now y
            for (var c = 0; c < this.w; c++)
            {
                for (var y = 0; y < this.h; y++)
                {
                    div = sumH = sumV = sumS = 0;
                    for (var dx = -sigma; dx <= sigma; dx++)
                    {
                        if ((y + dx >= 0) & (y + dx < this.h))
                        {
                            weight = fakt[Math.Abs(dx)];
                            div += weight;
                            sumS += weight * sTemp[c, y + dx];
                            sumV += weight * vTemp[c, y + dx];
                            sumH += weight * hTemp[c, y + dx];
                        }
                    }

                    // Overwriting the layers here is fine, because this pass only reads the
                    // temporary arrays.
                    this.S[c, y] = (byte)Math.Round(1.0 * sumS / div);
                    this.V[c, y] = (byte)Math.Round(1.0 * sumV / div);
                    this.H[c, y] = (byte)Math.Round(1.0 * sumH / div);
                }
            }

            return this;
        }

        /// <summary>
        /// Calculates a gaussian blurred version of itself
        /// </summary>
        /// <param name="sigma">standard deviation</param>
        /// <returns>Calculated convolution</returns>
        public FastHSV Gauss(int sigma)
        {
            if (sigma == 0)
            {
                // A copy is returned so that callers can always modify the result without touching
                // this image.
                return (FastHSV)Clone();
            }

            var dest = new FastHSV(this.w, this.h);
            var vTemp = new double[this.w, this.h];
            var hTemp = new double[this.w, this.h];
            var sTemp = new double[this.w, this.h];
            double div, sumS, sumH, sumV, weight;
            // This uses the same weights as GaussIp: exp(-c² / sigma²) over distances 0 to sigma.
            var fakt = new double[sigma + 1];
            for (var c = 0; c < sigma + 1; c++)
            {
                fakt[c] = Math.Exp((-1.0 * (c * c)) / (sigma * sigma));
            }

            // This is the x pass into double temporaries.
            for (var c = 0; c < this.w; c++)
            {
                for (var y = 0; y < this.h; y++)
                {
                    div = sumH = sumV = sumS = 0;
                    for (var dx = -sigma; dx <= sigma; dx++)
                    {
                        if ((c + dx >= 0) & (c + dx < this.w))
                        {
                            weight = fakt[Math.Abs(dx)];
                            div += weight;
                            sumV += weight * V[c + dx, y];
                            sumH += weight * H[c + dx, y];
                            sumS += weight * S[c + dx, y];
                        }
                    }

                    vTemp[c, y] = 1.0 * sumV / div;
                    hTemp[c, y] = 1.0 * sumH / div;
                    sTemp[c, y] = 1.0 * sumS / div;
                }
            }

            //finished first loop, now y
            for (var c = 0; c < this.w; c++)
            {
                for (var y = 0; y < this.h; y++)
                {
                    div = sumH = sumV = sumS = 0;
                    for (var dx = -sigma; dx <= sigma; dx++)
                    {
                        if ((y + dx >= 0) & (y + dx < this.h))
                        {
                            weight = fakt[Math.Abs(dx)];
                            div += weight;
                            sumV += weight * vTemp[c, y + dx];
                            sumH += weight * hTemp[c, y + dx];
                            sumS += weight * sTemp[c, y + dx];
                        }
                    }

                    // The argument order is hue, saturation, brightness.
                    dest.SetPixel(
                            c,
                            y,
                            (byte)Math.Round(1.0 * sumH / div),
                            (byte)Math.Round(1.0 * sumS / div),
                            (byte)Math.Round(1.0 * sumV / div));
                }
            }

            return dest;
        }

        /// <summary>
        /// Method for an different method of scaling
        /// </summary>
        public enum ScaleType
        {
            /// <summary>
            /// For best quality scaling
            /// </summary>
            HighQuality,

            /// <summary>
            /// For smoothed scaling with lower quality loss
            /// </summary>
            Smooth,

            /// <summary>
            /// For fast-like scaling
            /// </summary>
            Fast
        }

        /// <summary>
        /// Scales a section and returns it
        /// </summary>
        /// <param name="rec">Rectangular region of interest</param>
        /// <param name="wOut">new width</param>
        /// <param name="hOut">new height</param>
        /// <param name="st">Kind of scaling</param>
        /// <returns>The scaled section</returns>
        public FastHSV getScaledSection(Rectangle rec, int wOut, int hOut, ScaleType st)
        {
            // At least 2 source pixels are needed on each axis, because the interpolation below
            // reads index + 1.
            if (rec.Width < 2)
            {
                rec.Width = 2;
            }

            if (rec.X + rec.Width > this.w)
            {
                // Past the right edge, the width is cut to end one pixel before the last column,
                // leaving room for the + 1 neighbour read during interpolation.
                rec.Width = this.w - rec.X - 1;
            }

            if (rec.Height < 2)
            {
                rec.Height = 2;
            }

            if (rec.Y + rec.Height > this.h)
            {
                rec.Height = this.h - rec.Y - 1;
            }

            // At least a 2 by 2 output is produced.
            if (wOut < 2)
            {
                wOut = 2;
            }

            if (hOut < 2)
            {
                hOut = 2;
            }

            var n = new FastHSV(wOut, hOut);
            double dx, dy;
            switch (st)
            {
                case ScaleType.Fast:
                    // The nearest-neighbour step spreads the output over the source range.
                    // Example: a width of 11 and a wOut of 5 give dx = 2, so the source columns
                    // are X + 0, 2, 4, 6 and 8.
                    dx = 1.0 * (rec.Width - 1) / wOut;
                    dy = 1.0 * (rec.Height - 1) / hOut;
                    for (var x = 0; x < wOut; x++)
                    {
                        var xn = (int)Math.Round(rec.X + (x * dx));

                        // This keeps a rounded index inside the image.
                        if (xn >= this.w)
                        {
                            xn = this.w - 1;
                        }

                        for (var y = 0; y < hOut; y++)
                        {
                            var yn = (int)Math.Round(rec.Y + (y * dy));

                            if (yn >= this.h)
                            {
                                yn = this.h - 1;
                            }

                            n.SetPixel(x, y, this.H[xn, yn], this.S[xn, yn], this.V[xn, yn]);
                        }
                    }

                    // This forces a garbage collection before returning.
                    GC.Collect();

                    return n;
                case ScaleType.Smooth:
                    // Smooth is the Fast result blurred in place with sigma 1.
                    return getScaledSection(rec, wOut, hOut, ScaleType.Fast).GaussIp(1);
                // HighQuality is separable. Rows are first resampled to wOut columns into double
                // arrays, then columns are resampled to hOut.
                case ScaleType.HighQuality:
                    //first scale x-axis
                    var h1 = new double[wOut, rec.Height];
                    var s1 = new double[wOut, rec.Height];
                    var v1 = new double[wOut, rec.Height];
                    int divx, divy;
                    if (rec.Width > wOut)
                    {
                        // When shrinking, each output column averages the source columns within
                        // half a step of its centre. Example: a width of 100 and a wOut of 25 give
                        // dx = 4, so about 4 columns are averaged.
                        dx = 1.0 * rec.Width / wOut;
                        dy = 1.0 * rec.Height / hOut;

                        double sumV, sumH, sumS;
                        for (var x = 0; x < wOut; x++)
                        {
                            var m = rec.X + (x * dx);
                            // The window is clamped to the image.
                            var low = (int)Math.Max(Math.Round(m - (0.5 * dx)), 0);
                            var high = (int)Math.Min(Math.Round(m + (0.5 * dx)), (this.w - 1) * 1.0);

                            for (var y = 0; y < rec.Height; y++)
                            {
                                sumV = sumH = sumS = divx = 0;

                                for (var a = low; a < high; a++)
                                {
                                    ++divx;
                                    sumH += this.H[a, rec.Y + y];
                                    sumS += this.S[a, rec.Y + y];
                                    sumV += this.V[a, rec.Y + y];
                                }

                                h1[x, y] = 1.0 * sumH / divx;
                                s1[x, y] = 1.0 * sumS / divx;
                                v1[x, y] = 1.0 * sumV / divx;
                            }
                        }
                    }
                    else if (rec.Width == wOut)
                    {
                        // At equal width, values are copied with no resampling.
                        for (var x = 0; x < wOut; x++)
                        {
                            for (var y = 0; y < rec.Height; y++)
                            {
                                h1[x, y] = this.H[rec.X + x, rec.Y + y];
                                s1[x, y] = this.S[rec.X + x, rec.Y + y];
                                v1[x, y] = this.V[rec.X + x, rec.Y + y];
                            }
                        }
                    }
                    else if (rec.Width < wOut)
                    {
                        // When enlarging, output columns are linearly interpolated between the two
                        // nearest source columns. fx is the weight of the right-hand column.
                        // Example: f = 3.25 gives 0.75 of column 3 plus 0.25 of column 4.
                        dx = 1.0 * (rec.Width - 1) / wOut;

                        for (var x = 0; x < wOut; x++)
                        {
                            var f = rec.X + (x * dx);
                            var fx = f - (int)f;

                            for (var y = 0; y < rec.Height; y++)
                            {
                                h1[x, y] = (((1 - fx) * this.H[(int)f, rec.Y + y]) + (fx * this.H[(int)f + 1, rec.Y + y]));
                                s1[x, y] = (((1 - fx) * this.S[(int)f, rec.Y + y]) + (fx * this.S[(int)f + 1, rec.Y + y]));
                                v1[x, y] = (((1 - fx) * this.V[(int)f, rec.Y + y]) + (fx * this.V[(int)f + 1, rec.Y + y]));
                            }
                        }
                    }

                    if (rec.Height > hOut)
                    {
                        // When shrinking vertically, the loop variables are swapped: x runs over
                        // output rows and y over output columns. Row positions are relative to the
                        // top of the region because h1, s1 and v1 start at rec.Y.
                        dx = 1.0 * rec.Width / wOut;
                        dy = 1.0 * rec.Height / hOut;

                        double sumH, sumS, sumV;
                        for (var x = 0; x < hOut; x++)
                        {
                            var m = x * dy;
                            var low = (int)Math.Max(Math.Round(m - (0.5 * dy)), 0);
                            var high = (int)Math.Min(Math.Round(m + (0.5 * dy)), (rec.Height - 1) * 1.0);

                            for (var y = 0; y < wOut; y++)
                            {
                                sumH = sumS = sumV = divy = 0;

                                for (var a = low; a < high; a++)
                                {
                                    ++divy;
                                    // h1, s1 and v1 are indexed as [column, row].
                                    sumH += h1[y, a];
                                    sumS += s1[y, a];
                                    sumV += v1[y, a];
                                }

                                n.SetPixel(y, x, (byte)Math.Round(1.0 * sumH / divy), (byte)Math.Round(1.0 * sumS / divy), (byte)Math.Round(1.0 * sumV / divy));
                            }
                        }
                    }
                    else if (rec.Height == hOut)
                    {
                        for (var y = 0; y < hOut; y++)
                        {
                            for (var x = 0; x < wOut; x++)
                            {
                                n.SetPixel(x, y, (byte)Math.Round(h1[x, y]), (byte)Math.Round(s1[x, y]), (byte)Math.Round(v1[x, y]));
                            }
                        }
                    }
                    else if (rec.Height < hOut)
                    {
                        // When enlarging vertically, rows are linearly interpolated. ym is the
                        // weight of the lower row.
                        dy = 1.0 * (rec.Height - 1) / hOut;

                        for (var y = 0; y < hOut; y++)
                        {
                            var yp = y * dy;
                            var ym = yp - (int)yp;

                            for (var x = 0; x < wOut; x++)
                            {
                                n.SetPixel(
                                    x,
                                    y,
                                    (byte)Math.Round(((1 - ym) * h1[x, (int)yp]) + (ym * h1[x, (int)yp + 1])),
                                    (byte)Math.Round(((1 - ym) * s1[x, (int)yp]) + (ym * s1[x, (int)yp + 1])),
                                    (byte)Math.Round(((1 - ym) * v1[x, (int)yp]) + (ym * v1[x, (int)yp + 1])));
                            }
                        }
                    }

                    // This forces a garbage collection before returning.
                    GC.Collect();

                    return n;
            }

            // This is reached only for a ScaleType value that is not handled above. It returns the
            // blank 2D image.
            return n;
        }

        /// <summary>
        /// Marks the margin of a given region on top a color image in place
        /// </summary>
        /// <param name="bin">on black binary image</param>
        /// <param name="red">first layer value to color the margin</param>
        /// <param name="green">second layer value to color the margin</param>
        /// <param name="blue">third layer value to color the margin</param>
        public void markMarginIp(FastGrayScale bin, byte red, byte green, byte blue)
        {
            // The outermost ring of pixels is never visited, so the four neighbour reads always
            // stay inside the image.
            for (var x = 1; x < this.w - 1; x++)
            {
                for (var y = 1; y < this.h - 1; y++)
                {
                    // A pixel is coloured when it is below 255 and has at least one 4-connected
                    // neighbour equal to 255. This marks the ring just outside each region of 255
                    // pixels.
                    if (bin.GetPixel(x, y) < 255)
                    {
                        if (bin.GetPixel(x - 1, y) == 255 || bin.GetPixel(x, y - 1) == 255 || bin.GetPixel(x + 1, y) == 255 || bin.GetPixel(x, y + 1) == 255)
                        {
                            // The colour values are stored directly in the hue, saturation and
                            // brightness layers, without converting them from RGB.
                            this.H[x, y] = red;
                            this.S[x, y] = green;
                            this.V[x, y] = blue;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Marks a marging on top of a color image in place
        /// </summary>
        /// <param name="bin">on black binary image</param>
        /// <param name="margin">number of pixels inside the binary image</param>
        /// <param name="red">first layer value to color the margin</param>
        /// <param name="green">second layer value to color the margin</param>
        /// <param name="blue">third layer value to color the margin</param>
        public void markMarginIp(FastGrayScale bin, int margin, byte red, byte green, byte blue)
        {
            // "on" is read in each pass and "off" collects the changes. Pixels cleared during a
            // pass therefore do not affect their neighbours until the next pass, so each pass
            // peels exactly one pixel layer.
            var on = new FastGrayScale(bin);
            var off = new FastGrayScale(bin);
            // Each pass colours the region pixels that touch a 0 neighbour and then removes them.
            // After margin passes, a band margin pixels thick inside each region has been
            // coloured. Pixels whose value is neither 0 nor 255 are never coloured.
            for (var k = 0; k < margin; k++)
            {
                for (var x = 1; x < this.w - 1; x++)
                {
                    for (var y = 1; y < this.h - 1; y++)
                    {
                        if (on.GetPixel(x, y) == 255)
                        {
                            if (on.GetPixel(x - 1, y) == 0 || on.GetPixel(x, y - 1) == 0 || on.GetPixel(x + 1, y) == 0 || on.GetPixel(x, y + 1) == 0)
                            {
                                this.H[x, y] = red;
                                this.S[x, y] = green;
                                this.V[x, y] = blue;
                                off.SetPixel(x, y, (byte)0);
                            }
                        }
                    }
                }

                // The next pass works on the region after this pass's pixels have been removed.
                on = new FastGrayScale(off);
            }
        }

        /// <summary>
        /// Colors the margin of a certain pixel region, marking it
        /// </summary>
        /// <param name="bin">Margin to be highlighted</param>
        /// <param name="red">Red</param>
        /// <param name="green">Green</param>
        /// <param name="blue">Blue</param>
        public void markMarginIp(bool[,] bin, byte red, byte green, byte blue)
        {
            // This matches the FastGrayScale overload, with true playing the role of 255. Unset
            // pixels next to a set pixel are coloured, and the border ring is skipped so that
            // neighbour indices stay in range.
            for (var x = 1; x < this.w - 1; x++)
            {
                for (var y = 1; y < this.h - 1; y++)
                {
                    if (!bin[x, y])
                    {
                        if (bin[x - 1, y] || bin[x, y - 1] || bin[x + 1, y] || bin[x, y + 1])
                        {
                            this.H[x, y] = red;
                            this.S[x, y] = green;
                            this.V[x, y] = blue;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Subtracts a moving average (blur) from the image to flatten it, modifies itself
        /// </summary>
        /// <param name="fSize">size of the filter in pixel</param>
        public void PlanIp(int fSize)
        {
            byte avgH, avgS, avgV;
            // The image is flattened by subtracting the local box average from each pixel and
            // adding 128, so an area that matches its surroundings becomes mid-level. Example: 100
            // - 90 + 128 = 138.
            var tmp = this.MovingAverage(fSize);

            for (var x = 0; x < this.w; x++)
            {
                for (var y = 0; y < this.h; y++)
                {
                    tmp.GetPixel(x, y, out avgH, out avgS, out avgV);
                    // The result is clamped to 0..255. Hue is treated as a plain number here, so
                    // its wrap-around is not taken into account.
                    this.H[x, y] = (byte)Math.Max(0, Math.Min(this.H[x, y] - avgH + 128, 255));
                    this.S[x, y] = (byte)Math.Max(0, Math.Min(this.S[x, y] - avgS + 128, 255));
                    this.V[x, y] = (byte)Math.Max(0, Math.Min(this.V[x, y] - avgV + 128, 255));
                }
            }
        }

        /// <summary>
        /// Subtracts a moving average (blur) from a copy of the image to flatten it
        /// </summary>
        /// <param name="fSize">size of the filter in pixel</param>
        /// <returns>Flattened image</returns>
        public FastHSV Plan(int fSize)
        {
            // The work is done on a copy, so this image is left unchanged.
            var n = new FastHSV(this);
            n.PlanIp(fSize);
            return n;
        }

        /// <summary>
        /// Calculates a blurred version of itself using a box averaging filter algorithm (every Pixel is (1/size²)*filterSize², doesn't modify itself)
        /// </summary>
        /// <param name="fSize">size of the filter in pixel</param>
        /// <returns>Blurred image</returns>
        private FastHSV MovingAverage(int fSize)
        {
            double sumH, sumS, sumV, div;
            var dest = new FastHSV(this.w, this.h);
            var hTemp = new double[this.w, this.h];
            var sTemp = new double[this.w, this.h];
            var vTemp = new double[this.w, this.h];
            // The window covers ±fHalf pixels, so an odd fSize gives a centred window. For
            // example, fSize 5 covers offsets -2 to 2.
            var fHalf = fSize / 2;
            // The vertical pass keeps a running sum for each column. Each step adds the sample
            // entering the window and removes the one leaving it, so the cost does not depend on
            // fSize.
            for (var c = 0; c < this.w; c++)
            {
                sumH = div = 0;
                sumV = sumS = sumH;
                // The loop starts fHalf before row 0 so that the sum is already filled when row 0
                // is written.
                for (var y = -fHalf; y < this.h + fHalf; y++)
                {
                    //hinzu
                    if (y + fHalf < this.h)
                    {
                        sumH += this.H[c, y + fHalf];
                        sumS += this.S[c, y + fHalf];
                        sumV += this.V[c, y + fHalf];
                        // div counts the samples currently in the window. Near the edges fewer
                        // samples are present, and the average is taken over only those.
                        ++div;
                    }

                    //weg
                    if (y - fHalf > 0)
                    {
                        sumH -= this.H[c, y - fHalf - 1];
                        sumS -= this.S[c, y - fHalf - 1];
                        sumV -= this.V[c, y - fHalf - 1];
                        --div;
                    }

                    // Values are stored only for rows inside the image. The extra iterations only
                    // move the window.
                    if ((y >= 0) && (y < this.h))
                    {
                        hTemp[c, y] = 1.0 * sumH / div;
                        sTemp[c, y] = 1.0 * sumS / div;
                        vTemp[c, y] = 1.0 * sumV / div;
                    }
                }
            }

            // The horizontal pass runs the same running-sum window over the vertical averages,
            // giving a 2D box average.
            for (var y = 0; y < this.h; y++)
            {
                sumH = div = 0;
                sumV = sumS = sumH;
                for (var x = -fHalf; x < this.w + fHalf; x++)
                {
                    //hinzu
                    if (x + fHalf < this.w)
                    {
                        sumH += hTemp[x + fHalf, y];
                        sumS += sTemp[x + fHalf, y];
                        sumV += vTemp[x + fHalf, y];
                        ++div;
                    }

                    //weg
                    if (x - fHalf > 0)
                    {
                        sumH -= hTemp[x - fHalf - 1, y];
                        sumS -= sTemp[x - fHalf - 1, y];
                        sumV -= vTemp[x - fHalf - 1, y];
                        --div;
                    }

                    if ((x >= 0) && (x < this.w))
                    {
                        dest.SetPixel(
                            x,
                            y,
                            (byte)Math.Round(1.0 * sumH / div),
                            (byte)Math.Round(1.0 * sumS / div),
                            (byte)Math.Round(1.0 * sumV / div));
                    }
                }
            }

            return dest;
        }
    }
}
