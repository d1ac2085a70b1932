/*
 * Keeps a copy of an image's pixel bytes in a packed array, row after row with step bytes per
 * pixel and no row padding, so pixels can be read and written by (x, y, channel) without locking a
 * bitmap. The constructor copies out of a bitmap's locked memory and skips each row's stride
 * padding. ToBitmap copies back into a new bitmap whose format is picked from step.
 */
using JALDATIX.IP.ImageLib.InternalUtils;
using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace JALDATIX.IP.ImageLib
{
    public class ArrayImage
    {
        public byte[] array;
        public int width, height, step;
        /// <summary>
        /// The offset is (y * width + x) * step + c; with width 10 and step 3, pixel (2, 1) channel
        /// 0 is at 36.
        /// </summary>
        public byte this[int x, int y, int c]
        {
            get { return array[y * width * step + x * step + c]; }
            set { array[y * width * step + x * step + c] = value; }
        }
        public unsafe ArrayImage(Bitmap bmp)
        {
            // A null bitmap leaves every field at its default, so ToBitmap later returns null.
            if (bmp == null)
                return;
            step = ImageScheme.PixelformatToStep(bmp.PixelFormat);
            array = new byte[bmp.Width * bmp.Height * step];
            BitmapData bd = bmp.LockBits(new Rectangle(0, 0, bmp.Width, bmp.Height), ImageLockMode.ReadOnly, bmp.PixelFormat);
            int stride = bd.Stride; byte* bitmapPixels = (byte*)(void*)bd.Scan0;
            width = bmp.Width;height = bmp.Height;
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    for (int c = 0; c < step; c++)
                    {
                        // Bitmap rows are stride bytes apart and may include padding, while array
                        // rows are exactly width * step bytes.
                        array[y * width * step + x * step + c] = bitmapPixels[y * stride + x * step + c];
                    }
                }
            }
            bmp.UnlockBits(bd);
        }
        public unsafe Bitmap ToBitmap()
        {
            if (array == null || height == 0 || width == 0)
                return null;
            if (step != 1 && step != 3 && step != 4)
                throw new ArgumentException("nicht unterstütztes pixelformat");
            // Step 4 maps to 32-bit ARGB, so the fourth byte of each pixel is written as alpha.
            PixelFormat pixelformat = step == 1 ? PixelFormat.Format8bppIndexed : step == 3 ? PixelFormat.Format24bppRgb : PixelFormat.Format32bppArgb;
            Bitmap bmp = ImageScheme.CreateBitmap(width, height, pixelformat);
            BitmapData bd = bmp.LockBits(new Rectangle(0, 0, bmp.Width, bmp.Height), ImageLockMode.WriteOnly, bmp.PixelFormat);
            byte* bitmapPixels = (byte*)(void*)bd.Scan0;
            int stride = bd.Stride;
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    for (int c = 0; c < step; c++)
                    {
                        bitmapPixels[y * stride + x * step + c] = array[y * width * step + x * step + c];
                    }
                }
            }
            bmp.UnlockBits(bd);
            return bmp;
        }
    }
}
