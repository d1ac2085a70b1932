/*
 * Converts between System.Drawing bitmaps and raw pixel byte arrays, saves bitmaps through GDI+
 * encoders, and provides 8bpp histogram, threshold and resize helpers. ToByteArray is the shared
 * way to reach pixels: ToHistogram and Threshold both repeat its 8bpp check and then read through
 * it. SaveCompressed and SaveLossless both route into SaveImage, which picks an encoder by format,
 * sets the quality, and either overwrites a given path or names a new file with
 * FileNames.BuildFileName. The width and height resize helpers compute the missing side from the
 * aspect ratio and draw through ResizeImage.
 */
using JALDATIX.IP.Services;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using App.Files;
using App.StringTable;

namespace JALDATIX.IP.Extensions
{
    public static class BitmapExtensions
    {
        /// <summary>
        /// Returns the bitmap pixels in byte array.
        /// The pixel format needs to be 8-bits per pixel (bpp).
        /// </summary>
        public static byte[] ToByteArray(this Bitmap systemBitmap)
        {
            if (systemBitmap == null)
            {
                return null;
            }
            if (systemBitmap.PixelFormat != PixelFormat.Format8bppIndexed)
            {
                throw new ArgumentException(StringPool.GetEntry6());
            }

            BitmapData bitmapData = null;

            try
            {
                // The finally block unlocks only when LockBits returned, so a failed lock is never
                // followed by UnlockBits.
                bitmapData = systemBitmap.LockBits(new Rectangle(0, 0, systemBitmap.Width,
                    systemBitmap.Height), ImageLockMode.ReadOnly, systemBitmap.PixelFormat);

                // Stride bytes are copied per row, so row padding is included: a 10-pixel-wide
                // 8bpp image has a 12-byte stride because GDI+ pads rows to four bytes, giving 12
                // * height bytes.
                int systemBitmapByteCount = bitmapData.Stride * systemBitmap.Height;
                byte[] systemBitmapArray = new byte[systemBitmapByteCount];

                Marshal.Copy(bitmapData.Scan0, systemBitmapArray, 0, systemBitmapByteCount);
                return systemBitmapArray;
            }
            finally
            {
                if (bitmapData != null)
                {
                    systemBitmap.UnlockBits(bitmapData);
                }
            }
        }

        /// <summary>
        /// Returns a Bitmap from a byte array.
        /// </summary>
        public static Bitmap ToBitmap(this byte[] imageData, int width, int height, PixelFormat pixelFormat)
        {
            // Formats other than the three listed keep the default of 1 byte per pixel.
            int bytesPerPixel = 1;

            switch (pixelFormat)
            {
                case PixelFormat.Format8bppIndexed:
                    bytesPerPixel = 1;
                    break;
                case PixelFormat.Format24bppRgb:
                    bytesPerPixel = 3;
                    break;
                case PixelFormat.Format32bppArgb:
                    bytesPerPixel = 4;
                    break;
            }

            Bitmap bitmap = new Bitmap(width, height, pixelFormat);
            BitmapData bitmapData = bitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height),
                ImageLockMode.ReadWrite, pixelFormat);
            IntPtr scan0 = bitmapData.Scan0;

            // Source rows are read tightly packed, width * bytesPerPixel bytes apart, while
            // destination rows start Stride bytes apart; width 10 at 24bpp copies 30 bytes into
            // each 32-byte row. ToByteArray output fits this layout only when its stride equals
            // the width.
            int rowBytes = width * bytesPerPixel;
            for (int y = 0; y < height; y++)
            {
                // imageData must hold at least height * rowBytes bytes, or Marshal.Copy throws.
                Marshal.Copy(imageData, y * rowBytes, IntPtr.Add(scan0, y * bitmapData.Stride), rowBytes);
            }
            // Unlocking writes the copied pixels back into the bitmap before it is returned.
            bitmap.UnlockBits(bitmapData);

