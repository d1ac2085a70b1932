/*
 * Holds an RGB image as three width-by-height byte planes indexed [x, y]. The planes are filled
 * from a GDI+ Bitmap, another FastRGB, a FastGrayScale or a FastHSV, and ToImage turns them back
 * into a 32bppArgb Bitmap. Blurs, box means, scaling and section copies work on the planes
 * directly, either in place (the …Ip methods) or into a new instance. Each measurement method
 * takes a FastGrayScale view of the image through a chain of grayscale steps and a region counter,
 * then draws region rims onto a clone of this image with the markMargin family. FaltenVerfolgung2
 * and UpdateMargin share four stacks across calls, so tracing results can be pushed and undone,
 * and UpdateMargin draws only after at least one Push.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Collections.Generic;

using App.Localization;
using JALDATIX.IP.FastImage;

namespace JALDATIX.IP.FastImage
{
    /// <summary>
    /// Every instance keeps _R, _G and _B at the same size _W by _H, and the first index is the
    /// column. SetPixel writes without a bounds check, so coordinates outside the image throw
    /// IndexOutOfRangeException. The GetPixel overloads instead return a fallback value for such
    /// coordinates, which lets neighbourhood loops read past the edge.
    /// </summary>
    public class FastRGB : ICloneable, IDisposable
    {
        /// <summary>
        /// Chooses the preprocessing branch in PorenMessung2, FleckenMessung and
        /// FleckenMessungComplex. VisioScope and uEye run identical code in the first two methods
        /// and in the first mask of FleckenMessungComplex, but uEye builds the second mask of
        /// FleckenMessungComplex differently.
        /// </summary>
        public enum CameraType
        {
            VisioFace,
            VisioScope,
            uEye
        }

        /// <summary>
        /// Tells FaltenVerfolgung2 whether to trace and stack a new mask from the clicked point
        /// (Push) or to discard the newest stacked entry and show the one beneath it (Pop).
        /// </summary>
        public enum ClickType
        {
            Push,
            Pop
        }

        /// <summary>
        /// Colour planes with one byte per channel, allocated together by every constructor.
        /// Dispose sets them to null, after which every pixel access throws.
        /// </summary>
        private byte[,] _R;
        private byte[,] _G;
        private byte[,] _B;




        /// <summary>
        /// Fixed at construction and used for all bounds checks. They keep their values after
        /// Dispose even though the planes are gone.
        /// </summary>
        private int _W;
        private int _H;


        /// <summary>
        /// History for FaltenVerfolgung2, created lazily on the first Push. Each Push starts from a
        /// copy of the current top mask, or from an all-false mask, so each entry builds on the
        /// ones below it. The three int stacks are pushed and popped in step with stackBin and hold
        /// the size, volume and depth figures for the same entry.
        /// </summary>
        private Stack<bool[,]> stackBin;
        private Stack<int> sizeStack;
        private Stack<int> volumeStack;
        private Stack<int> depthStack;



        /// <summary>
        /// Selects the method in getScaledSection. Fast samples the nearest source pixel, and
        /// Smooth runs Fast and then GaussIp(1). HighQuality works one axis at a time: it averages
        /// when shrinking, copies at equal size and interpolates linearly when enlarging.
        /// </summary>
        public enum ScaleType
        {
            HighQuality,
            Smooth,
            Fast
        }

        /// <summary>
        /// Allocates zeroed planes, so the new image is black until it is written. The filter,
        /// scaling and measurement methods use this constructor as an output buffer and fill it
        /// pixel by pixel.
        /// </summary>
        public FastRGB(int w, int h)
        {
            _W = w;
            _H = h;
            _R = new byte[w, h];
            _G = new byte[w, h];
            _B = new byte[w, h];          
        }
        

        /// <summary>
        /// Copies a whole Bitmap through LockBits. GDI+ stores 24 and 32 bit pixels in memory as B,
        /// G, R and then any alpha byte, so offsets 0, 1 and 2 go to blue, green and red. n is the
        /// number of bytes per pixel, and with n = 4 the alpha byte is stepped over.
        /// </summary>
        public unsafe FastRGB(Bitmap iIn)
        {
            _W = iIn.Width;
            _H = iIn.Height;
            _R = new byte[_W, _H];
            _G = new byte[_W, _H];
            _B = new byte[_W, _H];
            byte[,] REL = _R;
            byte[,] GRE = _G;
            byte[,] BLU = _B;
            int n;
            BitmapData bmpDataIn = iIn.LockBits(new Rectangle(0, 0, _W, _H), ImageLockMode.ReadOnly, iIn.PixelFormat);
            switch (iIn.PixelFormat)
            {
                case PixelFormat.Format32bppArgb:
                    n = 4;
                    break;
                case PixelFormat.Format24bppRgb:
                    n = 3;
                    break;
                case PixelFormat.Format32bppRgb:
                    n = 4;
                    break;
                default:
                    // Formats other than 32bppArgb, 24bppRgb and 32bppRgb are locked again as
                    // 24bppRgb, so GDI+ converts them and each step reads one real B, G, R pixel.
                    iIn.UnlockBits(bmpDataIn);
                    bmpDataIn = iIn.LockBits(new Rectangle(0, 0, _W, _H), ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);
                    n = 3;
                    break;
            }
            byte* bmpInPtr = (byte*)bmpDataIn.Scan0;
            for (int r = 0; r < _H; r++)
            {
                for (int c = 0; c < _W; c++)
                {
                    BLU[c, r] = bmpInPtr[0];
                    GRE[c, r] = bmpInPtr[1];
                    REL[c, r] = bmpInPtr[2];
                    bmpInPtr += n;
                }
                // GDI+ pads each row to a multiple of four bytes, so Stride can exceed Width * n.
                // For example, width 5 at 3 bytes per pixel holds 15 data bytes with Stride 16, so
                // one padding byte is skipped before the next row.
                bmpInPtr += bmpDataIn.Stride - bmpDataIn.Width * n;
            }
            iIn.UnlockBits(bmpDataIn);
        }

        /// <summary>
        /// Copies only the part of the bitmap inside rec, as adjusted by CheckBounds. The adjusted
        /// width and height also become the size of this image. Each pixel's byte offset is
        /// computed from Stride, so no pointer stepping or padding skip is needed.
        /// </summary>
        public unsafe FastRGB(Bitmap iIn,Rectangle rec)
        {
            // CheckBounds only raises widths or heights below 2 and trims a rectangle that passes
            // the far edge. It leaves X and Y as given.
            rec = CheckBounds(iIn.Size, rec);
            _W = rec.Width;
            _H = rec.Height;
            _R = new byte[_W, _H];
            _G = new byte[_W, _H];
            _B = new byte[_W, _H];
            int n;
            BitmapData bmpDataIn;
            switch (iIn.PixelFormat)
            {
                case PixelFormat.Format32bppArgb:
                    n = 4;
                    break;
                case PixelFormat.Format24bppRgb:
                    n = 3;
                    break;
                case PixelFormat.Format32bppRgb:
                    n = 4;
                    break;
                default:
                    n = 3;
                    break;
            }
            // LockBits on a sub-rectangle gives a Scan0 that already points at rec's top-left
            // pixel. The offsets below are therefore relative to rec, not to the whole bitmap.
            // Formats other than the three listed are locked as 24bppRgb, so GDI+ converts them.
            bmpDataIn = iIn.LockBits(rec, ImageLockMode.ReadOnly, n == 3 ? PixelFormat.Format24bppRgb : iIn.PixelFormat);
            byte* bmpInPtr = (byte*)bmpDataIn.Scan0;
            for (int r = 0; r < _H; r++)
            {
                for (int c = 0; c < _W; c++)
                {
                    // Byte offset of the pixel from Scan0. For example, with Stride 16 and n = 3,
                    // pixel c = 2, r = 1 gives 16 + 6 = 22, so bytes 22, 23 and 24 hold B, G and
                    // R.
                    int pos = r * bmpDataIn.Stride + c * n;
                    _B[c, r] = bmpInPtr[pos];
                    _G[c, r] = bmpInPtr[pos + 1];
                    _R[c, r] = bmpInPtr[pos + 2];
                }
            }
            iIn.UnlockBits(bmpDataIn);
        }

        /// <summary>
        /// Deep copy built pixel by pixel through GetPixel, so the new planes share no array with
        /// iIn. Clone, Plan and the measurement methods rely on this to leave the source untouched.
        /// </summary>
        public FastRGB(FastRGB iIn)
        {
            _W = iIn.Width;
            _H = iIn.Height;
            _R = new byte[_W, _H];
            _G = new byte[_W, _H];
            _B = new byte[_W, _H];
            for (int i = 0; i < _W; i++)
            {
                for (int j = 0; j < _H; j++)
                {
                    byte rel;
                    byte gel;
                    byte bel;
                    iIn.GetPixel(i, j, out rel, out gel, out bel);
                    _R[i, j] = rel;
                    _G[i, j] = gel;
                    _B[i, j] = bel;
                }
            }
        }

        /// <summary>
        /// Copies iIn, then replaces every pixel according to color. The string is compared by
        /// ordinal equality with the strings returned by StringTable.GetStringSlot0 to
        /// GetStringSlot5, so it must match one of them exactly. Any other string, null included,
        /// gives the rounded channel mean in all three planes.
        /// </summary>
        public FastRGB(FastRGB iIn, String color)
        {
            _W = iIn.Width;
            _H = iIn.Height;
            _R = new byte[_W, _H];
            _G = new byte[_W, _H];
            _B = new byte[_W, _H];
            for (int i = 0; i < _W; i++)
            {
                for (int j = 0; j < _H; j++)
                {
                    byte rel;
                    byte gel;
                    byte bel;
                    iIn.GetPixel(i, j, out rel, out gel, out bel);
                    _R[i, j] = rel;
                    _G[i, j] = gel;
                    _B[i, j] = bel;
                }
            }
            // Slot 0 keeps only red, slot 1 only green and slot 2 only blue; in each case the
            // other two planes are set to 0.
            if (color == StringTable.GetStringSlot0())
            {
                for (int i = 0; i < _W; i++)
                {
                    for (int j = 0; j < _H; j++)
                    {
                        byte rel;
                        byte gel;
                        byte bel;
                        iIn.GetPixel(i, j, out rel, out gel, out bel);
                        _R[i, j] = rel;
                        _G[i, j] = 0;
                        _B[i, j] = 0;
                    }
                }
            } else if (color == StringTable.GetStringSlot1())
            {
                for (int i = 0; i < _W; i++)
                {
                    for (int j = 0; j < _H; j++)
                    {
                        byte rel;
                        byte gel;
                        byte bel;
                        iIn.GetPixel(i, j, out rel, out gel, out bel);
                        _R[i, j] = 0;
                        _G[i, j] = gel;
                        _B[i, j] = 0;
                    }
                }
            } else if (color == StringTable.GetStringSlot2())
            {
                for (int i = 0; i < _W; i++)
                {
                    for (int j = 0; j < _H; j++)
                    {
                        byte rel;
                        byte gel;
                        byte bel;
                        iIn.GetPixel(i, j, out rel, out gel, out bel);
                        _R[i, j] = 0;
                        _G[i, j] = 0;
                        _B[i, j] = bel;
                    }
                }
            } else if (color == StringTable.GetStringSlot3())
            {
                // Stretches each pixel so its largest channel becomes 255 while the channel ratios
                // are kept. For example, (100, 50, 0) becomes (255, 127, 0), because 255 / 100 *
                // 50 = 127.5 truncates to 127. A black pixel has maximum 0 and is set to white,
                // which also avoids dividing by zero.
                for (int i = 0; i < _W; i++)
                {
                    for (int j = 0; j < _H; j++)
                    {
                        byte rel;
                        byte gel;
                        byte bel;
                        iIn.GetPixel(i, j, out rel, out gel, out bel);
                        byte max = Math.Max(rel, Math.Max(gel, bel));
                        if (max == 0)
                        {
                            _R[i, j] = 255;
                            _G[i, j] = 255;
                            _B[i, j] = 255;
                        }
                        else
                        {
                            _R[i, j] = (byte)(255.0 / max * rel);
                            _G[i, j] = (byte)(255.0 / max * gel);
                            _B[i, j] = (byte)(255.0 / max * bel);
                        }
                    }
                }
            } else if (color == StringTable.GetStringSlot4())
            {
                for (int i = 0; i < _W; i++)
                {
                    for (int j = 0; j < _H; j++)
                    {
                        byte rel;
                        byte gel;
                        byte bel;
                        double sa;
                        iIn.GetPixel(i, j, out rel, out gel, out bel);
                        // The FastHSV.getS value is written into all three planes, giving a gray
                        // image. The (byte) cast drops any fraction. Slot 5 does the same with
                        // FastHSV.getV.
                        sa = FastHSV.getS(rel, gel, bel);
                        _R[i, j] = (byte)sa;
                        _G[i, j] = (byte)sa;
                        _B[i, j] = (byte)sa;
                    }
                }
            } else if (color == StringTable.GetStringSlot5())
            {
                for (int i = 0; i < _W; i++)
                {
                    for (int j = 0; j < _H; j++)
                    {
                        byte rel;
                        byte gel;
                        byte bel;
                        double sa;
                        iIn.GetPixel(i, j, out rel, out gel, out bel);
                        sa = FastHSV.getV(rel, gel, bel);
                        _R[i, j] = (byte)sa;
                        _G[i, j] = (byte)sa;
                        _B[i, j] = (byte)sa;
                    }
                }
            } else
            {
                for (int i = 0; i < _W; i++)
                {
                    for (int j = 0; j < _H; j++)
                    {
                        byte rel;
                        byte gel;
                        byte bel;
                        iIn.GetPixel(i, j, out rel, out gel, out bel);
                        // Rounded mean of the three channels, the same in every plane. For
                        // example, (10, 20, 31) sums to 61, and 61 / 3 = 20.33 is stored as 20.
                        _R[i, j] = (byte)Math.Round(1.0 * (rel + gel + bel) / 3.0);
                        _G[i, j] = (byte)Math.Round(1.0 * (rel + gel + bel) / 3.0);
                        _B[i, j] = (byte)Math.Round(1.0 * (rel + gel + bel) / 3.0);
                    }
                }
            }
        }

        /// <summary>
        /// Writes each gray value into R, G and B, so the image looks the same but can take colour
        /// marks.
        /// </summary>
        public FastRGB(FastGrayScale iIn)
        {
            _W = iIn.Width;
            _H = iIn.Height;
            _R = new byte[_W, _H];
            _G = new byte[_W, _H];
            _B = new byte[_W, _H];
            for (int i = 0; i < _W; i++)
            {
                for (int j = 0; j < _H; j++)
                {
                    byte value = iIn.GetPixel(i, j);
                    _B[i, j] = value;
                    _G[i, j] = value;
                    _R[i, j] = value;
                }
            }
        }

        /// <summary>
        /// FastHSV.getRGB writes straight into the plane elements through its out parameters, so no
        /// temporaries are needed.
        /// </summary>
        public FastRGB(FastHSV iIn)
        {
            _W = iIn.Width;
            _H = iIn.Height;
            _R = new byte[_W, _H];
            _G = new byte[_W, _H];
            _B = new byte[_W, _H];
            for (int i = 0; i < _W; i++)
            {
                for (int j = 0; j < _H; j++)
                {
                    byte hel;
                    byte sel;
                    byte vel;
                    iIn.GetPixel(i, j, out hel, out sel, out vel);
                    FastHSV.getRGB(hel, sel, vel, out _R[i, j], out _G[i, j], out _B[i, j]);
                }
            }
        }

        /// <summary>
        /// Deep copy through the copy constructor. The measurement methods clone this image before
        /// drawing marks, so the source image is never marked.
        /// </summary>
        public object Clone()
        {
            return new FastRGB(this);
        }

        /// <summary>
        /// Drops the three planes and forces a garbage collection. After this call the instance
        /// cannot be used for pixel access, and a second call only repeats the collection.
        /// </summary>
        public void Dispose()
        {
            _B = null;
            _R = null;
            _G = null;
            GC.Collect();
        }

        public int Width => _W;
        public int Height => _H;

        /// <summary>
        /// Every read calls ToImage and builds a new Bitmap, so two reads never return the same
        /// object.
        /// </summary>
        public Bitmap Image => ToImage();

        /// <summary>
        /// Writes B, G, R and then 255 as alpha for each pixel, which matches the 32bppArgb byte
        /// order in memory. The size is taken from the _R array lengths, which equal _W and _H. For
        /// this format Stride equals Width * 4, so the padding step adds 0.
        /// </summary>
        public unsafe Bitmap ToImage()
        {
            int length = _R.GetLength(0);
            int length2 = _R.GetLength(1);
            Bitmap image = new Bitmap(length, length2, PixelFormat.Format32bppArgb);
            BitmapData bitmapData = image.LockBits(new Rectangle(0, 0, length, length2), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
            byte[,] B = _B;
            byte[,] G = _G;
            byte[,] R = _R;
            byte* ptr = (byte*)(void*)bitmapData.Scan0;
            for (int i = 0; i < length2; i++)
            {
                for (int j = 0; j < length; j++)
                {
                    *(ptr++) = B[j, i];
                    *(ptr++) = G[j, i];
                    *(ptr++) = R[j, i];
                    *(ptr++) = byte.MaxValue;
                }
                ptr += bitmapData.Stride - bitmapData.Width * 4;
            }
            image.UnlockBits(bitmapData);
            return image;
        }

        /// <summary>
        /// No bounds check: x or y outside the planes throws IndexOutOfRangeException.
        /// </summary>
        public void SetPixel(int x, int y, byte r, byte g, byte b)
        {
            _R[x, y] = r;
            _G[x, y] = g;
            _B[x, y] = b;
        }

        public void SetPixel(int x, int y, Color c)
        {
            _R[x, y] = c.R;
            _G[x, y] = c.G;
            _B[x, y] = c.B;
        }

        /// <summary>
        /// Outside the image this returns Color.Pink instead of throwing. Inside, Color.FromArgb
        /// with three arguments gives alpha 255.
        /// </summary>
        public Color GetPixel(int x, int y)
        {
            if (x < 0 || x >= _W || y < 0 || y >= _H)
            {
                return Color.Pink;
            }
            return Color.FromArgb(_R[x, y], _G[x, y], _B[x, y]);
        }

        /// <summary>
        /// Uses the factor 0.333 rather than exactly one third. White sums to 765, which gives
        /// 254.7 and rounds to 255. Outside the image the result is 0.
        /// </summary>
        public byte GetPixelValue(int x, int y)
        {
            if (x < 0 || x >= _W || y < 0 || y >= _H)
            {
                return 0;
            }
            return (byte)Math.Round(0.333 * (_R[x, y] + _G[x, y] + _B[x, y]));
        }

        /// <summary>
        /// Returns false and all-zero channels outside the image, so callers can read neighbours
        /// without checking bounds first. PlanIp and EnhanceSpots read pixels through this
        /// overload.
        /// </summary>
        public bool GetPixel(int x, int y, out byte r, out byte g, out byte b)
        {
            if (x < 0 || x >= _W || y < 0 || y >= _H)
            {
                r = 0;
                g = 0;
                b = 0;
                return false;
            }
            r = _R[x, y];
            g = _G[x, y];
            b = _B[x, y];
            return true;
        }

        /// <summary>
        /// Separable blur done in place. A horizontal pass writes to double buffers, and a vertical
        /// pass writes rounded values back into the planes. Weights are exp(−k²/σ²) for |k| ≤
        /// sigma, so the kernel has 2·sigma + 1 taps; sigma 2 gives 1, 0.78 and 0.37 for k = 0, 1,
        /// 2. Sigma 0 returns the image unchanged, and the method returns this so calls can be
        /// chained.
        /// </summary>
        public FastRGB GaussIp(int sigma)
        {
            if (sigma == 0)
            {
                return this;
            }
            double[,] tempR = new double[_W, _H];
            double[,] tempG = new double[_W, _H];
            double[,] tempB = new double[_W, _H];
            double weight, sumWeight;
            double sumR;
            double sumG;
            double sumB;
            double[] weightNumbers = new double[sigma + 1];
            for (int j = 0; j <= sigma; j++)
            {
                weightNumbers[j] = Math.Exp(-1.0 * (j * j) / (sigma * sigma));
            }
            for (int x = 0; x < _W; x++)
            {
                for (int y = 0; y < _H; y++)
                {
                    sumWeight = (sumR = (sumG = (sumB = 0.0)));
                    for (int offset = -sigma; offset <= sigma; offset++)
                    {
                        // Taps that fall outside the image are skipped, and sumWeight counts only
                        // the taps used, so edge pixels are averaged over fewer neighbours without
                        // darkening. The non-short-circuit & evaluates both comparisons, which
                        // gives the same result here because neither has a side effect.
                        if (x + offset >= 0 & x + offset < _W)
                        {
                            weight = weightNumbers[Math.Abs(offset)];
                            sumWeight += weight;
                            sumR += weight * _R[x + offset, y];
                            sumG += weight * _G[x + offset, y];
                            sumB += weight * _B[x + offset, y];
                        }
                    }
                    // The horizontal result stays in double precision, so rounding to byte happens
                    // only once, in the vertical pass.
                    tempR[x, y] = 1.0 * sumR / sumWeight;
                    tempG[x, y] = 1.0 * sumG / sumWeight;
                    tempB[x, y] = 1.0 * sumB / sumWeight;
                }
            }
            for (int x = 0; x < _W; x++)
            {
                for (int y = 0; y < _H; y++)
                {
                    sumWeight = (sumR = (sumG = (sumB = 0.0)));
                    for (int offset = -sigma; offset <= sigma; offset++)
                    {
                        if (y + offset >= 0 & y + offset < _H)
                        {
                            weight = weightNumbers[Math.Abs(offset)];
                            sumWeight += weight;
                            sumR += weight * tempR[x, y + offset];
                            sumG += weight * tempG[x, y + offset];
                            sumB += weight * tempB[x, y + offset];
                        }
                    }
                    _R[x, y] = (byte)Math.Round(1.0 * sumR / sumWeight);
                    _G[x, y] = (byte)Math.Round(1.0 * sumG / sumWeight);
                    _B[x, y] = (byte)Math.Round(1.0 * sumB / sumWeight);
                }
            }
            return this;
        }

        /// <summary>
        /// Same two passes as GaussIp(int), but with separate kernel radii for the two axes. If
        /// either sigma is 0 the image is returned untouched, so this overload cannot blur along
        /// one axis only.
        /// </summary>
        public FastRGB GaussIp(int sigmaX, int sigmaY)
        {
            if (sigmaX == 0 || sigmaY == 0)
            {
                return this;
            }
            double[,] tempR = new double[_W, _H];
            double[,] tempG = new double[_W, _H];
            double[,] tempB = new double[_W, _H];
            double weight, sumWeight;
            double sumR;
            double sumG;
            double sumB;
            double[] weightNumbersX = new double[sigmaX + 1];
            double[] weightNumbersY = new double[sigmaY + 1];
            for (int j = 0; j <= sigmaX; j++)
            {
                weightNumbersX[j] = Math.Exp(-1.0 * (j * j) / (sigmaX * sigmaX));
            }
            for (int k = 0; k <= sigmaY; k++)
            {
                weightNumbersY[k] = Math.Exp(-1.0 * (k * k) / (sigmaY * sigmaY));
            }
            for (int x = 0; x < _W; x++)
            {
                for (int y = 0; y < _H; y++)
                {
                    sumWeight = (sumR = (sumG = (sumB = 0.0)));
                    for (int offset = -sigmaX; offset <= sigmaX; offset++)
                    {
                        if (x + offset >= 0 & x + offset < _W)
                        {
                            weight = weightNumbersX[Math.Abs(offset)];
                            sumWeight += weight;
                            sumR += weight * _R[x + offset, y];
                            sumG += weight * _G[x + offset, y];
                            sumB += weight * _B[x + offset, y];
                        }
                    }
                    tempR[x, y] = 1.0 * sumR / sumWeight;
                    tempG[x, y] = 1.0 * sumG / sumWeight;
                    tempB[x, y] = 1.0 * sumB / sumWeight;
                }
            }
            for (int x = 0; x < _W; x++)
            {
                for (int y = 0; y < _H; y++)
                {
                    sumWeight = (sumR = (sumG = (sumB = 0.0)));
                    for (int offset = -sigmaY; offset <= sigmaY; offset++)
                    {
                        if (y + offset >= 0 & y + offset < _H)
                        {
                            weight = weightNumbersY[Math.Abs(offset)];
                            sumWeight += weight;
                            sumR += weight * tempR[x, y + offset];
                            sumG += weight * tempG[x, y + offset];
                            sumB += weight * tempB[x, y + offset];
                        }
                    }
                    _R[x, y] = (byte)Math.Round(1.0 * sumR / sumWeight);
                    _G[x, y] = (byte)Math.Round(1.0 * sumG / sumWeight);
                    _B[x, y] = (byte)Math.Round(1.0 * sumB / sumWeight);
                }
            }
            return this;
        }



        /// <summary>
        /// Same separable kernel as GaussIp, but the result goes into a new FastRGB and this image
        /// is not changed. Sigma 0 returns a clone, so the caller always gets a separate instance.
        /// </summary>
        public FastRGB Gauss(int sigma)
        {
            if (sigma == 0)
            {
                return (FastRGB)Clone();
            }
            FastRGB result = new FastRGB(_W, _H);
            double[,] tempR = new double[_W, _H];
            double[,] tempG = new double[_W, _H];
            double[,] tempB = new double[_W, _H];
            double weight, sumWeight;
            double sumR;
            double sumG;
            double sumB;
            double[] weightNumbers = new double[sigma + 1];
            for (int i = 0; i < sigma + 1; i++)
            {
                weightNumbers[i] = Math.Exp(-1.0 * (i * i) / (sigma * sigma));
            }
            for (int x = 0; x < _W; x++)
            {
                for (int y = 0; y < _H; y++)
                {
                    sumWeight = (sumR = (sumG = (sumB = 0.0)));
                    for (int offset = -sigma; offset <= sigma; offset++)
                    {
                        if (x + offset >= 0 & x + offset < _W)
                        {
                            weight = weightNumbers[Math.Abs(offset)];
                            sumWeight += weight;
                            sumR += weight * _R[x + offset, y];
                            sumG += weight * _G[x + offset, y];
                            sumB += weight * _B[x + offset, y];
                        }
                    }
                    tempR[x, y] = 1.0 * sumR / sumWeight;
                    tempG[x, y] = 1.0 * sumG / sumWeight;
                    tempB[x, y] = 1.0 * sumB / sumWeight;
                }
            }
            for (int x = 0; x < _W; x++)
            {
                for (int y = 0; y < _H; y++)
                {
                    sumWeight = (sumR = (sumG = (sumB = 0.0)));
                    for (int offset = -sigma; offset <= sigma; offset++)
                    {
                        if (y + offset >= 0 & y + offset < _H)
                        {
                            weight = weightNumbers[Math.Abs(offset)];
                            sumWeight += weight;
                            sumR += weight * tempR[x, y + offset];
                            sumG += weight * tempG[x, y + offset];
                            sumB += weight * tempB[x, y + offset];
                        }
                    }
                    result.SetPixel(x, y, (byte)Math.Round(1.0 * sumR / sumWeight), (byte)Math.Round(1.0 * sumG / sumWeight), (byte)Math.Round(1.0 * sumB / sumWeight));
                }
            }
            return result;
        }

        //skaliert

        public FastRGB getScaledSection(Rectangle rec, int wOut, int hOut, ScaleType st)
        {
            // Adjusts rec the same way CheckBounds does. The size is raised to at least 2, and a
            // rectangle passing the far edge is trimmed to end one pixel before it. For example,
            // _W 100, X 90 and Width 20 give Width 100 − 90 − 1 = 9. The output size is forced to
            // at least 2 × 2.
            if (rec.Width < 2)
            {
                rec.Width = 2;
            }
            if (rec.X + rec.Width > _W)
            {
                rec.Width = _W - rec.X - 1;
            }
            if (rec.Height < 2)
            {
                rec.Height = 2;
            }
            if (rec.Y + rec.Height > _H)
            {
                rec.Height = _H - rec.Y - 1;
            }
            if (wOut < 2)
            {
                wOut = 2;
            }
            if (hOut < 2)
            {
                hOut = 2;
            }
            FastRGB image = new FastRGB(wOut, hOut);
            switch (st)
            {
                //SCHNELL SKALIEREN
                case ScaleType.Fast:
                {
                    // Nearest-pixel sampling with step (Width − 1) / wOut, so output column i
                    // reads source column round(X + i·step). For example, Width 11 and wOut 5 give
                    // step 2 and columns X, X+2, …, X+8. The clamps catch rounding past the last
                    // column or row.
                    double xInd = 1.0 * (rec.Width - 1) / wOut;
                    double yInd = 1.0 * (rec.Height - 1) / hOut;
                    for (int i = 0; i < wOut; i++)
                    {
                        int xx = (int)Math.Round(rec.X + i * xInd);
                        if (xx >= _W)
                        {
                            xx = _W - 1;
                        }
                        for (int j = 0; j < hOut; j++)
                        {
                            int yy = (int)Math.Round(rec.Y + j * yInd);
                            if (yy >= _H)
                            {
                                yy = _H - 1;
                            }
                            image.SetPixel(i, j, _R[xx, yy], _G[xx, yy], _B[xx, yy]);
                        }
                    }
                    GC.Collect();
                    return image;
                }

                //GEGLÄTTET SKALIEREN
                case ScaleType.Smooth:
                    // Builds the Fast result, then blurs that new image in place with sigma 1.
                    // GaussIp returns the same instance, which is returned here.
                    return getScaledSection(rec, wOut, hOut, ScaleType.Fast).GaussIp(1);

                //QUALITÄTS SKALIEREN
                case ScaleType.HighQuality:
                {
                    // Two passes. The first resamples the columns of rec into double buffers wOut
                    // wide and rec.Height tall. The second resamples the rows of those buffers
                    // into the output image. Each pass independently averages, copies or
                    // interpolates, depending on whether that axis shrinks, stays the same or
                    // grows.
                    double[,] R = new double[wOut, rec.Height];
                    double[,] G = new double[wOut, rec.Height];
                    double[,] B = new double[wOut, rec.Height];

                    if (rec.Width > wOut)
                    {
                        // Box average when shrinking. Output column i averages source columns from
                        // round(pos − xInd/2) up to, but not including, round(pos + xInd/2). For
                        // example, X 0, Width 100 and wOut 25 give xInd 4, so column 2 (pos 8)
                        // averages columns 6 to 9.
                        double xInd = 1.0 * rec.Width / wOut;
                        double yInd = 1.0 * rec.Height / hOut;
                        double SR;
                        double SG;
                        double SB;
                        int w;
                        for (int i = 0; i < wOut; i++)
                        {
                            double pos = rec.X + i * xInd;
                            int smin = (int)Math.Max(Math.Round(pos - 0.5 * xInd), 0.0);
                            int smax = (int)Math.Min(Math.Round(pos + 0.5 * xInd), _W - 1);
                            for (int j = 0; j < rec.Height; j++)
                            {
                                SR = (SG = (SB = (w = 0)));
                                for (int k = smin; k < smax; k++)
                                {
                                    w++;
                                    SR += _R[k, rec.Y + j];
                                    SG += _G[k, rec.Y + j];
                                    SB += _B[k, rec.Y + j];
                                }
                                R[i, j] = 1.0 * SR / w;
                                G[i, j] = 1.0 * SG / w;
                                B[i, j] = 1.0 * SB / w;
                            }
                        }
                    } else if (rec.Width == wOut)
                    {
                        for (int k = 0; k < wOut; k++)
                        {
                            for (int k2 = 0; k2 < rec.Height; k2++)
                            {
                                R[k, k2] = _R[rec.X + k, rec.Y + k2];
                                G[k, k2] = _G[rec.X + k, rec.Y + k2];
                                B[k, k2] = _B[rec.X + k, rec.Y + k2];
                            }
                        }
                    } else if (rec.Width < wOut)
                    {
                        // Linear interpolation when enlarging. xInt is the fractional part of pos,
                        // so pos 3.25 mixes 0.75 of column 3 with 0.25 of column 4. With step
                        // (Width − 1) / wOut, pos stays below X + Width − 1, so (int)pos + 1 is
                        // still inside rec.
                        double xInd = 1.0 * (rec.Width - 1) / wOut;
                        double xInt;
                        for (int l = 0; l < wOut; l++)
                        {
                            double pos = rec.X + l * xInd;
                            xInt = pos - (int)pos;
                            for (int l2 = 0; l2 < rec.Height; l2++)
                            {
                                R[l, l2] = (1.0 - xInt) * _R[(int)pos, rec.Y + l2] + xInt * _R[(int)pos + 1, rec.Y + l2];
                                G[l, l2] = (1.0 - xInt) * _G[(int)pos, rec.Y + l2] + xInt * _G[(int)pos + 1, rec.Y + l2];
                                B[l, l2] = (1.0 - xInt) * _B[(int)pos, rec.Y + l2] + xInt * _B[(int)pos + 1, rec.Y + l2];
                            }
                        }
                    }
                    // Same box average along the rows of the buffers. pos starts at 0 here because
                    // the buffers already begin at rec.Y.
                    if (rec.Height > hOut)
                    {
                        double xInd = 1.0 * rec.Width / wOut;
                        double yInd = 1.0 * rec.Height / hOut;
                        double SR;
                        double SG;
                        double SB;
                        int w;
                        for (int k = 0; k < hOut; k++)
                        {
                            double pos = k * yInd;
                            int smin = (int)Math.Max(Math.Round(pos - 0.5 * yInd), 0.0);
                            int smax = (int)Math.Min(Math.Round(pos + 0.5 * yInd), rec.Height - 1);
                            for (int l = 0; l < wOut; l++)
                            {
                                SR = (SG = (SB = (w = 0)));
                                for (int m = smin; m < smax; m++)
                                {
                                    w++;
                                    SR += R[l, m];
                                    SG += G[l, m];
                                    SB += B[l, m];
                                }
                                image.SetPixel(l, k, (byte)Math.Round(1.0 * SR / w), (byte)Math.Round(1.0 * SG / w), (byte)Math.Round(1.0 * SB / w));
                            }
                        }
                    } else if (rec.Height == hOut)
                    {
                        // Equal height: the buffered values only need rounding into the output.
                        for (int n = 0; n < hOut; n++)
                        {
                            for (int o = 0; o < wOut; o++)
                            {
                                image.SetPixel(o, n, (byte)Math.Round(R[o, n]), (byte)Math.Round(G[o, n]), (byte)Math.Round(B[o, n]));
                            }
                        }
                    } else if (rec.Height < hOut)
                    {
                        // Vertical linear interpolation between two buffered rows, as in the
                        // horizontal enlarge step. Row indices are relative to rec.
                        double yInd = 1.0 * (rec.Height - 1) / hOut;
                        for (int p = 0; p < hOut; p++)
                        {
                            double pos = p * yInd;
                            double yInt = pos - (int)pos;
                            for (int q = 0; q < wOut; q++)
                            {
                                image.SetPixel(q, p, (byte)Math.Round((1.0 - yInt) * R[q, (int)pos] + yInt * R[q, (int)pos + 1]), (byte)Math.Round((1.0 - yInt) * G[q, (int)pos] + yInt * G[q, (int)pos + 1]), (byte)Math.Round((1.0 - yInt) * B[q, (int)pos] + yInt * B[q, (int)pos + 1]));
                            }
                        }
                    }
                    GC.Collect();
                    return image;
                }
            }
            // Reached only for a ScaleType value outside the three named ones; the result is then
            // the black wOut × hOut image.
            return image;
        }


        /// <summary>
        /// Deep copy of rec without resampling, so the result is exactly rec.Width by rec.Height
        /// after CheckBounds has adjusted them.
        /// </summary>
        public FastRGB getUnscaledSection(Rectangle rec)
        {
            rec = CheckBounds(new Size(_W, _H), rec);
            FastRGB section = new FastRGB(rec.Width, rec.Height);
            for (int i = 0; i < rec.Width; i++)
            {
                for (int j = 0; j < rec.Height; j++)
                {
                    section._R[i, j] = _R[i + rec.X, j + rec.Y];
                    section._G[i, j] = _G[i + rec.X, j + rec.Y];
                    section._B[i, j] = _B[i + rec.X, j + rec.Y];
                }
            }
            return section;
        }

        /// <summary>
        /// Raises a width or height below 2 to 2. If the rectangle then reaches past the far edge,
        /// the size is set so that it ends one pixel before that edge. For example, size 640 × 480
        /// with rec (600, 0, 100, 10) gives width 640 − 600 − 1 = 39. A rectangle that ends exactly
        /// at the edge keeps its size, and X and Y never change.
        /// </summary>
        public static Rectangle CheckBounds(Size origSize, Rectangle rec)
        {
            int W = origSize.Width;
            int H = origSize.Height;
            if (rec.Width < 2)
            {
                rec.Width = 2;
            }
            if (rec.X + rec.Width > W)
            {
                rec.Width = W - rec.X - 1;
            }
            if (rec.Height < 2)
            {
                rec.Height = 2;
            }
            if (rec.Y + rec.Height > H)
            {
                rec.Height = H - rec.Y - 1;
            }

            return rec;
        }

        /// <summary>
        /// Removes the local mean and recentres at 128. background is a box mean over fSize from
        /// BoxFilter, and each channel becomes value − mean + 128, clamped to 0..255. A pixel of 90
        /// on a local mean of 110 becomes 108, and uniform areas turn mid-gray. background is
        /// computed in full before the loop, so writing into the planes cannot change the means.
        /// </summary>
        public void PlanIp(int fSize)
        {

            FastRGB background = this.BoxFilter(fSize);
            byte r;
            byte g;
            byte b;

            for (int i = 0; i < _W; i++)
            {
                for (int j = 0; j < _H; j++)
                {
                    background.GetPixel(i, j, out r, out g, out b);
                    _R[i, j] = (byte)(Math.Max(0, Math.Min((_R[i, j] - r) + 128, 255)));
                    _G[i, j] = (byte)(Math.Max(0, Math.Min((_G[i, j] - g) + 128, 255)));
                    _B[i, j] = (byte)(Math.Max(0, Math.Min((_B[i, j] - b) + 128, 255)));
                }
            }
        }
        /// <summary>
        /// Works on a deep copy, so this image stays unchanged.
        /// </summary>
        public FastRGB Plan(int fSize)
        {
            FastRGB result = new FastRGB(this);
            result.PlanIp(fSize);
            return result;
        }
        /// <summary>
        /// Separable running-sum mean. Along each column, then along each row, a window of
        /// 2·(windowSize/2) + 1 pixels slides by adding the pixel that enters and subtracting the
        /// one that leaves, so the cost per pixel does not depend on the window size. d counts the
        /// pixels actually inside, so windows cut off at the edges average only existing pixels.
        /// Even sizes act like the next odd size: 4 and 5 both give a 5-pixel window.
        /// </summary>
        private FastRGB BoxFilter(int windowSize)
        {
            //alle windowSize x windowSize-Teilfenster
            //Fenstergröße: windowSize

            double SR; double SG; double SB;
            int d;
            FastRGB result = new FastRGB(_W, _H);
            double[,] R = new double[_W, _H];
            double[,] G = new double[_W, _H];
            double[,] B2 = new double[_W, _H];
            int dd = windowSize / 2;
            for (int k = 0; k < _W; k++)
            {
                SR = (SG = (SB = (d = 0)));
                // l runs from −dd to _H + dd − 1, so the window fills before the first stored row
                // and drains after the last. Means are stored only for 0 ≤ l < _H.
                for (int l = -dd; l < _H + dd; l++)
                {
                    if (l + dd < _H)
                    {
                        SR += _R[k, l + dd];
                        SG += _G[k, l + dd];
                        SB += _B[k, l + dd];
                        d++;
                    }
                    // The pixel leaving the window is l − dd − 1, which exists only once l − dd >
                    // 0. For example, with dd 2, at l = 3 row 0 is removed and the window holds
                    // rows 1 to 5.
                    if (l - dd > 0)
                    {
                        SR -= _R[k, l - dd - 1];
                        SG -= _G[k, l - dd - 1];
                        SB -= _B[k, l - dd - 1];
                        d--;
                    }
                    if (l >= 0 & l < _H)
                    {
                        R[k, l] = 1.0 * SR / d;
                        G[k, l] = 1.0 * SG / d;
                        B2[k, l] = 1.0 * SB / d;
                    }
                }
            }
            // Second pass over the column means along each row. Values are rounded only when they
            // are written to result.
            for (int m = 0; m < _H; m++)
            {
                SR = (SG = (SB = (d = 0)));
                for (int n = -dd; n < _W + dd; n++)
                {
                    if (n + dd < _W) { SR += R[n + dd, m]; SG += G[n + dd, m]; SB += B2[n + dd, m]; d++; }
                    if (n - dd > 0) { SR -= R[n - dd - 1, m]; SG -= G[n - dd - 1, m]; SB -= B2[n - dd - 1, m]; d--; }
                    if (n >= 0 & n < _W)
                    {
                        result.SetPixel(n, m, (byte)Math.Round(1.0 * SR / d), (byte)Math.Round(1.0 * SG / d), (byte)Math.Round(1.0 * SB / d));
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Averages a square centred on (px, py) and clipped to the image. Because size / 2 uses
        /// integer division, sizes 4 and 5 both span px − 2 to px + 2. If the clipped area is
        /// empty, for example when the centre lies far outside the image, the result is White.
        /// Channel means are truncated by the integer division.
        /// </summary>
        public Color CalcAverageColor(int px, int py, int size)
        {
            long R = 0;
            long G = 0;
            long B = 0;
            int pointCount = 0;
            int minX = Math.Max(px - size / 2, 0);
            int maxX = Math.Min(px + size / 2, _W - 1);
            int minY = Math.Max(py - size / 2, 0);
            int maxY = Math.Min(py + size / 2, _H - 1);

            if (minX > maxX || minY > maxY) { return Color.White; }

            for (int x = minX; x <= maxX; x++)
            {
                for (int y = minY; y <= maxY; y++)
                {
                    pointCount++;
                    R += _R[x, y];
                    G += _G[x, y];
                    B += _B[x, y];
                }
            }
            return Color.FromArgb((int)(R / pointCount), (int)(G / pointCount), (int)(B / pointCount));

        }
        /// <summary>
        /// Rectangular form with separate horizontal and vertical sizes. Clipping, truncation and
        /// the White fallback work as in the square form.
        /// </summary>
        public Color CalcAverageColor(int px, int py, int sizeX,int sizeY)
        {
            long R = 0;
            long G = 0;
            long B = 0;
            int pointCount = 0;
            int minX = Math.Max(px - sizeX / 2, 0);
            int maxX = Math.Min(px + sizeX / 2, _W - 1);
            int minY = Math.Max(py - sizeY / 2, 0);
            int maxY = Math.Min(py + sizeY / 2, _H - 1);

            if (minX > maxX || minY > maxY) { return Color.White; }

            for (int x = minX; x <= maxX; x++)
            {
                for (int y = minY; y <= maxY; y++)
                {
                    pointCount++;
                    R += _R[x, y];
                    G += _G[x, y];
                    B += _B[x, y];
                }
            }
            return Color.FromArgb((int)(R / pointCount), (int)(G / pointCount), (int)(B / pointCount));

        }

        /// <summary>
        /// Colours each pixel whose bin value is below 255 and that has a 255 pixel among its four
        /// direct neighbours, which is the rim of the non-255 regions. The outer row and column are
        /// skipped so neighbour reads stay inside. bin is only read.
        /// </summary>
        public void markMarginIp(FastGrayScale bin, byte red, byte green, byte blue)
        {
            for (int i = 1; i < _W - 1; i++)
            {
                for (int j = 1; j < _H - 1; j++)
                {
                    if (bin.GetPixel(i, j) < 255 )
                    {
                        if (bin.GetPixel(i - 1, j) == 255 || bin.GetPixel(i, j - 1) == 255 || bin.GetPixel(i + 1, j) == 255 || bin.GetPixel(i, j + 1) == 255)
                        {
                            _R[i, j] = red;
                            _G[i, j] = green;
                            _B[i, j] = blue;

                        }
                    }
                    
                }
            }

        }

        /// <summary>
        /// Finds the same rim pixels as markMarginIp, then paints a square of side
        /// 2·additionalLineThickness + 1 around each one, clipped to the image. Thickness 0 paints
        /// only the rim pixel, and thickness 1 paints a 3 × 3 block.
        /// </summary>
        public void markMarginIpAdditional(FastGrayScale bin, byte red, byte green, byte blue, int additionalLineThickness)
        {
            for (int i = 1; i < _W - 1; i++)
            {
                for (int j = 1; j < _H - 1; j++)
                {
                    if (bin.GetPixel(i, j) < 255)
                    {
                        if (bin.GetPixel(i - 1, j) == 255 || bin.GetPixel(i, j - 1) == 255 || bin.GetPixel(i + 1, j) == 255 || bin.GetPixel(i, j + 1) == 255)
                        {
                            // additional marking around
                            for (int xInt = (0 - additionalLineThickness); xInt <= additionalLineThickness; xInt++)
                            {
                                for (int yInt = (0 - additionalLineThickness); yInt <= additionalLineThickness; yInt++)
                                {
                                    if (i + xInt >= 0 && i + xInt < _W && j + yInt >= 0 && j + yInt < _H)
                                    {
                                        _R[i + xInt, j + yInt] = red;
                                        _G[i + xInt, j + yInt] = green;
                                        _B[i + xInt, j + yInt] = blue;
                                    }
                                }
                            }

                        }
                    }
                }
            }
        }

        /// <summary>
        /// Peels margin layers from the 255 regions. Each pass colours the 255 pixels of origBin
        /// that have a 0 neighbour and sets them to 0 in tempBin, and the next pass reads a copy of
        /// tempBin. The band therefore grows inward by one pixel per pass; margin 3 marks up to
        /// three pixels inside each region, and margin 0 marks nothing. Reading origBin while
        /// writing tempBin keeps a pass from feeding on its own changes, and bin is not modified.
        /// </summary>
        public void markMarginIp(FastGrayScale bin, int margin, byte red, byte green, byte blue)
        {
            FastGrayScale origBin = new FastGrayScale(bin);
            FastGrayScale tempBin = new FastGrayScale(bin);
            for (int k = 0; k < margin; k++)
            {
                for (int i = 1; i < _W - 1; i++)
                {
                    for (int j = 1; j < _H - 1; j++)
                    {
                        if (origBin.GetPixel(i, j) == 255)
                        {
                            if (origBin.GetPixel(i - 1, j) == 0 || origBin.GetPixel(i, j - 1) == 0 || origBin.GetPixel(i + 1, j) == 0 || origBin.GetPixel(i, j + 1) == 0)
                            {
                                _R[i, j] = red;
                                _G[i, j] = green;
                                _B[i, j] = blue;
                                tempBin.SetPixel(i, j, 0);
                            }
                        }
                    }
                }
                origBin = new FastGrayScale(tempBin);
            }
        }


        /// <summary>
        /// Colours false pixels that have at least one true four-neighbour, which is the ring just
        /// outside each true region. The outer row and column are skipped.
        /// </summary>
        public void markMarginIp(bool[,]bin, byte red, byte green, byte blue)
        {
            for (int i = 1; i < _W - 1; i++)
            {
                for (int j = 1; j < _H - 1; j++)
                {
                    if (!bin[i, j])
                    {
                        if(bin[i - 1, j] || bin[i, j - 1] || bin[i + 1, j] || bin[i, j + 1])
                        {
                            _R[i, j] = red;
                            _G[i, j] = green;
                            _B[i, j] = blue;

                        }
                    }
                }
            }
        }

        /// <summary>
        /// For every rim pixel, paints a patch around it. The columns range from −margin/2 to
        /// margin/2, and each column's rows are bounded by square-root terms in margin and x. The
        /// patch is clipped to the image and never touches row 0. FaltenVerfolgung2 and
        /// UpdateMargin draw the stacked mask through this overload.
        /// </summary>
        public void markMarginIp(bool[,] bin, int margin, byte red, byte green, byte blue)
        {
            for (int i = 1; i < _W - 1; i++)
            {
                for (int j = 1; j < _H - 1; j++)
                {
                    if (!bin[i, j])
                    {
                        if (bin[i - 1, j] || bin[i, j - 1] || bin[i + 1, j] || bin[i, j + 1])
                        {

                            for (int x = -margin / 2; x <= margin / 2; x++)
                            {
                                for (int y = -(int)Math.Sqrt(Math.Pow(0.5 * margin, 2) - Math.Pow(x, 2)); y <= (Math.Sqrt(Math.Pow(0.5 * margin / 2, 2) - Math.Pow(x, 2))); y++)
                                {
                                    if (i + x >= 0 && i + x < _W && j + y > 0 && j + y < _H)
                                    {
                                        _R[i + x, j + y] = red;
                                        _G[i + x, j + y] = green;
                                        _B[i + x, j + y] = blue;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Layer peeling like the margin form of markMarginIp, but the region is the set of pixels
        /// equal to value. A rim pixel is one with any four-neighbour that differs from value, and
        /// peeled pixels are set to 0 in tempBin. bacCounterIP calls it with label 254 or 253 and
        /// margin 2.
        /// </summary>
        public void markMarginsIp(FastGrayScale bin, int margin, byte value, byte red, byte green, byte blue)
        {
            FastGrayScale origBin = new FastGrayScale(bin);
            FastGrayScale tempBin = new FastGrayScale(bin);
            for (int k = 0; k < margin; k++)
            {
                origBin = new FastGrayScale(tempBin);
                for (int i = 1; i < _W - 1; i++)
                {
                    for (int j = 1; j < _H - 1; j++)
                    {
                        if (origBin.GetPixel(i, j) == value)
                        {
                            if (origBin.GetPixel(i - 1, j) != value || origBin.GetPixel(i, j - 1) != value || origBin.GetPixel(i + 1, j) != value || origBin.GetPixel(i, j + 1) != value)
                            {
                                _R[i, j] = red;
                                _G[i, j] = green;
                                _B[i, j] = blue;
                                tempBin.SetPixel(i, j, 0);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Peels two labels in the same passes, each with its own colour. When value1 and value2
        /// differ, a pixel equals at most one of them and is coloured once per pass. When they are
        /// equal, the second colour wins.
        /// </summary>
        public void markMarginsIp(FastGrayScale bin, int margin, byte value1, byte value2, byte red1, byte green1, byte blue1, byte red2, byte green2, byte blue2)
        {
            FastGrayScale origBin = new FastGrayScale(bin);
            FastGrayScale tempBin = new FastGrayScale(bin);
            for (int k = 0; k < margin; k++)
            {
                origBin = new FastGrayScale(tempBin);
                for (int i = 1; i < _W - 1; i++)
                {
                    for (int j = 1; j < _H - 1; j++)
                    {
                        if (origBin.GetPixel(i, j) == value1)
                        {
                            if (origBin.GetPixel(i - 1, j) != value1 || origBin.GetPixel(i, j - 1) != value1 || origBin.GetPixel(i + 1, j) != value1 || origBin.GetPixel(i, j + 1) != value1)
                            {
                                _R[i, j] = red1;
                                _G[i, j] = green1;
                                _B[i, j] = blue1;
                                tempBin.SetPixel(i, j, 0);
                            }
                        }
                        if (origBin.GetPixel(i, j) == value2)
                        {
                            if (origBin.GetPixel(i - 1, j) != value2 || origBin.GetPixel(i, j - 1) != value2 || origBin.GetPixel(i + 1, j) != value2 || origBin.GetPixel(i, j + 1) != value2)
                            {
                                _R[i, j] = red2;
                                _G[i, j] = green2;
                                _B[i, j] = blue2;
                                tempBin.SetPixel(i, j, 0);
                            }
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Returns a new image where every pixel whose FastHSV.getH hue byte lies in [lowerLimit,
        /// upperLimit] is white and every other pixel keeps its colour. A lowerLimit above
        /// upperLimit matches no pixel.
        /// </summary>
        public FastRGB BinarizeByHue(byte lowerLimit, byte upperLimit)
        {
            FastRGB bin = new FastRGB(_W, _H);
            byte h;
            for (int i = 0; i < _W; i++)
            {
                for (int j = 0; j < _H; j++)
                {
                    h = FastHSV.getH(_R[i, j], _G[i, j], _B[i, j]);
                    if (h >= lowerLimit && h <= upperLimit)
                    {
                        bin.SetPixel(i, j, 255, 255, 255);
                    } else
                    {
                        bin.SetPixel(i, j, _R[i, j], _G[i, j], _B[i, j]);
                    }
                }
            }
            return bin;
        }

        /// <summary>
        /// Works on the blue channel as a FastGrayScale. The channel is blurred with radius
        /// min(fSize, 2), and a Plan over half the shorter side either replaces it or is merged in
        /// with MergeIp(back, 70), depending on whether Mean exceeds 80. Then come
        /// BrightenMarginIp(2·fSize), a threshold at 128 − offset and PercentageOf(0, 2·fSize). For
        /// 1000 × 1000, fSize is 3, which gives Gauss(2) and a border of 6. iOut is the binary
        /// image itself, not an overlay.
        /// </summary>
        public void FettMessung(out FastRGB iOut, out double percentage, byte offset)
        {
            int fSize = (int)Math.Round(Math.Sqrt(1.0 * _W * _H) * 0.003);
            FastGrayScale gray01 = new FastGrayScale(this, FastGrayScale.SubColor.Blue).Gauss(Math.Min(fSize, 2));

            FastGrayScale back = gray01.Plan(Math.Min(_W, _H) / 2);
            if (gray01.Mean() > 80)
            {
                gray01 = back;
            } else
            {
                gray01.MergeIp(back, 70);
            }
            gray01.BrightenMarginIp(2 * fSize);
            gray01.BinarizeIp((byte)(128 - offset));
            percentage = gray01.PercentageOf(0, 2 * fSize);
            iOut = new FastRGB(gray01);
        }

        /// <summary>
        /// Filter sizes grow with the image area and perMax. For 1000 × 1000 and perMax 1, d =
        /// (int)(0.05·√1000) = 1 and fSize = (int)(2·√10000) = 200. The blob area bounds are perMin
        /// and perMax percent of the pixel count, so perMin 0.01 gives 100 pixels. The blobs
        /// BlobCounter keeps are outlined in green on a clone.
        /// </summary>
        public void PorenMessung(out FastRGB iOut,out double percentage,out int quantity,out int area,byte offset, double perMin, double perMax)
        {
            int d = (int)(0.05 * Math.Sqrt(_W * _H * 0.001 * perMax));
            int fSize = (int)(2 * Math.Sqrt(_W * _H * 0.01 * perMax));
            FastGrayScale gray = new FastGrayScale(this, FastGrayScale.SubColor.Blue).Gauss(Math.Min(d, 2));
            gray.PlanIp(fSize);
            double spread = gray.HistoSpread();
            gray.BrightenMarginIp(Math.Max(3 * d, 4));
            // The threshold scales offset by the histogram spread; spread 30 and offset 10 give
            // 127 − 20 = 107.
            gray.BinarizeIp((byte)(127 - spread * offset / 15.0));
            gray = gray.Min21();
            gray = gray.BlobCounter((int)(0.01 * (_W * _H) * perMin), (int)(0.01 * (_W * _H) * perMax), out percentage, out quantity, out area);
            iOut = (FastRGB)Clone();
            iOut.markMarginIp(gray, 0, 255, 0);
        }

        /// <summary>
        /// Same preprocessing as PorenMessung, except that BrightenMarginIp runs before the spread
        /// is measured. The threshold depends on the camera: VisioFace uses a fixed 127 − offset,
        /// and the other two scale offset by HistoSpread. BlobCounter runs twice on the same Min21
        /// image, once for areas from perMin to perMid percent and once from perMid to perMax. Each
        /// result gets its own colour, and bigPores is drawn second, so its marks cover smallPores
        /// marks where they meet.
        /// </summary>
        public void PorenMessung2(out FastRGB iOut, out double percentageSmall, out double percentageBig, out int quantitySmall, out int quantityBig, out int areaSmall, out int areaBig, byte offset, double perMin, double perMid, double perMax, CameraType cT, Color bigColor, Color smallColor, int additionalLineThickness = 0)
        {
            int d = (int)(0.05 * Math.Sqrt(_W * _H * 0.001 * perMax));
            int fSize = (int)(2 * Math.Sqrt(_W * _H * 0.01 * perMax));
            FastGrayScale gray = new FastGrayScale(this, FastGrayScale.SubColor.Blue).Gauss(Math.Min(d, 2));
            gray.PlanIp(fSize);
            gray.BrightenMarginIp(Math.Max(3 * d, 4));
            double spread;
            switch (cT)
            {
                case CameraType.VisioFace:
                    gray.BinarizeIp((byte)(127 - offset));
                    break;
                case CameraType.VisioScope:
                    spread = gray.HistoSpread();
                    gray.BinarizeIp((byte)(127 - spread * offset / 15.0));
                    break;
                case CameraType.uEye:
                    spread = gray.HistoSpread();
                    gray.BinarizeIp((byte)(127 - spread * offset / 15.0));
                    break;
            }
            gray = gray.Min21();
            FastGrayScale smallPores = gray.BlobCounter((int)(0.01 * (_W * _H) * perMin), (int)(0.01 * (_W * _H) * perMid), out percentageSmall, out quantitySmall, out areaSmall);
            FastGrayScale bigPores = gray.BlobCounter((int)(0.01 * (_W * _H) * perMid), (int)(0.01 * (_W * _H) * perMax), out percentageBig, out quantityBig, out areaBig);
            iOut = (FastRGB)Clone();
            iOut.markMarginIpAdditional(smallPores, smallColor.R, smallColor.G, smallColor.B, additionalLineThickness);
            iOut.markMarginIpAdditional(bigPores, bigColor.R, bigColor.G, bigColor.B, additionalLineThickness);
        }

        /// <summary>
        /// The blurred blue channel is added to its Sobel(0.3) image, then planed, thresholded by
        /// spread, shrunk with Min(d) and grown with Max(1) before WrinkleCounter. For 1000 × 1000
        /// and perMax 1, d = (int)(0.02·31.6) = 0 and fSize = 63, so the blur and Min steps run
        /// with 0 and the border is 4. The outline is drawn with thickness 0, which marks only the
        /// rim pixels.
        /// </summary>
        public void FaltenMessung(out FastRGB iOut,out double percentage,byte offset, double perMin, double perMax)
        {
            int d = (int)(0.02 * Math.Sqrt(_W * _H * 0.001 * perMax));
            int fSize = (int)(2 * Math.Sqrt(_W * _H * 0.001 * perMax));
            FastGrayScale gray = new FastGrayScale(this, FastGrayScale.SubColor.Blue).Gauss(Math.Min(d, 2));
            gray = gray.Add(gray.Sobel(0.3));   //Kanten hervorheben
            gray.PlanIp(fSize);
            double spread = gray.HistoSpread();
            gray.BrightenMarginIp(Math.Max(3 * d, 4));
            gray.BinarizeIp((byte)(127 - spread * offset / 15.0));
            gray = gray.Min(d).Max(1);
            gray = gray.WrinkleCounter((int)(0.01 * (_W * _H) * perMin), (int)(0.01 * (_W * _H) * perMax), out percentage);
            iOut = (FastRGB)Clone();
            iOut.markMarginIpAdditional(gray, 0, 255, 0, 0);
        }
        /// <summary>
        /// Passes the clicked point (x, y) to WrinkleHunter and outlines what it returns. For 1000
        /// × 1000, d is 3 and fSize is 120, so the blue channel gets Gauss(2) and Plan(240). The
        /// threshold is not a parameter but comes from the darkness of the planed image around the
        /// click. The outline is a band d pixels wide, drawn with the layer-peeling markMarginIp.
        /// </summary>
        public void FaltenVerfolgung(out FastRGB iOut, out int depth, out int size, out int volume, int x, int y)
        {
            int d = Math.Max((int)(Math.Round(Math.Sqrt(1.0 * _W * _H) * 0.003)), 1);
            int fSize = Math.Max((int)(Math.Round(Math.Sqrt(1.0 * _W * _H) * 0.12)), 1);
            FastGrayScale gray = new FastGrayScale(this, FastGrayScale.SubColor.Blue).Gauss(Math.Min(d, 2));
            gray.PlanIp(2 * fSize);

            int sum; int count;
            sum = 0;
            count = 0;
            for (int i = Math.Max(x - 4 * d, 0); i < Math.Min(_W - 1, x + 4 * d); i++)
            {
                for (int j = Math.Max(y - 4 * d, 0); j < Math.Min(_H - 1, y + 4 * d); j++)
                {
                    // Only pixels more than 5 below 127 within 4·d of the click count. For
                    // example, values 100 and 110 give darkness 27 and 17, a mean of 22 and a
                    // threshold of 127 − 22 = 105. Math.Max then keeps the offset at least 5, so
                    // the threshold is at most 122.
                    int darkness = (int)Math.Round(1.0 * (127 - gray.GetPixel(i, j)));
                    if (darkness > 5)
                    {
                        sum += darkness;
                        count++;
                    }
                }
            }

            int offset = (int)Math.Round(1.0 * sum / count);
            offset = Math.Max(5, offset);
            gray.BrightenMarginIp(2);
            FastGrayScale binary = (FastGrayScale)gray.Clone();
            binary.BinarizeIp((byte)(127 - offset));
            binary = binary.Min9();
            binary = binary.WrinkleHunter(x, y, gray, out depth, out size, out volume);
            iOut = (FastRGB)Clone();
            iOut.markMarginIp(binary, d, 0, 255, 0);
        }

        /// <summary>
        /// Keeps an undo history across calls on the same instance. Push creates the stacks on
        /// first use and pushes a copy of the top mask, or an all-false mask. It then runs
        /// WrinkleHunter2 from (x, y) with that mask passed by ref, measures it with
        /// sizeVolumeDepth and pushes the three figures. Pop removes the newest entry of each stack
        /// and reports the figures of the entry beneath. With nothing left, or before any Push, Pop
        /// returns an unmarked clone and zeros.
        /// </summary>
        public void FaltenVerfolgung2(out FastRGB iOut,out int depth, out int size, out int volume, int x, int y, ClickType cT, int margin, int maxWidth)
        {
            bool[,] helper;
            if (cT == ClickType.Push)
            {
                if (stackBin == null)
                {
                    stackBin = new Stack<bool[,]>();
                }
                if (sizeStack == null)
                {
                    sizeStack = new Stack<int>();
                }
                if (volumeStack == null)
                {
                    volumeStack = new Stack<int>();
                }
                if (depthStack == null)
                {
                    depthStack = new Stack<int>();
                }
                // d is a tenth of maxWidth. maxWidth 40 gives d 4, a search square of 4·d = 16
                // pixels on each side of the click, and Gauss(2), because the blur radius is
                // capped at 2.
                int d = maxWidth / 10;
                if (stackBin.Count > 0)
                {
                    helper = (bool[,])stackBin.Peek().Clone();
                } else
                {
                    helper = new bool[_W, _H];
                }
                size = 0;
                volume = 0;
                depth = 0;
                // The stack holds the same array object as helper, so changes that WrinkleHunter2
                // makes inside that array also reach the stored entry. Cloning the previous top
                // keeps the older entries unchanged, which is what lets Pop restore them.
                stackBin.Push(helper);
                FastGrayScale gray = new FastGrayScale(this, FastGrayScale.SubColor.Blue).Gauss(Math.Min(d, 2));
                gray.PlanIp(maxWidth);
                int sum; int count;
                sum = 0;
                count = 0;
                for (int i = Math.Max(x - 4 * d, 0); i < Math.Min(_W - 1, x + 4 * d); i++)
                {
                    for (int j = Math.Max(y - 4 * d, 0); j < Math.Min(_H - 1, y + 4 * d); j++)
                    {
                        int darkness = (int)Math.Round(1.0 * (127 - gray.GetPixel(i, j)));
                        if (darkness > 5)
                        {
                            sum += darkness;
                            count++;
                        }
                    }
                }

                // Unlike FaltenVerfolgung, the mean darkness is halved here. A mean of 22 gives
                // offset 11 and threshold 116, and the offset is still raised to at least 5.
                int offset = (int)Math.Round(1.0 * sum / count) / 2;
                offset = Math.Max(5, offset);
                gray.BrightenMarginIp(1);
                FastGrayScale binary = (FastGrayScale)gray.Clone();
                binary.BinarizeIp((byte)(127 - offset));
                binary.WrinkleHunter2(x, y, gray, ref helper);
                gray.sizeVolumeDepth(helper, out depth, out size, out volume);
                sizeStack.Push(size);
                volumeStack.Push(volume);
                depthStack.Push(depth);
            } else
            {
                // Pop before any Push finds the stacks null and returns an unmarked clone with
                // zero figures.
                if (stackBin == null || sizeStack == null || volumeStack == null || depthStack == null)
                {
                    iOut = (FastRGB)Clone();
                    size = 0;
                    volume = 0;
                    depth = 0;
                    return;
                }
                    if (stackBin.Count > 0)
                {
                    stackBin.Pop();
                }
                if (sizeStack.Count > 0)
                {
                    sizeStack.Pop();
                }
                if (volumeStack.Count > 0)
                {
                    volumeStack.Pop();
                }
                if (depthStack.Count > 0)
                {
                    depthStack.Pop();
                }
                // The four stacks are always pushed and popped together, so they hold the same
                // count. The figures of the entry now on top are returned, so the caller sees the
                // state from before the last Push.
                if (stackBin.Count > 0 && sizeStack.Count > 0 && volumeStack.Count > 0 && depthStack.Count > 0)
                {
                    helper = stackBin.Peek();
                    size = sizeStack.Peek();
                    volume = volumeStack.Peek();
                    depth = depthStack.Peek();
                } else
                {
                    iOut = (FastRGB)Clone();
                    size = 0;
                    volume = 0;
                    depth = 0;
                    return;
                }
            }


            // Draws the current top mask, whether it was just traced or restored by Pop, with a
            // band whose width follows margin.
            iOut = (FastRGB)Clone();
            iOut.markMarginIp(helper, margin, 0, 255, 0);
        }
        /// <summary>
        /// Redraws the top mask of FaltenVerfolgung2 with a new margin without tracing again.
        /// Before any Push, stackBin is null and iOut is null.
        /// </summary>
        public void UpdateMargin(out FastRGB iOut, int margin)
        {
            if (stackBin != null)
            {
                iOut = (FastRGB)Clone();
                // If Pop has emptied the stack, the unmarked copy is returned.
                if (stackBin.Count > 0)
                {
                    iOut.markMarginIp(stackBin.Peek(), margin, 0, 255, 0);
                }
            } else
            {
                iOut = null;
            }
        }

        /// <summary>
        /// Builds a binary mask whose steps depend on the camera, keeps the regions SpotCounter
        /// accepts within perMin to perMax percent of the pixel count, and outlines them in color
        /// on a clone. VisioFace uses Gauss(10), pullUp(90, 90), two PlanIp passes at 2·fSize and
        /// fSize, threshold 127 − offset and Min(d/2). VisioScope and uEye size their filters by
        /// the image, plane at 3·fSize, threshold by spread and finish with Max(d/2).Min(d/2).
        /// </summary>
        public void FleckenMessung ( out FastRGB iOut, out double percentage, out int quantity, out int area, byte offset, double perMin, double perMax, CameraType cT,Color color)
        {
            int d;
            int fSize;
            FastGrayScale gray;

            switch (cT)
            {
                case CameraType.VisioFace:
                    d = (int)(0.05 * Math.Sqrt(_W * _H * 0.001 * perMax));
                    fSize = (int)(2 * Math.Sqrt(_W * _H * 0.01 * perMax));
                    gray = new FastGrayScale(this, FastGrayScale.SubColor.Blue).Gauss(10);
                    gray = gray.pullUp(90, 90);
                    gray.PlanIp(2 * fSize);
                    gray.PlanIp(fSize);
                    gray.BinarizeIp((byte)(127 - offset));
                    gray = gray.Min(d / 2);
                    break;
                case CameraType.VisioScope:
                    // For 1000 × 1000, fSize is 120 and d is 3. That gives Gauss(8), the smaller
                    // of 12 and 8, a Plan over 360, a border of 9 and Max(1).Min(1).
                    fSize = Math.Max((int)Math.Round(Math.Sqrt(1.0 * _W * _H) * 0.12), 1);
                    d = Math.Max((int)Math.Round(Math.Sqrt(1.0 * _W * _H) * 0.003), 1);
                    gray = new FastGrayScale(this, FastGrayScale.SubColor.Blue).Gauss(Math.Min(4 * d, 8));
                    gray.PlanIp(3 * fSize);
                    double spread = gray.HistoSpread();
                    gray.BrightenMarginIp(Math.Max(3 * d, 4));
                    gray.BinarizeIp((byte)(127 - spread * offset / 15.0));
                    gray = gray.Max(d / 2).Min(d / 2);
                    break;
                case CameraType.uEye:
                    fSize = Math.Max((int)Math.Round(Math.Sqrt(1.0 * _W * _H) * 0.12), 1);
                    d = Math.Max((int)Math.Round(Math.Sqrt(1.0 * _W * _H) * 0.003), 1);
                    gray = new FastGrayScale(this, FastGrayScale.SubColor.Blue).Gauss(Math.Min(4 * d, 8));
                    gray.PlanIp(3 * fSize);
                    double spread2 = gray.HistoSpread();
                    gray.BrightenMarginIp(Math.Max(3 * d, 4));
                    gray.BinarizeIp((byte)(127 - spread2 * offset / 15.0));
                    gray = gray.Max(d / 2).Min(d / 2);
                    break;
                // Reached only for a CameraType value outside the three names. gray is then null,
                // and the SpotCounter call below throws NullReferenceException.
                default:
                    gray = null;
                    break;
            }
            // The zeros are overwritten, because SpotCounter assigns all three values again
            // through its out parameters.
            percentage = quantity = area = 0;
            gray = gray.SpotCounter((int)(0.01 * (_W * _H) * perMin), (int)(0.01 * (_W * _H) * perMax), out percentage, out quantity, out area);

            iOut = (FastRGB)Clone();
            iOut.markMarginIp(gray, color.R, color.G, color.B);
        }

        /// <summary>
        /// Runs two independent mask pipelines on the same image. The first matches FleckenMessung
        /// with offset, perMin and perMax, and the second uses the Complex parameters. Both
        /// outlines go onto one clone with thickness 1. The first mask is drawn last, so its colour
        /// wins where the two outlines overlap.
        /// </summary>
        public void FleckenMessungComplex(out FastRGB iOut, out double percentage, out double percentageComplex, out int quantity, out int quantityComplex, out int area, out int areaComplex, byte offset, byte offsetComplex, double perMin, double perMinComplex, double perMax, double perMaxComplex, CameraType cT, Color color, Color colorComplex)
        {
            int d;
            int fSize;
            FastGrayScale gray;

            switch (cT)
            {
                case CameraType.VisioFace:
                    d = (int)(0.05 * Math.Sqrt(_W * _H * 0.001 * perMax));
                    fSize = (int)(2 * Math.Sqrt(_W * _H * 0.01 * perMax));
                    gray = new FastGrayScale(this, FastGrayScale.SubColor.Blue).Gauss(10);
                    gray = gray.pullUp(90, 90);
                    gray.PlanIp(2 * fSize);
                    gray.PlanIp(fSize);
                    gray.BinarizeIp((byte)(127 - offset));
                    gray = gray.Min(d / 2);
                    break;
                case CameraType.VisioScope:
                    fSize = Math.Max((int)Math.Round(Math.Sqrt(1.0 * _W * _H) * 0.12), 1);
                    d = Math.Max((int)Math.Round(Math.Sqrt(1.0 * _W * _H) * 0.003), 1);
                    gray = new FastGrayScale(this, FastGrayScale.SubColor.Blue).Gauss(Math.Min(4 * d, 8));
                    gray.PlanIp(3 * fSize);
                    double spread = gray.HistoSpread();
                    gray.BrightenMarginIp(Math.Max(3 * d, 4));
                    gray.BinarizeIp((byte)(127 - spread * offset / 15.0));
                    gray = gray.Max(d / 2).Min(d / 2);
                    break;
                case CameraType.uEye:
                    fSize = Math.Max((int)Math.Round(Math.Sqrt(1.0 * _W * _H) * 0.12), 1);
                    d = Math.Max((int)Math.Round(Math.Sqrt(1.0 * _W * _H) * 0.003), 1);
                    gray = new FastGrayScale(this, FastGrayScale.SubColor.Blue).Gauss(Math.Min(4 * d, 8));
                    gray.PlanIp(3 * fSize);
                    double spread2 = gray.HistoSpread();
                    gray.BrightenMarginIp(Math.Max(3 * d, 4));
                    gray.BinarizeIp((byte)(127 - spread2 * offset / 15.0));
                    gray = gray.Max(d / 2).Min(d / 2);
                    break;
                default:
                    gray = null;
                    break;
            }
            int dComplex;
            int fSizeComplex;
            FastGrayScale grayComplex;

            switch (cT)
            {
                case CameraType.VisioFace:
                    dComplex = (int)(0.05 * Math.Sqrt(_W * _H * 0.001 * perMaxComplex));
                    fSizeComplex = (int)(2 * Math.Sqrt(_W * _H * 0.01 * perMaxComplex));
                    grayComplex = new FastGrayScale(this, FastGrayScale.SubColor.Blue).Gauss(10);
                    grayComplex = grayComplex.pullUp(90, 90);
                    grayComplex.PlanIp(2 * fSizeComplex);
                    grayComplex.PlanIp(fSizeComplex);
                    grayComplex.BinarizeIp((byte)(127 - offsetComplex));
                    grayComplex = grayComplex.Min(dComplex / 2);
                    break;
                case CameraType.VisioScope:
                    fSizeComplex = Math.Max((int)Math.Round(Math.Sqrt(1.0 * _W * _H) * 0.12), 1);
                    dComplex = Math.Max((int)Math.Round(Math.Sqrt(1.0 * _W * _H) * 0.003), 1);
                    grayComplex = new FastGrayScale(this, FastGrayScale.SubColor.Blue).Gauss(Math.Min(4 * dComplex, 8));
                    grayComplex.PlanIp(3 * fSizeComplex);
                    double spreadComplex = grayComplex.HistoSpread();
                    grayComplex.BrightenMarginIp(Math.Max(3 * dComplex, 4));
                    // For VisioScope the second mask uses base 152 instead of 127, so with the
                    // same spread and offset its threshold is 25 levels higher.
                    grayComplex.BinarizeIp((byte)(152 - spreadComplex * offsetComplex / 15.0));
                    grayComplex = grayComplex.Max(dComplex / 2).Min(dComplex / 2);
                    break;
                case CameraType.uEye:
                    fSizeComplex = Math.Max((int)Math.Round(Math.Sqrt(1.0 * _W * _H) * 0.12), 1);
                    dComplex = Math.Max((int)Math.Round(Math.Sqrt(1.0 * _W * _H) * 0.003), 1);
                    // For uEye the second mask starts from the red channel instead of the blue
                    // one, uses pullUp(90, 90) and a fixed PlanIp(120), and applies Max and Min
                    // before binarizing at 255 − offsetComplex.
                    grayComplex = new FastGrayScale(this, FastGrayScale.SubColor.Red).Gauss(Math.Min(4 * dComplex, 8));
                    grayComplex = grayComplex.pullUp(90, 90);
                    grayComplex.PlanIp(120);
                    double spreadComplex2 = grayComplex.HistoSpread();
                    grayComplex.BrightenMarginIp(Math.Max(3 * dComplex, 4));
                    grayComplex = grayComplex.Max(dComplex / 2).Min(dComplex / 2);
                    grayComplex.BinarizeIp((byte)(255 - offsetComplex));
                    break;
                default:
                    grayComplex = null;
                    break;
            }
            percentage = quantity = area = 0;
            percentageComplex = quantityComplex = areaComplex = 0;



            gray = gray.SpotCounter((int)(0.01 * (_W * _H) * perMin), (int)(0.01 * (_W * _H) * perMax), out percentage, out quantity, out area);
            grayComplex = grayComplex.SpotCounter((int)(0.01 * (_W * _H) * perMinComplex), (int)(0.01 * (_W * _H) * perMaxComplex), out percentageComplex, out quantityComplex, out areaComplex);


            iOut = (FastRGB)Clone();
            iOut.markMarginIpAdditional(grayComplex, colorComplex.R, colorComplex.G, colorComplex.B, 1);
            iOut.markMarginIpAdditional(gray, color.R, color.G, color.B, 1);
        }

        /// <summary>
        /// The FastGrayScale is built without a sub-colour argument. It is blurred, planed over
        /// 2·size, inverted, brightened at the border and binarized at 127 − offset, then Max and
        /// Min run with radius min(fSize, 2) before BacCounter. For 1000 × 1000, fSize is 3 and
        /// size is 120, which gives Gauss(4), Plan(240), a border of 9 and radius 2.
        /// </summary>
        public void BakterienMessung(out FastRGB iOut, out double percentage, out int quantity, byte offset, double perMin, double perMax)
        {
            int fSize = Math.Max((int)(Math.Round(Math.Sqrt(1.0 * _W * _H) * 0.003)), 1);
            int size = Math.Max((int)(Math.Round(Math.Sqrt(1.0 * _W * _H) * 0.12)), 1);
            FastGrayScale gray = new FastGrayScale(this).Gauss(Math.Min(2 * fSize, 4));
            gray.PlanIp(2 * size);
            gray = gray.Invert();
            gray.BrightenMarginIp(Math.Max(3 * fSize, 4));
            gray.BinarizeIp((byte)(127 - offset));
            gray = gray.Max(Math.Min(fSize, 2)).Min(Math.Min(fSize, 2));
            percentage = 0;
            gray = gray.BacCounter((int)(0.01 * (_W * _H) * perMin), (int)(0.01 * (_W * _H) * perMax), out percentage, out quantity);
            iOut = (FastRGB)Clone();
            iOut.markMarginIp(gray, 0, 255, 0);
        }

        /// <summary>
        /// Compares each pixel's blue channel with a Gauss(sigma) copy. Where blue is below the
        /// blurred value, d = contrast·(B − blurred B) is negative and is added to all three
        /// channels. For example, B 80, blurred 100 and contrast 2 give d = −40, so (120, 110, 80)
        /// becomes (80, 70, 40). With noback such pixels get −d (40) in every channel, and all
        /// other pixels are set to black.
        /// </summary>
        public void EnhanceSpots(out FastRGB iOut, double contrast, int sigma, bool grey, bool noback)
        {
            FastRGB fGauss = Gauss(sigma);
            iOut = new FastRGB(_W, _H);
            double d;
            int val;
            for (int i = 0; i < _W; i++)
            {
                for (int j = 0; j < _H; j++)
                {
                    byte ROrig;
                    byte GOrig;
                    byte BOrig;
                    GetPixel(i, j, out ROrig, out GOrig, out BOrig);
                    if (BOrig - fGauss.GetPixel(i, j).B < 0)
                    {
                        d = contrast * (BOrig - fGauss.GetPixel(i, j).B);
                        if (noback) { val = (int)(-d); } else { val = (int)(ROrig + d); }
                        ROrig = (byte)Math.Max(0, Math.Min(255, val));
                        iOut.SetPixel(i, j, ROrig, GOrig, BOrig);
                        if (noback) { val = (int)(-d); } else { val = (int)(GOrig + d); }
                        GOrig = (byte)Math.Max(0, Math.Min(255, val));
                        iOut.SetPixel(i, j, ROrig, GOrig, BOrig);
                        if (noback) { val = (int)(-d); } else { val = (int)(BOrig + d); }
                        BOrig = (byte)Math.Max(0, Math.Min(255, val));
                        iOut.SetPixel(i, j, ROrig, GOrig, BOrig);
                    }
                    else
                    {
                        if (noback) { iOut.SetPixel(i, j, 0, 0, 0); } else { iOut.SetPixel(i, j, ROrig, GOrig, BOrig); }
                    }
                    // Overwrites the result with luma 0.299 R + 0.587 G + 0.114 B. For darker
                    // pixels these are the adjusted channels. For other pixels they are the
                    // unchanged source channels, even when noback had set the pixel to black.
                    if (grey)
                    {
                        d = 0.299 * ROrig + 0.587 * GOrig + 0.114 * BOrig;
                        iOut.SetPixel(i, j, (byte)d, (byte)d, (byte)d);
                    }
                }
            }
        }

        //ERSTELLT 3D-ANSICHT
        public Bitmap make3D(int w, int h, Color backGroundColor, byte angle)
        {
            // Draws a height field: the brightness of a Gauss(3) gray copy sets the height and
            // colour of each quad. Output sizes under 10 pixels return null. ar is a third of the
            // smaller output side, and aW and aH keep the image's aspect ratio. For example, a 300
            // × 200 output with a 400 × 200 image gives ar 66, aW 66 and aH 33.
            if (w < 10 || h < 10) { return null; }
            Pen blackPen = new Pen(new SolidBrush(Color.Black));
            SolidBrush myBrush;
            Point[] points = new Point[4];

            int ar;

            int aH; int aW;
            if (_W > _H)
            {
                ar = Math.Min(w, h) / 3;
                aW = ar;
                aH = ar * _H / _W;
            } else
            {
                ar = Math.Min(w, h) / 3;
                aW = ar * _W / _H;
                aH = ar;
            }

            // Vertical room for heights is cos(angle) times the output height, so angle 60 gives
            // half of h. A brightness of 255 lifts a vertex by max_y pixels.
            int max_y = (int)(Math.Cos(angle * Math.PI / 180) * h);
            FastGrayScale gCopy = new FastGrayScale(this).GaussIp(3);
            // The minimum and maximum of the blurred copy stretch the colour scale, so the hue
            // byte 102·(v − min)/(max − min) runs from 0 for the darkest value to 102 for the
            // brightest. The first drawing loop adds 1 to this value.
            int min = 255;
            int max = 0;
            for (int i = 0; i < _W; i++)
            {
                for (int j = 0; j < _H; j++)
                {
                    if (gCopy.GetPixel(i, j) > max) { max = gCopy.GetPixel(i, j); }
                    if (gCopy.GetPixel(i, j) < min) { min = gCopy.GetPixel(i, j); }
                }
            }

            Bitmap bmp3D = new Bitmap(w, h);
            Graphics g3D = Graphics.FromImage(bmp3D);
            g3D.Clear(backGroundColor);
            // The grid is drawn in two halves. The first covers the columns left of centre from
            // the outside inwards, and the second covers the right columns, also from the outside
            // inwards. Within each column rows go from the back (i = aH − 1) to the front, so
            // nearer quads are painted over farther ones.
            for (int j = (ar - aW) / 2; j < ar / 2; j++)
            {
                for (int i = aH - 1; i >= 0; i--)
                {
                    // Grid cell (j, i) maps to image pixels (x, y) and (x2, y2). y is computed
                    // from ar − i, so the front rows come from the bottom of the image.
                    int x = (_W - 1) * j / ar;
                    int y = (_H - 1) * (ar - i) / ar;
                    int x2 = (_W - 1) * (j + 1) / ar;
                    int y2 = (_H - 1) * (ar - i - 1) / ar;
                    // The fill colour is FastHSV.getRGB of the stretched brightness at the cell
                    // centre, with full saturation and value.
                    myBrush = new SolidBrush(FastHSV.getRGB((byte)(1 + 102.0 / (max - min) * (gCopy.GetPixel((x + x2) / 2, (y + y2) / 2) - min)), 255, 255));
                    //RIGHT
                    points[0].X = (int)Math.Round(1.0 * ((w / 2) - 1) + (0.5 * (2 * ar - i) / ar) * (1.0 * j - ar / 2 + 0) * (w - 1) / ar);
                    // The X factor 0.5·(2·ar − i)/ar is 1 at the front row and shrinks towards
                    // 0.5, so farther rows are drawn narrower. Y rises by i·(h − 1 − max_y)/ar per
                    // row and then by the pixel's brightness scaled to max_y.
                    points[0].Y = (int)Math.Round(1.0 * (h - 1) - (i * (h - 1 - max_y) / ar) - 1.0 * max_y * gCopy.GetPixel(x, y) / 255);
                    points[1].X = (int)Math.Round(1.0 * ((w / 2) - 1) + (0.5 * (2 * ar - i - 1) / ar) * (1.0 * j - ar / 2 + 0) * (w - 1) / ar);
                    points[1].Y = (int)Math.Round(1.0 * (h - 1) - ((i + 1) * (h - 1 - max_y) / ar) - 1.0 * max_y * gCopy.GetPixel(x, y2) / 255);
                    points[2].X = (int)Math.Round(1.0 * ((w / 2) - 1) + (0.5 * (2 * ar - i - 1) / ar) * (1.0 * j - ar / 2 + 1) * (w - 1) / ar);
                    points[2].Y = (int)Math.Round(1.0 * (h - 1) - ((i + 1) * (h - 1 - max_y) / ar) - 1.0 * max_y * gCopy.GetPixel(x2, y2) / 255);
                    points[3].X = (int)Math.Round(1.0 * ((w / 2) - 1) + (0.5 * (2 * ar - i) / ar) * (1.0 * j - ar / 2 + 1) * (w - 1) / ar);
                    points[3].Y = (int)Math.Round(1.0 * (h - 1) - (i * (h - 1 - max_y) / ar) - 1.0 * max_y * gCopy.GetPixel(x2, y) / 255);
                    g3D.FillPolygon(myBrush, points);
                }
            }
            for (int j = (ar + aW) / 2 - 1; j >= ar / 2; j--)
            {
                for (int i = aH - 1; i >= 0; i--)
                {
                    int x = (_W - 1) * j / ar;
                    int y = (_H - 1) * (ar - i) / ar;
                    int x2 = (_W - 1) * (j + 1) / ar;
                    int y2 = (_H - 1) * (ar - i - 1) / ar;
                    myBrush = new SolidBrush(FastHSV.getRGB((byte)(102.0 / (max - min) * (gCopy.GetPixel((x + x2) / 2, (y + y2) / 2) - min)), 255, 255));
                    //LEFT
                    points[0].X = (int)Math.Round((1.0 * (w / 2 - 1) + (0.5 * (2 * ar - i)) / ar * (1.0 * j - ar / 2 + 0) * (w - 1) / ar));
                    points[0].Y = (int)Math.Round(1.0 * (h - 1) - (i * (h - 1 - max_y) / ar) - 1.0 * max_y * gCopy.GetPixel(x, y) / 255);
                    points[1].X = (int)Math.Round((1.0 * (w / 2 - 1) + (0.5 * (2 * ar - i - 1)) / ar * (1.0 * j - ar / 2 + 0) * (w - 1) / ar));
                    points[1].Y = (int)Math.Round(1.0 * (h - 1) - ((i + 1) * (h - 1 - max_y) / ar) - 1.0 * max_y * gCopy.GetPixel(x, y2) / 255);
                    points[2].X = (int)Math.Round((1.0 * (w / 2 - 1) + (0.5 * (2 * ar - i - 1)) / ar * (1.0 * j - ar / 2 + 1) * (w - 1) / ar));
                    points[2].Y = (int)Math.Round((1.0 * (h - 1) - ((i + 1) * (h - 1 - max_y) / ar) - 1.0 * max_y * gCopy.GetPixel(x2, y2) / 255));
                    points[3].X = (int)Math.Round((1.0 * (w / 2 - 1) + (0.5 * (2 * ar - i)) / ar * (1.0 * j - ar / 2 + 1) * (w - 1) / ar));
                    points[3].Y = (int)Math.Round((1.0 * (h - 1) - (i * (h - 1 - max_y) / ar) - 1.0 * max_y * gCopy.GetPixel(x2, y) / 255));
                    g3D.FillPolygon(myBrush, points);
                }
            }

            return bmp3D;
        }

        /// <summary>
        /// Sorts every pixel of the gray image into one of six classes and colours it with
        /// colors[dp], so colors needs at least six entries. With keepBackground set, class 0 keeps
        /// its original colour.
        /// </summary>
        public void Desquamation(out FastRGB iOut, out double desquamationsIndex, Color[] colors, bool keepBackground)
        {
            iOut = new FastRGB(_W, _H);
            FastGrayScale gray = new FastGrayScale(this);
            int[] count = new int[6];   //Anzahl der Pixel die jeweiliger Farbe entsprechen
            byte sec = 0;
            int cmin = 0;
            int[] histo = gray.Histogram();
            // After the loop, sec is the first gray level whose darker levels hold at least 2 % of
            // the pixels, capped at 192.
            while (cmin < (0.02 * _W * _H) && sec < 192)
            {
                cmin += histo[sec];
                sec++;
            }

            // sec moves 7.5 % of the way towards 255, and the levels above it are split into five
            // bands. For example, sec 100 becomes 111 (0.075·155 = 11.6, truncated), which gives a
            // band width of 29. Gray 150 then gives dp = (150 − 111 − 1)/29 + 1 = 2.31, stored as
            // 2. Gray values at or below sec give 0, and gray 255 still lands in class 5.
            sec += (byte)(0.075 * (255 - sec));
            double secSum = (256.0 - sec) / 5;
            for (int i = 0; i < _W; i++)
            {
                for (int j = 0; j < _H; j++)
                {
                    int dp = (int)Math.Max((gray.GetPixel(i, j) - sec - 1) / secSum + 1, 0);
                    count[dp]++;
                    if (keepBackground && dp == 0)
                    {
                        iOut.SetPixel(i, j, _R[i, j], _G[i, j], _B[i, j]);
                    } else
                    {
                        iOut.SetPixel(i, j, colors[dp]);
                    }
                }
            }

            int sum = count[1] + count[2] + count[3] + count[4] + count[5];
            // Classes 1 to 5 weigh 2, 3, 4, 5 and 6, and the sum is divided by 6 and by the pixel
            // count. An image entirely in class 5 scores 100, and one entirely in class 0 scores
            // 0.
            desquamationsIndex = 100.0 * (2 * sum + 0 * count[1] + 1 * count[2] + 2 * count[3] + 3 * count[4] + 4 * count[5]) / 6 / (_W * _H);
        }

        /// <summary>
        /// Uses the same classes as Desquamation. The result is the percentage of pixels in classes
        /// 3 to 5, divided by the Desquamation index and multiplied by 100, or 0 when that index is
        /// 0. For example, 30 % in classes 3 to 5 with an index of 40 gives 75.
        /// </summary>
        public void DesquamationNew(out FastRGB iOut, out double desquamationsIndex, Color[] colors, bool keepBackground)
        {
            iOut = new FastRGB(_W, _H);
            FastGrayScale gray = new FastGrayScale(this);
            int[] count = new int[6];   //Anzahl der Pixel die jeweiliger Farbe entsprechen
            byte sec = 0;
            int cmin = 0;
            int[] histo = gray.Histogram();
            while (cmin < (0.02 * _W * _H) && sec < 192)
            {
                cmin += histo[sec];
                sec++;
            }

            sec += (byte)(0.075 * (255 - sec));
            double secSum = (256.0 - sec) / 5;
            double upperBandsPercentage = 0;
            for (int i = 0; i < _W; i++)
            {
                for (int j = 0; j < _H; j++)
                {
                    int dp = (int)Math.Max((gray.GetPixel(i, j) - sec - 1) / secSum + 1, 0);
                    count[dp]++;
                    if (keepBackground && dp == 0)
                    {
                        iOut.SetPixel(i, j, _R[i, j], _G[i, j], _B[i, j]);
                    } else
                    {
                        iOut.SetPixel(i, j, colors[dp]);
                    }
                }
            }
            int sum = count[1] + count[2] + count[3] + count[4] + count[5];
            upperBandsPercentage = 100.0 * (count[3] + count[4] + count[5]) / (_W * _H);
            desquamationsIndex = 100.0 * (2 * sum + 0 * count[1] + 1 * count[2] + 2 * count[3] + 3 * count[4] + 4 * count[5]) / 6 / (_W * _H);
            if (desquamationsIndex > 0)
            {
                desquamationsIndex = 100.0 * upperBandsPercentage / desquamationsIndex;
            } else desquamationsIndex = 0;
        }
        /// <summary>
        /// Computes the same classes and index as Desquamation, and also an evenness count.
        /// </summary>
        public void DesquamationEven(out FastRGB iOut, out double? desquamationsIndex, out int evenness, Color[] colors, bool keepBackground)
        {
            iOut = new FastRGB(_W, _H);
            FastGrayScale gray = new FastGrayScale(this);
            int[] count = new int[6];   //Anzahl der Pixel die jeweiliger Farbe entsprechen
            byte sec = 0;
            int cmin = 0;
            int[] histo = gray.Histogram();
            while (cmin < (0.02 * _W * _H) && sec < 192)
            {
                cmin += histo[sec];
                sec++;
            }

            sec += (byte)(0.075 * (255 - sec));
            double secSum = (256.0 - sec) / 5;
            for (int i = 0; i < _W; i++)
            {
                for (int j = 0; j < _H; j++)
                {
                    int dp = (int)Math.Max((gray.GetPixel(i, j) - sec - 1) / secSum + 1, 0);
                    count[dp]++;
                    if (keepBackground && dp == 0)
                    {
                        iOut.SetPixel(i, j, _R[i, j], _G[i, j], _B[i, j]);
                    } else
                    {
                        iOut.SetPixel(i, j, colors[dp]);
                    }
                }
            }

            int sum = count[1] + count[2] + count[3] + count[4] + count[5];
            desquamationsIndex = 100.0 * (2 * sum + 0 * count[1] + 1 * count[2] + 2 * count[3] + 3 * count[4] + 4 * count[5]) / 6 / (_W * _H);
            // evenness counts the classes 1 to 5 that each hold at least 0.5 % of the pixels. When
            // exactly one class qualifies and it is not class 1, the count is raised to 2.
            evenness = 0;
            //EVENNESS TEST 
            for (int i = 1; i <= count.Length -1; i++)
            {
                if (100.0 / (_W * _H) * count[i] >= 0.5) { evenness++; }
            }
            if (evenness == 1)
            {
                if (100.0 / (_W * _H) * (count[2]) >= 0.5 || 100.0 / (_W * _H) * (count[3]) >= 0.5 || 100.0 / (_W * _H) * (count[4]) >= 0.5 || 100.0 / (_W * _H) * (count[5]) >= 0.5)
                {
                    evenness++;
                }
            }
        }

        /// <summary>
        /// Returns −1 for an empty array. It returns 100 for a single element or when only one
        /// entry is positive, and null when no entry is positive. Otherwise it returns 50 times the
        /// summed absolute deviation of the positive entries from sum / count, divided by sum −
        /// mean. For example, [10, 20] gives mean 15 and deviation 10, so 50·10/15 = 33.3.
        /// </summary>
        private static double? calcWSI(double[] inputList)
        {
            if (inputList.Length == 0)
            {
                return -1;
            }
            if (inputList.Length == 1)
            {
                return 100.0f;
            }

            double WSI_sum = 0;
            double WSI_dev = 0;
            int count = 0;

            for (int l = 0; l < inputList.Length; l++) {
                WSI_sum += inputList[l];
                if (inputList[l] > 0)
                {
                    count += 1;
                }
            }
            if (count == 1) {
                return 100.0f;
            }
            else if (count == 0) {
                return null;
            }

            double[] currentScores = new double[count];
            int scoreCounter = 0;

            for (int l = 0; l < inputList.Length; l++) {
                if (inputList[l] > 0)
                {
                    currentScores[scoreCounter] = inputList[l];
                    scoreCounter += 1;
                }
            }

            double WSIMean = WSI_sum / count;
            for (int l = 0; l < count; l++)
            {
                WSI_dev += Math.Abs(currentScores[l] - WSIMean);
            }
            return 50.0 * WSI_dev / (WSI_sum - WSIMean);
        }


        /// <summary>
        /// Prepares the mask like the other BakterienMessung, but without BrightenMarginIp.
        /// bacCounterIP then runs on a copy of this image, sorts each blob by mean hue, and its
        /// marked copy becomes iOut.
        /// </summary>
        public void BakterienMessung(out FastRGB iOut,int hMin, int hMax, int hSeperator, out double percentageYG, out int quantityYG, out double percentageOR, out int quantityOR, byte offset, double perMin, double perMax, Color? colorPorphy = null, Color? colorOther = null)
        {
            int fSize = Math.Max((int)(Math.Round(Math.Sqrt(1.0 * _W * _H) * 0.003)), 1);
            int size = Math.Max((int)(Math.Round(Math.Sqrt(1.0 * _W * _H) * 0.12)), 1);
            FastGrayScale gray = new FastGrayScale(this).Gauss(Math.Min(2 * fSize, 4));
            gray.PlanIp(2 * size);
            gray = gray.Invert();
            gray.BinarizeIp((byte)(127 - offset));
            gray = gray.Max(Math.Min(fSize, 2)).Min(Math.Min(fSize, 2));

            percentageYG = percentageOR = 0;
            FastRGB im = new FastRGB(this);
            iOut = im.bacCounterIP(gray, (int)(0.01 * (_W * _H) * perMin), (int)(0.01 * (_W * _H) * perMax),hMin, hMax, hSeperator, out percentageYG, out quantityYG, out percentageOR, out quantityOR, colorPorphy, colorOther);
        }

        /// <summary>
        /// Finds the 4-connected regions of 0 pixels in iIn with two flood fills. The first fill
        /// marks a region 127 and gathers its size, coordinate moments and hue sum. The second
        /// relabels the same pixels 253, 254 or 255 according to the result. iIn is changed and
        /// afterwards holds only labels; the marks go onto iOut, a copy, so this image stays
        /// unchanged.
        /// </summary>
        public FastRGB bacCounterIP(FastGrayScale iIn, int minSize, int maxSize, int hMin, int hMax, int hSeperator, out double percentageYG, out int quantityYG, out double percentageOR, out int quantityOR, Color? colorPorphy = null, Color? colorOther = null)
        {
            List<Point> rememberMe = new List<Point>();
            FastRGB iOut = new FastRGB(this);
            percentageYG = percentageOR = quantityYG = quantityOR = 0;


            int size;
            long xSum, ySum;
            double sig1, sig2, xMean, yMean, x2Sum, xySum, y2Sum, hue;

            byte label = 255;
            for (int i = 1; i < _W - 1; i++)
            {
                for (int j = 1; j < _H - 1; j++)
                {
                    if (iIn.GetPixel(i, j) == 0)
                    {
                        size = 0;
                        xSum = 0;
                        ySum = 0;
                        sig1 = 0.0;
                        sig2 = 0.0;
                        xMean = 0;
                        x2Sum = 0;
                        xySum = 0;
                        y2Sum = 0;
                        yMean = 0;
                        hue = 0;

                        // rememberMe works as a FIFO queue through RemoveAt(0). Each pixel is set
                        // to 127 when it is queued, so it is queued only once.
                        rememberMe.Add(new Point(i, j));
                        iIn.SetPixel(i, j, 127);
                        while (rememberMe.Count > 0)
                        {
                            int x = rememberMe[0].X;
                            int y = rememberMe[0].Y;
                            size++;
                            xSum += x;
                            ySum += y;
                            x2Sum += x * x;
                            xySum += x * y;
                            y2Sum += y * y;
                            hue += FastHSV.getH(GetPixel(x, y).R, GetPixel(x, y).G, GetPixel(x, y).B);

                            // The x > 1 and y > 1 tests keep the fill off column 0 and row 0. The
                            // right and bottom tests still allow the last column and row.
                            if (x > 1 && iIn.GetPixel(x - 1, y) == 0)
                            {
                                rememberMe.Add(new Point(x - 1, y));
                                iIn.SetPixel(x - 1, y, 127);
                            }
                            if (y > 1 && iIn.GetPixel(x, y - 1) == 0)
                            {
                                rememberMe.Add(new Point(x, y - 1));
                                iIn.SetPixel(x, y - 1, 127);
                            }
                            if (x < _W - 1 && iIn.GetPixel(x + 1, y) == 0)
                            {
                                rememberMe.Add(new Point(x + 1, y));
                                iIn.SetPixel(x + 1, y, 127);
                            }
                            if (y < _H - 1 && iIn.GetPixel(x, y + 1) == 0)
                            {
                                rememberMe.Add(new Point(x, y + 1));
                                iIn.SetPixel(x, y + 1, 127);
                            }
                            rememberMe.RemoveAt(0);
                        }
                        xMean = 1.0 * xSum / size;
                        yMean = 1.0 * ySum / size;
                        // Turns the raw second moments into central ones, for example Σx² − n·x̄².
                        // sig1 and sig2 are the eigenvalues of the scatter matrix [[x2Sum, xySum],
                        // [xySum, y2Sum]], and sig1/sig2 < 8 rejects regions much longer than they
                        // are wide. A straight line has sig2 0, so the ratio is infinite or NaN
                        // and the test fails.
                        x2Sum -= xMean * xMean * size;
                        xySum -= xMean * yMean * size;
                        y2Sum -= yMean * yMean * size;
                        sig1 = 0.5 * (x2Sum + y2Sum) + Math.Sqrt(0.25 * (x2Sum + y2Sum) * (x2Sum + y2Sum) - x2Sum * y2Sum + xySum * xySum);
                        sig2 = 0.5 * (x2Sum + y2Sum) - Math.Sqrt(0.25 * (x2Sum + y2Sum) * (x2Sum + y2Sum) - x2Sum * y2Sum + xySum * xySum);
                        // Converts the summed hue bytes into a mean in degrees; a mean byte of 17
                        // is 360·17/255 = 24°.
                        hue = 360 * hue / 255 / size;
                        label = 255;
                        if (size > minSize && size < maxSize && Math.Abs(1.0 * sig1 / sig2) < 8)
                        {
                            // Size must lie strictly between minSize and maxSize. A negative hMin
                            // describes a hue range that wraps through 0°: a hue h matches if h −
                            // 360 lies in [hMin, hMax] or h lies in [0, hMax]. In the first case h
                            // is shifted by −360 before it is compared with hSeperator. For
                            // example, hMin −20, hMax 60 and hue 350 give −10.
                            if (hMin < 0) {
                                if ((hue -360) >= hMin && (hue - 360) <= hMax || hue >= 0 && hue <= hMax)
                                {
                                    if ((hue - 360) >= hMin) { hue -= 360; }
                                    label = 255;
                                    // Hues at or above hSeperator count towards YG with label 253,
                                    // and lower hues count towards OR with label 254. Regions
                                    // outside the hue range or failing the size and shape tests
                                    // keep label 255.
                                    if (hue >= hSeperator)
                                    {
                                        percentageYG = percentageYG + size;
                                        quantityYG += 1;
                                        label = 253;
                                    } else
                                    {
                                        percentageOR = percentageOR + size;
                                        quantityOR += 1;
                                        label = 254;
                                    }
                                }
                            }
                            else
                            {
                            if (hue >= hMin && hue <= hMax) {
                                    label = 255;
                                    if (hue >= hSeperator)
                                    {
                                        percentageYG = percentageYG + size;
                                        quantityYG += 1;
                                        label = 253;
                                    } else 
                                    {
                                        percentageOR = percentageOR + size;
                                        quantityOR += 1;
                                    label = 254;
                                    }
                                }
                            
                            }
                        } else { label = 255; }

                        // Starts again at (i, j) and spreads over the 127 pixels, writing the
                        // final label. Since 127 is never a label, each pixel is visited once, and
                        // the outer scan looks only for 0, so it never finds this region again.
                        rememberMe.Add(new Point(i, j));
                        iIn.SetPixel(i, j, 255);
                        while (rememberMe.Count > 0)
                        {
                            int x = rememberMe[0].X;
                            int y = rememberMe[0].Y;
                            iIn.SetPixel(x, y, label);

                            if (x > 1 && iIn.GetPixel(x - 1, y) == 127)
                            {
                                rememberMe.Add(new Point(x - 1, y));
                                iIn.SetPixel(x - 1, y, label);
                            }
                            if (y > 1 && iIn.GetPixel(x, y - 1) == 127)
                            {
                                rememberMe.Add(new Point(x, y - 1));
                                iIn.SetPixel(x, y - 1, label);
                            }
                            if (x < _W - 1 && iIn.GetPixel(x + 1, y) == 127)
                            {
                                rememberMe.Add(new Point(x + 1, y));
                                iIn.SetPixel(x + 1, y, label);
                            }
                            if (y < _H - 1 && iIn.GetPixel(x, y + 1) == 127)
                            {
                                rememberMe.Add(new Point(x, y + 1));
                                iIn.SetPixel(x, y + 1, label);
                            }
                            rememberMe.RemoveAt(0);
                        }
                    }
                }
            }

            // The region areas summed so far become percentages of all pixels.
            percentageOR = 100.0 * percentageOR / (_W * _H);
            percentageYG = 100.0 * percentageYG / (_W * _H);

            // Outlines are two pixels wide. With both colours given, one call draws both labels.
            // With one colour only that label is drawn, and with neither no outline is drawn.
            if (colorPorphy != null && colorOther != null)
            {
                iOut.markMarginsIp(iIn, 2, 254, 253, colorPorphy.Value.R, colorPorphy.Value.G, colorPorphy.Value.B, colorOther.Value.R, colorOther.Value.G, colorOther.Value.B);
            } else if (colorPorphy != null)
            {
                iOut.markMarginsIp(iIn, 2, 254, colorPorphy.Value.R, colorPorphy.Value.G, colorPorphy.Value.B);
            } else if (colorOther != null)
            {
                iOut.markMarginsIp(iIn, 2, 253, colorOther.Value.R, colorOther.Value.G, colorOther.Value.B);
            }
            return iOut;
        }
    }
}
