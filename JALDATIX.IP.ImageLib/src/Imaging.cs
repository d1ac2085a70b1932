/*
 * Static pixel helpers for GDI+ bitmaps. The methods that touch pixels directly lock the bits,
 * walk rows by stride with a bytes-per-pixel step, and unlock afterwards. Color pixels are read in
 * memory order blue, green, red, then alpha, so offset 0 is blue and offset 2 is red.
 * ChangePixelFormat and PseudoColor lock source and target, pass raw pointers to private per-pixel
 * loops, and build their targets with CreateBitmap, which gives 8-bit images a gray palette.
 * Histograms come back as one array per channel in B, G, R order and feed the cumulative sums and
 * the spread measure. BGR2Lab feeds the color-difference methods, and the rest are statistics on
 * arrays and lists.
 */
using JALDATIX.IP.ImageLib.InternalUtils;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;

namespace JALDATIX.IP.ImageLib
{

    public class Imaging
    {
        /// <summary>
        /// Converts between 8-bit and 24/32-bit layouts pixel by pixel from pointers the caller has
        /// locked; strides absorb row padding and steps give bytes per pixel. Color to 8-bit uses
        /// luma weights: R 255, G 0, B 0 gives 76.245, rounded to 76. 8-bit to color copies the
        /// gray value into all three channels. The alpha byte of a 32-bit output is never written.
        /// Any other format throws, possibly after earlier rows were already written.
        /// </summary>
        private static unsafe void changePixelFormat(IntPtr inPtr, IntPtr outPtr, PixelFormat inPixelFormat, PixelFormat outPixelFormat, int Width, int Height, int inStride, int outStride, int inStep, int outStep)
        {
            byte* inRGB = (byte*)(void*)inPtr;
            byte* outRGB = (byte*)(void*)outPtr;
            double R; double G; double B;
            int outAddress; int inAddress;

            for (int heightPos = 0; heightPos < Height; heightPos++)
                for (int widthPos = 0; widthPos < Width; widthPos++)
                {
                    outAddress = heightPos * outStride + widthPos * outStep; // jump to pixel positioin
                    inAddress = heightPos * inStride + widthPos * inStep; // jump to pixel positioin

                    if (inPixelFormat == PixelFormat.Format24bppRgb || inPixelFormat == PixelFormat.Format32bppRgb || inPixelFormat == PixelFormat.Format32bppArgb) // 24, 32, 32
                    {
                        R = G = B = 0;

                        #region read in
                        R = inRGB[inAddress + 2];
                        G = inRGB[inAddress + 1];
                        B = inRGB[inAddress + 0];
                        #endregion
                        #region write out
                        if (outPixelFormat == PixelFormat.Format24bppRgb || outPixelFormat == PixelFormat.Format32bppRgb || outPixelFormat == PixelFormat.Format32bppArgb) // 24, 32, 32
                        {
                            outRGB[outAddress + 2] = (byte)R;
                            outRGB[outAddress + 1] = (byte)G;
                            outRGB[outAddress + 0] = (byte)B;
                        }
                        else if (outPixelFormat == PixelFormat.Format8bppIndexed) // 8
                        {
                            double w = 0.299 * R + 0.587 * G + 0.114 * B;
                            outRGB[outAddress] = (byte)Math.Round(w);
                        }
                        else
                            throw new Exception("Unsupported output PixelFormat !");
                        #endregion

                    }
                    else if (inPixelFormat == PixelFormat.Format8bppIndexed) // 8
                    {
                        #region write out
                        if (outPixelFormat == PixelFormat.Format24bppRgb || outPixelFormat == PixelFormat.Format32bppRgb || outPixelFormat == PixelFormat.Format32bppArgb) // 24, 32, 32
                        {
                            outRGB[outAddress + 2] = inRGB[inAddress];
                            outRGB[outAddress + 1] = inRGB[inAddress];
                            outRGB[outAddress + 0] = inRGB[inAddress];
                        }
                        else if (outPixelFormat == PixelFormat.Format8bppIndexed) // 8
                            outRGB[outAddress] = inRGB[inAddress];
                        else
                            throw new Exception("Unsupported output PixelFormat !");
                        #endregion
                    }
                    else
                        throw new Exception("Unsupported input PixelFormat !");
                }
            return;
        }
        /// <summary>
        /// Counts the pixels whose first byte equals 255 when targetColor is true, or 0 when it is
        /// false. For 24 and 32-bit images only the blue byte is tested, and for 8-bit images the
        /// palette index; green, red and alpha are ignored.
        /// </summary>
        public static unsafe int getPixelMask(Bitmap bitmap, Boolean targetColor)
        {
            int width = bitmap.Width; // shortcut for bmp.Width
            int height = bitmap.Height; // shortcut for bmp.Height
            int result = 0;
            // lock source bitmap data
            BitmapData bitmapData = bitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height), ImageLockMode.ReadWrite, bitmap.PixelFormat);
            int step = ImageScheme.PixelformatToStep(bitmap.PixelFormat); // 1 für 8bit, 3 für 24 bit und 4 für 32 Bit
            int scanline = bitmapData.Stride;
            int resvalue = targetColor ? 255 : 0;