            return bitmap;
        }

        public static string SaveCompressed(this Bitmap bitmap, long quality, string directory = null, string filePath = null, string prefix = null)
        {
            return SaveImage(bitmap, ImageFormat.Jpeg, quality, directory, filePath, prefix);
        }

        public static string SaveLossless(this Bitmap bitmap, ImageFormat imageFormat, string directory = null, string filePath = null, string prefix = null)
        {
            // Quality is fixed at 100, the top of the range SaveImage accepts.
            return SaveImage(bitmap, imageFormat, 100L, directory, filePath, prefix);
        }

        /// <summary>
        /// Saves the bitmap image using ImageCodec to the specified directory/filePath with the specified quality and FileNames.BuildFileName.
        /// </summary>
        /// <param name="bitmap">The bitmap instance</param>
        /// <param name="format">The format to which to convert the bitmap</param>
        /// <param name="quality">0-100</param>
        /// <param name="directory">Directory in which to save the file</param>
        /// <param name="filePath">The file path at which to save the bitmap</param>
        /// <param name="prefix">String to prepend to the filename</param>
        /// <returns></returns>
        private static string SaveImage(Bitmap bitmap, ImageFormat format, long quality, string directory = null,
            string filePath = null, string prefix = null)
        {
            // The range check runs before any encoder or file work, so a bad quality leaves the
            // file system untouched.
            if (quality < 0 || quality > 100)
            {
                throw new ArgumentOutOfRangeException(StringPool.GetEntry7());
            }

            // Matched by format GUID against the installed encoders; null when none matches.
            ImageCodecInfo imageCodecInfo = GetImageCodecInfo(format);

            Encoder encoder = Encoder.Quality;
            EncoderParameters encoderParameters = new EncoderParameters(1);
            EncoderParameter encoderParameter = new EncoderParameter(encoder, quality);

            encoderParameters.Param[0] = encoderParameter;

            if (filePath != null)
            {
                // The extension becomes the lowercased format name, replacing whatever the caller
                // passed; ImageFormat.Png gives ".png".
                filePath = Path.ChangeExtension(filePath, format.ToString().ToLower());
                if (File.Exists(filePath))
                {
                    try
                    {
                        // Deletion errors are swallowed, so the save below is still attempted.
                        File.Delete(filePath);
                    }
                    catch (Exception) { }
                }
            }
            else
            {
                // The timestamp is always included and no suffix is added; directory must be
                // non-null here, since Path.Combine throws on a null argument.
                var fileName = FileNames.BuildFileName(true, format.ToString().ToLower(), prefix, null);
                filePath = Path.Combine(directory, fileName);
            }

            bitmap.Save(filePath, imageCodecInfo, encoderParameters);

            // The returned path is the one written, which can differ from the filePath argument in
            // its extension.
            return filePath;
        }

        private static ImageCodecInfo GetImageCodecInfo(ImageFormat format)
        {
            ImageCodecInfo[] info = ImageCodecInfo.GetImageEncoders();

            foreach (ImageCodecInfo encoder in info)
            {
                if (encoder.FormatID == format.Guid)
                {
                    return encoder;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns a list of 8bpp frequencies (256 items corresponding to 0-255) used in the image.
        /// You can specify the minimum and maximum cutoffs, so that you can only get a histogram
        /// of the non-masked part of the image easily.
        /// </summary>
        public static List<int> ToHistogram(this Bitmap bitmap, int minCutoff = 0, int maxCutoff = 255)
        {
            if (bitmap == null)
            {
                return null;
            }
            if (bitmap.PixelFormat != PixelFormat.Format8bppIndexed)
            {
                throw new ArgumentException(StringPool.GetEntry6());
            }

            byte[] imageData = bitmap.ToByteArray();
            // One bin per possible byte value, indexed directly by the pixel.
            int[] histogram = new int[256];

            foreach (byte pixel in imageData)
            {
                // Both cutoffs are inclusive: with 10 and 200, pixels 10 and 200 count while 9 and
                // 201 do not. Stride padding bytes from ToByteArray go through the same test.
                if (pixel >= minCutoff && pixel <= maxCutoff)
                {
                    histogram[pixel] += 1;
                }
            }

            // Turns the 256 bins into a list of the same length and order.
            return histogram.Select(x => (x)).ToList();
        }

        /// <summary>
        /// Returns the 8bpp pixels with values below the lower threshold set to 0
        /// and values above the upper threshold set to 255.
        /// </summary>
        public static byte[] Threshold(this Bitmap bitmap, byte lowerThreshold, byte upperThreshold)
        {
            if (bitmap == null)
            {
                return null;
            }
            if (bitmap.PixelFormat != PixelFormat.Format8bppIndexed)
            {
                throw new ArgumentException(StringPool.GetEntry6());
            }

            byte[] bitmaparr = bitmap.ToByteArray();

            // Values strictly below lowerThreshold become 0 and strictly above upperThreshold
            // become 255; others keep their value. With 50 and 200, 30 becomes 0, 120 stays, 230
            // becomes 255. The bitmap is unchanged because this edits the array copied out by
            // ToByteArray.
            for (int i = 0; i < bitmaparr.Length; i++)
            {
                if (bitmaparr[i] < lowerThreshold)
                {
                    bitmaparr[i] = 0;
                }
                else if (bitmaparr[i] > upperThreshold)
                {
                    bitmaparr[i] = 255;
                }
            }

            return bitmaparr;
        }

        public static Bitmap ResizeImageWidth(this Image image, int newWidth)
        {
            // Height follows the source aspect ratio, truncated to int: 800x600 at width 400 gives
            // ratio 0.5 and height 300.
            double ratio = (double)newWidth / image.Width;
            int newHeight = (int)(image.Height * ratio);
            return ResizeImage(image, newWidth, newHeight);
        }
        public static Bitmap ResizeImageHeight(this Image image, int newHeight)
        {
            // Mirror of ResizeImageWidth: 800x600 at height 300 gives ratio 0.5 and width 400.
            double ratio = (double)newHeight / image.Height;
            int newWidth = (int)(image.Width * ratio);
            return ResizeImage(image, newWidth, newHeight);
        }
        public static Bitmap ResizeImage(this Image image, int newWidth, int newHeight)
        {
            Rectangle imageRect = new Rectangle(0, 0, newWidth, newHeight);
            // A Bitmap made from size alone uses 32bpp ARGB, so 8bpp input comes back in a
            // different pixel format.
            Bitmap imageBitmap = new Bitmap(newWidth, newHeight);
            // Copying the source DPI keeps the physical size in proportion to the pixel size.
            imageBitmap.SetResolution(image.HorizontalResolution, image.VerticalResolution);
            using (var graphics = Graphics.FromImage(imageBitmap))
            {
                // SourceCopy overwrites destination pixels instead of blending them with the blank
                // background.
                graphics.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceCopy;
                graphics.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
                graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                graphics.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;
                using (var wrapMode = new ImageAttributes())
                {
                    // Mirrored tiling gives the bicubic filter real pixels beyond the edges,
                    // avoiding a faded border.
                    wrapMode.SetWrapMode(System.Drawing.Drawing2D.WrapMode.TileFlipXY);
                    graphics.DrawImage(image, imageRect, 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, wrapMode);
                }
            }
            return imageBitmap;
        }
    }
}