            byte* inRGB = (byte*)(void*)bitmapData.Scan0;

            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    int num = y * scanline + x * step;
                    if (inRGB[num] == resvalue)
                    {
                        result++;
                    }
                }
            }
            bitmap.UnlockBits(bitmapData);
            return result;
        }
        /// <summary>
        /// Bytes per pixel: 3 for 24-bit RGB, 4 for both 32-bit formats, and 1 for every other
        /// format, including formats that do not use 8 bits per pixel.
        /// </summary>
        public static int PixelformatToStep(PixelFormat pixelFormat)
        {
            if (pixelFormat == PixelFormat.Format24bppRgb)
                return 3;
            if (pixelFormat == PixelFormat.Format32bppArgb || pixelFormat == PixelFormat.Format32bppRgb)
                return 4;
            else return 1;
        }
        /// <summary>
        /// Overwrites entries 0 to 255 with grays, so the image needs a palette of at least 256
        /// entries, as 8-bit indexed images have. The palette is assigned back because the Palette
        /// getter returns a copy. The same bitmap instance is returned.
        /// </summary>
        public static Bitmap SetPallete(Bitmap bmp)
        {
            // Get the color palette
            ColorPalette pal = bmp.Palette;
            for (int i = 0; i <= 255; i++)
                pal.Entries[i] = Color.FromArgb(i, i, i);

            bmp.Palette = pal;
            return bmp;
        }
        /// <summary>
        /// Maps the first byte of each pixel (gray for 8-bit, blue for color) to one of five colors
        /// in a new 32-bit ARGB image; a null input gives null. With Bmin 50, Cmin 100, Dmin 150
        /// and Emin 200, a value of 120 falls in [Cmin, Dmin) and gets _C.
        /// </summary>
        public static Bitmap PseudoColor(Bitmap BMimg, int Bmin, int Cmin, int Dmin, int Emin, Color _A, Color _B, Color _C, Color _D, Color _E)
        {
            if (BMimg == null)
                return null;
            int width = BMimg.Width;
            int height = BMimg.Height;
            BitmapData bd_image = BMimg.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadWrite, BMimg.PixelFormat);

            Bitmap BM = CreateBitmap(width, height, PixelFormat.Format32bppArgb);
            BitmapData bd_BM = BM.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);

            // Input and output have the same size, so the width and height pair is passed once for
            // each side.
            pseudocolor(bd_image.Scan0, bd_BM.Scan0, BMimg.PixelFormat, PixelFormat.Format32bppArgb, width, height, width, height, bd_image.Stride, bd_BM.Stride, Imaging.PixelformatToStep(BMimg.PixelFormat), Imaging.PixelformatToStep(PixelFormat.Format32bppArgb), Bmin, Cmin, Dmin, Emin, _A, _B, _C, _D, _E);

            BM.UnlockBits(bd_BM);
            BMimg.UnlockBits(bd_image);
            return BM;
        }
        /// <summary>
        /// Bands are tested in order A to E and the first match wins. If the thresholds do not
        /// rise, a value can match no band, and that output pixel is left as CreateBitmap made it.
        /// The output needs four bytes per pixel because alpha is written at offset 3.
        /// </summary>
        private static unsafe void pseudocolor(IntPtr inPtr, IntPtr outPtr, PixelFormat inPixelFormat, PixelFormat outPixelFormat, int inWidth, int inHeight, int outWidth, int outHeight, int inStride, int outStride, int inStep, int outStep, int Bmin, int Cmin, int Dmin, int Emin, Color colorA, Color colorB, Color colorC, Color colorD, Color colorE)
        {
            byte* inRGB = (byte*)(void*)inPtr;
            byte* outRGB = (byte*)(void*)outPtr;
            for (int heightPos = 0; heightPos < outHeight; heightPos++)
                for (int widthPos = 0; widthPos < outWidth; widthPos++)
                {
                    int outAddress = heightPos * outStride + widthPos * outStep; // jump to pixel positioin
                    int inAddress = heightPos * inStride + widthPos * inStep; // jump to pixel positioin
                    if (0 <= inRGB[inAddress + 0] && inRGB[inAddress + 0] < Bmin)
                    {
                        outRGB[outAddress + 2] = colorA.R;
                        outRGB[outAddress + 1] = colorA.G;
                        outRGB[outAddress + 0] = colorA.B;
                        outRGB[outAddress + 3] = colorA.A;
                    }
                    else if (Bmin <= inRGB[inAddress + 0] && inRGB[inAddress + 0] < Cmin)
                    {
                        outRGB[outAddress + 2] = colorB.R;
                        outRGB[outAddress + 1] = colorB.G;
                        outRGB[outAddress + 0] = colorB.B;
                        outRGB[outAddress + 3] = colorB.A;
                    }
                    else if (Cmin <= inRGB[inAddress + 0] && inRGB[inAddress + 0] < Dmin)
                    {
                        outRGB[outAddress + 2] = colorC.R;
                        outRGB[outAddress + 1] = colorC.G;
                        outRGB[outAddress + 0] = colorC.B;
                        outRGB[outAddress + 3] = colorC.A;
                    }
                    else if (Dmin <= inRGB[inAddress + 0] && inRGB[inAddress + 0] < Emin)
                    {
                        outRGB[outAddress + 2] = colorD.R;
                        outRGB[outAddress + 1] = colorD.G;
                        outRGB[outAddress + 0] = colorD.B;
                        outRGB[outAddress + 3] = colorD.A;
                    }
                    else if (Emin <= inRGB[inAddress + 0] && inRGB[inAddress + 0] <= 255)
                    {
                        outRGB[outAddress + 2] = colorE.R;
                        outRGB[outAddress + 1] = colorE.G;
                        outRGB[outAddress + 0] = colorE.B;
                        outRGB[outAddress + 3] = colorE.A;
                    }
                }
            return;
        }
        /// <summary>
        /// The three color formats are returned as created. An 8-bit indexed bitmap gets an opaque
        /// gray palette, so index i shows gray level i. Any other format throws.
        /// </summary>
        public static Bitmap CreateBitmap(int width, int height, PixelFormat outPixelFormat)
        {
            Bitmap res = new Bitmap(width, height, outPixelFormat);
            if (outPixelFormat == PixelFormat.Format24bppRgb || outPixelFormat == PixelFormat.Format32bppRgb || outPixelFormat == PixelFormat.Format32bppArgb) // 24, 32, 32
                return res;
            else if (outPixelFormat == PixelFormat.Format8bppIndexed) // 8
            {
                ColorPalette pal = res.Palette;
                for (int i = 0; i < 256; i++)
                    pal.Entries[i] = Color.FromArgb(255, i, i, i);
                res.Palette = pal;
                return res;
            }
            else
                throw new Exception("Unsupported PixelFormat !");
        }
        /// <summary>
        /// Returns the input instance itself when the format already matches, so in that case the
        /// caller holds one object, not two. 8-bit targets go through changePixelFormat with luma
        /// weights. Other targets use GDI+ cloning, and if that throws, the exception is swallowed
        /// and the unchanged input is returned.
        /// </summary>
        public static Bitmap ChangePixelFormat(Bitmap BMimg, PixelFormat newPixelFormat)
        {
            if (BMimg.PixelFormat != newPixelFormat)
            {
                if (newPixelFormat == PixelFormat.Format8bppIndexed) // change to 8
                {
                    BitmapData bd_image = BMimg.LockBits(new Rectangle(0, 0, BMimg.Width, BMimg.Height), ImageLockMode.ReadOnly, BMimg.PixelFormat);
                    Bitmap BM = CreateBitmap(BMimg.Width, BMimg.Height, newPixelFormat);
                    BitmapData bd_BM = BM.LockBits(new Rectangle(0, 0, BMimg.Width, BMimg.Height), ImageLockMode.ReadWrite, BM.PixelFormat);

                    changePixelFormat(bd_image.Scan0, bd_BM.Scan0, bd_image.PixelFormat, bd_BM.PixelFormat, BMimg.Width, BMimg.Height, bd_image.Stride, bd_BM.Stride, Imaging.PixelformatToStep(bd_image.PixelFormat), Imaging.PixelformatToStep(bd_BM.PixelFormat));

                    BMimg.UnlockBits(bd_image);
                    BM.UnlockBits(bd_BM);
                    return BM;
                }
                else
                {
                    try
                    {
                        // The copy and its clone are disposed when the using blocks end, so a
                        // further Clone makes the bitmap that outlives them.
                        using (Bitmap bmp = new Bitmap(BMimg))
                        using (Bitmap bmp2 = bmp.Clone(new Rectangle(0, 0, bmp.Width, bmp.Height), newPixelFormat))
                            return (Bitmap)bmp2.Clone();
                    }
                    catch
                    {

                    }
                }
            }
            return BMimg; // return original img
        }
        /// <summary>
        /// Draws the image onto a new bitmap of the same size and format. Passing width and height
        /// to DrawImage keeps GDI+ from rescaling by the source resolution. Graphics.FromImage
        /// rejects indexed formats, so 8-bit indexed input throws.
        /// </summary>
        public static Bitmap CloneGraphics(Bitmap bmp)
        {
            Bitmap temp = new Bitmap(bmp.Width, bmp.Height, bmp.PixelFormat);
            using (Graphics g = Graphics.FromImage(temp))
            {
                g.DrawImage(bmp, 0, 0, bmp.Width, bmp.Height);
            }

            return temp;
        }
        public static Bitmap Clone(Bitmap bmp)
        {
            // Every call throws, whatever the argument.
            throw new Exception("Methode verbuggt, nicht benutzen");
        }
        public static Bitmap Clone(Bitmap bmp, PixelFormat pixelFormat)
        {
            // Copies the whole image into the requested pixel format using Bitmap.Clone with a
            // full-size rectangle.
            return (Bitmap)bmp.Clone(new Rectangle(0, 0, bmp.Width, bmp.Height), pixelFormat);
        }
        /// <summary>
        /// Returns the per-channel histogram of r together with its running sum. For example,
        /// counts 3, 1, 4 for levels 0 to 2 give sums 3, 4, 8, and each sum array ends at the pixel
        /// count of r.
        /// </summary>
        public static void BothHistograms(Bitmap bitmap, Rectangle r, out List<int[]> Histo, out List<int[]> SumHisto)
        {
            Histo = Histogram(bitmap, r);
            SumHisto = new List<int[]>(Histo.Count);
            for (int c = 0; c < Histo.Count; c++)
            {
                SumHisto.Add(new int[256]);
                SumHisto[c][0] = Histo[c][0];
            }
            for (int c = 0; c < Histo.Count; c++)
                for (int i = 1; i < 256; i++)
                    SumHisto[c][i] = SumHisto[c][i - 1] + Histo[c][i];
        }
        /// <summary>
        /// Computes the same running sum as BothHistograms, but in place, so the plain counts are
        /// not kept.
        /// </summary>
        public static List<int[]> SumHistogram(Bitmap bitmap, Rectangle r)
        {
            List<int[]> Histo = Histogram(bitmap, r);
            for (int c = 0; c < Histo.Count; c++)
                for (int i = 1; i < 256; i++)
                    Histo[c][i] += Histo[c][i - 1];
            return Histo;
        }
        /// <summary>
        /// Counts byte values inside r: one 256-entry array for 8-bit images, or three arrays in B,
        /// G, R order for color, with the alpha byte of 32-bit pixels skipped. Any other format
        /// throws before locking.
        /// </summary>
        public static unsafe List<int[]> Histogram(Bitmap bitmap, Rectangle r)
        {
            if (bitmap.PixelFormat != PixelFormat.Format8bppIndexed && bitmap.PixelFormat != PixelFormat.Format24bppRgb && bitmap.PixelFormat != PixelFormat.Format32bppRgb && bitmap.PixelFormat != PixelFormat.Format32bppArgb)
                throw new ArgumentException("Unknown Pixelformat in Histogram()");

            List<int[]> histo = new List<int[]>();
            // lock source bitmap data
            BitmapData bmData = bitmap.LockBits(r, ImageLockMode.ReadWrite, bitmap.PixelFormat);

            int width = r.Width;
            int height = r.Height;
            int pixelSize = ImageScheme.PixelformatToStep(bitmap.PixelFormat); // 1 für 8bit, 3 für 24 bit und 4 für 32 Bit
            int stride = bmData.Stride;
            int address = 0;
            // Locking only r makes Scan0 point at r's top-left, so after each row the read
            // position skips the rest of the stride. With stride 1000, width 100 and 4 bytes per
            // pixel, that skip is 600 bytes.
            int offset = stride - width * pixelSize;

            byte* ptr = (byte*)(void*)bmData.Scan0;

            if (bitmap.PixelFormat == PixelFormat.Format8bppIndexed)
            {
                int[] raster = new int[256];
                histo.Add(raster);
                for (int y = 0; y < height; y++)
                {
                    for (int x = 0; x < width; x++)
                    {
                        raster[ptr[address]]++;
                        address += pixelSize;
                    }
                    address += offset;
                }
            }
            else
            {
                int[] rasterR = new int[256];
                int[] rasterG = new int[256];
                int[] rasterB = new int[256];
                // List order follows memory order, so index 0 is blue and 2 is red; HistoSpread's
                // channel uses the same numbering.
                histo.Add(rasterB);
                histo.Add(rasterG);
                histo.Add(rasterR);
                for (int y = 0; y < height; y++)
                {
                    for (int x = 0; x < width; x++)
                    {
                        rasterB[ptr[address]]++;
                        rasterG[ptr[address + 1]]++;
                        rasterR[ptr[address + 2]]++;
                        address += pixelSize;
                    }
                    address += offset;
                }
            }

            bitmap.UnlockBits(bmData);
            return histo;
        }
        /// <summary>
        /// Averages red, green and blue over the pixels that lie inside the image and within radius
        /// of pnt, edges included. Radius 1 covers the center and its four direct neighbors,
        /// because diagonals are at squared distance 2. Means are truncated, alpha is neither read
        /// nor returned (the color is opaque), and with no pixel inside the image the result is
        /// black. Only 24 and 32-bit images are accepted; null gives null.
        /// </summary>
        public static unsafe Color? GetAverageColorAroundPoint(Bitmap img, Point pnt, int radius)
        {
            if (img == null)
                return null;
            int pixelSize = ImageScheme.PixelformatToStep(img.PixelFormat); // 1 für 8bit, 3 für 24 bit und 4 für 32 Bit
            if (pixelSize != 3 && pixelSize != 4)
                throw new ArgumentException("falsches pixelformat, nur 24 und 32 bit");
            BitmapData bmData = img.LockBits(new Rectangle(0, 0, img.Width, img.Height), ImageLockMode.ReadWrite, img.PixelFormat);
            int stride = bmData.Stride;
            byte* ptr = (byte*)(void*)bmData.Scan0;

            int pnt_X = pnt.X;
            int pnt_Y = pnt.Y;

            double R = 0;
            double G = 0;
            double B = 0;
            int pixelCount = 0;
            for (int x = pnt_X - radius; x <= pnt_X + radius; x++)
            {
                for (int y = pnt_Y - radius; y <= pnt_Y + radius; y++)
                {
                    if (x >= 0 && x < img.Width && y >= 0 && y < img.Height && ((pnt_X - x) * (pnt_X - x) + (pnt_Y - y) * (pnt_Y - y)) <= radius * radius)
                    {
                        int pos = y * stride + x * pixelSize;
                        R += ptr[pos + 2];
                        G += ptr[pos + 1];
                        B += ptr[pos + 0];
                        pixelCount++;
                    }
                }
            }
            if (pixelCount != 0)
            {
                R /= pixelCount;
                G /= pixelCount;
                B /= pixelCount;
            }


            img.UnlockBits(bmData);
            return Color.FromArgb((int)R, (int)G, (int)B);
        }
        /// <summary>
        /// Returns the root of the mean squared distance of a channel's values from the given mean,
        /// which is a deviation around mean, not around the channel's actual average. The sum
        /// covers only r, but it is divided by the pixel count of the whole bitmap.
        /// </summary>
        public static double HistoSpread(Bitmap bitmap, Rectangle r, int channel, int mean)
        {
            // Ermittle die Spreizung der Farbe eines Channels ( Array Position ), wo der Mittlere Grauwert wert in allen Farben ungefähr gleich ist.
            List<int[]> Histo = Histogram(bitmap, r);
            double Sum = 0;
            for (int g = 0; g < Histo[channel].Length; g++)
                Sum += ((double)Histo[channel][g] * (g - mean) * (g - mean));
            return Math.Sqrt(Sum / (bitmap.Width * bitmap.Height));
        }
        /// <summary>
        /// Builds an 8-bit gray image from a byte array with width entries per row, row after row.
        /// The bitmap's rows are stride bytes apart, so the array has no padding while the bitmap
        /// may.
        /// </summary>
        public static unsafe Bitmap CreateByArray(byte[] image, int width, int height)
        {
            Bitmap final = ImageScheme.CreateBitmap(width, height, PixelFormat.Format8bppIndexed);
            BitmapData bmFinal = final.LockBits(new Rectangle(0, 0, final.Width, final.Height), ImageLockMode.ReadWrite, final.PixelFormat);

            int sizeFinal = ImageScheme.PixelformatToStep(final.PixelFormat);
            int stride = bmFinal.Stride;
            byte* ptr = (byte*)(void*)bmFinal.Scan0;
            if (final.PixelFormat == PixelFormat.Format8bppIndexed)
            {

                for (int y = 0; y < height; y++)
                {
                    for (int x = 0; x < width; x++)
                    {
                        ptr[y * stride + x * sizeFinal] = image[y * width + x * sizeFinal];
                    }
                }
            }
            final.UnlockBits(bmFinal);
            return final;
        }
        /// <summary>
        /// Forces width and height to at least 2 and shrinks them when the rectangle runs past the
        /// image. For example, image width 100, X 90 and width 20 gives width 9, one less than the
        /// room left. A rectangle ending exactly at the edge is kept as is. X and Y are never
        /// changed.
        /// </summary>
        public static Rectangle CheckBounds(Size origSize, Rectangle rec)
        {
            int WidthIn = origSize.Width;
            int HeightIn = origSize.Height;
            if (rec.Width < 2)
                rec.Width = 2;
            if (rec.X + rec.Width > WidthIn)
                rec.Width = WidthIn - rec.X - 1;
            if (rec.Height < 2)
                rec.Height = 2;
            if (rec.Y + rec.Height > HeightIn)
                rec.Height = HeightIn - rec.Y - 1;
            return rec;
        }
        /// <summary>
        /// Copies a region of a 32-bit ARGB image with alpha set to 255. Any other format returns
        /// null.
        /// </summary>
        public static unsafe Bitmap FastUnscaledBitmapSelection(Bitmap iIn, Rectangle rec)
        {
            // Bounds are adjusted before the format check. The source is locked on rec alone, so
            // Scan0 is rec's top-left and both loops start at zero.
            rec = CheckBounds(iIn.Size, rec);

            if (iIn.PixelFormat != PixelFormat.Format32bppArgb)
                return null;

            int Width = rec.Width;
            int Height = rec.Height;
            int pixelSize = 4;

            Bitmap bmOut = new Bitmap(Width, Height, PixelFormat.Format32bppArgb);

            BitmapData srcData = iIn.LockBits(rec, ImageLockMode.ReadOnly, iIn.PixelFormat);
            BitmapData destData = bmOut.LockBits(new Rectangle(0, 0, Width, Height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);

            byte* inRGB = (byte*)(void*)srcData.Scan0;
            byte* outRGB = (byte*)(void*)destData.Scan0;

            for (int y = 0; y < rec.Height; y++)
            {
                for (int x = 0; x < rec.Width; x++)
                {
                    int inpos = y * srcData.Stride + x * pixelSize;
                    int outpos = y * destData.Stride + x * pixelSize;

                    outRGB[outpos + 0] = inRGB[inpos + 0];
                    outRGB[outpos + 1] = inRGB[inpos + 1];
                    outRGB[outpos + 2] = inRGB[inpos + 2];
                    outRGB[outpos + 3] = 0xFF;
                }
            }
            bmOut.UnlockBits(destData);
            iIn.UnlockBits(srcData);

            return bmOut;
        }
        /// <summary>
        /// Converts 8-bit channels to CIE L*a*b*: it scales them to 0..1, applies the sRGB-to-XYZ
        /// matrix, divides by the D65 white point and passes the result through the cube-root
        /// pivot. White gives X 0.95047, Y 1 and Z 1.08883, exactly the white point, so L is 100
        /// and a and b are about 0. Black takes the linear branch, 16 / 116, giving L 0. Arguments
        /// come in blue, green, red order.
        /// </summary>
        public static void BGR2Lab(int blue, int green, int red, out double L, out double a, out double b)
        {
            var _R = red / 255.0;
            var _G = green / 255.0;
            var _B = blue / 255.0;

            double _X = 0.4124564 * _R + 0.3575761 * _G + 0.1804375 * _B;
            double _Y = 0.2126729 * _R + 0.7151522 * _G + 0.0721750 * _B;
            double _Z = 0.0193339 * _R + 0.1191920 * _G + 0.9503041 * _B;

            #region 
            // Observer= 2°, Illuminant= D65
            double refX = 0.95047;
            double refY = 1.00000;
            double refZ = 1.08883;

            Func<double, double> Pivot = (d) =>
            {
                // 0.008856... is 216 / 24389, the point where the cube root and the linear branch
                // meet.
                if (d >= 0.008856451679035631)
                    return Math.Pow(d, 1d / 3d);
                else
                    return 0.0086206896551724137931034482758621 * (903.2962962962962962962962962963 * (d) + 16);
                /*0.0086206896551724137931034482758621 = 1 / E = 1 / 116
                903.2962962962962962962962962963 = K = 24389 / 27
                */
            };

            L = 116 * Pivot(_Y / refY) - 16;
            a = 500 * (Pivot(_X / refX) - Pivot(_Y / refY));
            b = 200 * (Pivot(_Y / refY) - Pivot(_Z / refZ));
            #endregion
        }
        /// <summary>
        /// Signed lightness difference, positive when the first color is lighter.
        /// </summary>
        public static double DeltaL(int blue1, int green1, int red1, int blue2, int green2, int red2)
        {

            double L1; double a1; double b1;
            BGR2Lab(blue1, green1, red1, out L1, out a1, out b1);

            double L2; double a2; double b2;
            BGR2Lab(blue2, green2, red2, out L2, out a2, out b2);

            return L1 - L2;
        }
        /// <summary>
        /// Squared Euclidean distance in Lab, which is CIE76 before the root; white against black
        /// gives about 100 squared, 10000.
        /// </summary>
        public static double DeltaEsquared(int blue1, int green1, int red1, int blue2, int green2, int red2)
        {
            double L1; double a1; double b1;
            BGR2Lab(blue1, green1, red1, out L1, out a1, out b1);

            double L2; double a2; double b2;
            BGR2Lab(blue2, green2, red2, out L2, out a2, out b2);

            return (L1 - L2) * (L1 - L2) + (a1 - a2) * (a1 - a2) + (b1 - b2) * (b1 - b2);
        }
        public static double DeltaE(int blue1, int green1, int red1, int blue2, int green2, int red2)
        {
            return Math.Sqrt(DeltaEsquared(blue1, green1, red1, blue2, green2, red2));
        }
        /// <summary>
        /// Color overload; alpha is ignored.
        /// </summary>
        public static double DeltaE(Color c1, Color c2)
        {
            return DeltaE(c1.B, c1.G, c1.R, c2.B, c2.G, c2.R);
        }
        /// <summary>
        /// Converts each color to Lab only once and derives both differences from it, instead of
        /// converting each color twice through DeltaL and DeltaE.
        /// </summary>
        public static void DeltaLE(Color c1, Color c2, out double DeltaL, out double DeltaE)
        {
            double L1; double a1; double b1;
            BGR2Lab(c1.B, c1.G, c1.R, out L1, out a1, out b1);

            double L2; double a2; double b2;
            BGR2Lab(c2.B, c2.G, c2.R, out L2, out a2, out b2);

            var deltaEsquared = (L1 - L2) * (L1 - L2) + (a1 - a2) * (a1 - a2) + (b1 - b2) * (b1 - b2);
            DeltaL = (L1 - L2);
            DeltaE = Math.Sqrt(deltaEsquared);
        }
        /// <summary>
        /// Uses the same luma weights as the 8-bit conversion, but the result is not rounded or
        /// clamped.
        /// </summary>
        public static double ColorToDoubleGray(double red, double green, double blue) => 0.299 * red + 0.587 * green + 0.114 * blue;
        /// <summary>
        /// Evaluates the line through (x1, y1) and (x2, y2) at x without clamping, so an x outside
        /// the range extrapolates; (0, 10), (10, 20) at x 5 gives 15. Equal x1 and x2 divide by
        /// zero and give infinity or NaN.
        /// </summary>
        public static float LinearInterpolation(float x1, float y1, float x2, float y2, float x) => y1 + (x - x1) * (y2 - y1) / (x2 - x1);
        public static double LinearInterpolation(double x1, double y1, double x2, double y2, double x) => y1 + (x - x1) * (y2 - y1) / (x2 - x1);

        /// <summary>
        /// data is indexed row, column, channel. The result holds counts as doubles, 256 levels by
        /// dimension channels, in the shape ExpectationDeviation reads.
        /// </summary>
        public static double[,] Histogram(byte[,,] data, int dimension, int width, int height)
        {
            double[,] histogram = new double[256, dimension];
            for (int i = 0; i < dimension; i++)
            {
                for (int j = 0; j < height; j++)
                {
                    for (int k = 0; k < width; k++)
                    {
                        histogram[data[j, k, i], i]++;
                    }
                }
            }
            return histogram;

        }
        /// <summary>
        /// For each channel, computes the mean level and the standard deviation, weighting each
        /// level by its share of the total. Levels 0 and 10 with two counts each give mean 5 and
        /// deviation 5. A channel with no counts divides zero by zero and yields NaN.
        /// </summary>
        public static void ExpectationDeviation(double[,] histogram, out double[] expectation, out double[] stdDeviation)
        {
            int levels = histogram.GetLength(0);
            int dim = histogram.GetLength(1);
            expectation = new double[dim];
            stdDeviation = new double[dim];
            double[] total = new double[dim];
            for (int i = 0; i < dim; i++)
            {
                for (int j = 0; j < levels; j++)
                {
                    total[i] += histogram[j, i];
                }
            }
            for (int i = 0; i < dim; i++)
            {
                for (int j = 0; j < levels; j++)
                {
                    expectation[i] += j * histogram[j, i] / total[i];
                }
            }
            for (int i = 0; i < dim; i++)
            {
                for (int j = 0; j < levels; j++)
                {
                    stdDeviation[i] += (j - expectation[i]) * (j - expectation[i]) * 1d * histogram[j, i] / total[i];
                }
                stdDeviation[i] = Math.Sqrt(stdDeviation[i]);
            }
        }

        /// <summary>
        /// Sums each value times one shared probability, such as 1 / n for n equally likely values;
        /// an empty list gives 0.
        /// </summary>
        public static double Expectation(List<double> value, double probability)
        {
            int i = value.Count;
            double expectation = 0;
            for (int j = 0; j < i; j++)
            {
                expectation += probability * (value[j]);
            }
            return expectation;
        }

        /// <summary>
        /// Uses E[x squared] minus E[x] squared; values 1 and 3 with probability 0.5 give 5 - 4 =
        /// 1, so the deviation is 1. Rounding can make the difference slightly negative, and the
        /// root is then NaN.
        /// </summary>
        public static double StdDev(List<double> value, double probability)
        {
            double EX2 = Expectation(value.Select(t => t * t).ToList(), probability);
            double EX1 = Expectation(value, probability);
            return Math.Sqrt(EX2 - (EX1 * EX1));
        }

        /// <summary>
        /// probability needs at least as many entries as value; any extra entries are ignored.
        /// </summary>
        public static double Expectation(List<double> value, List<double> probability)
        {
            int i = value.Count;
            double expectation = 0;
            for (int j = 0; j < i; j++)
            {
                expectation += probability[j] * (value[j]);
            }
            return expectation;
        }

        /// <summary>
        /// Same formula as the single-probability StdDev, but with one weight per value.
        /// </summary>
        public static double StdDev(List<double> value, List<double> probability)
        {
            double EX2 = Expectation(value.Select(t => t * t).ToList(), probability);
            double EX1 = Expectation(value, probability);
            return Math.Sqrt(EX2 - (EX1 * EX1));
        }

        /// <summary>
        /// If min exceeds max, values below min return min and all others return max.
        /// </summary>
        internal static int Clamp(int val, int min, int max)
        {
            if (val < min) return min;
            if (val > max) return max;
            return val;
        }

        /// <summary>
        /// Absolute Pearson correlation, so 1 means a perfect linear relation in either direction.
        /// x 1, 2, 3 with y 6, 4, 2 gives covariance -4 and variances 2 and 8, so -4 / 4 = -1,
        /// returned as 1. Average throws on an empty list, and y needs at least as many entries as
        /// x.
        /// </summary>
        public static double Correlation(List<double> x, List<double> y)
        {
            double avg_x = x.Average();
            double avg_y = y.Average();

            double cov_xy = 0;
            double var_x = 0;
            double var_y = 0;

            for (int p = 0; p < x.Count; p++)
            {
                var xi = x[p] - avg_x;
                var yi = y[p] - avg_y;
                cov_xy += xi * yi;
                var_x += xi * xi;
                var_y += yi * yi;
            }

            // A constant y makes every yi zero, which also makes cov_xy zero, so this check covers
            // a zero variance on either side before the root is taken.
            if (var_x == 0 || cov_xy == 0)
                return 0;
            else
                return Math.Abs(cov_xy / System.Math.Sqrt(var_x * var_y));

        }
    }
}
