/*
 * Static helpers that edit GDI+ Bitmaps directly through LockBits and byte pointers: an unscaled
 * crop, a nearest-neighbour crop-and-scale, setting alpha, a per-pixel delegate and a two-image
 * merge. The crop, scale, alpha and delegate helpers accept only Format32bppArgb and return null
 * or false for other formats. Merge works on 3- or 4-byte layouts. Colour bytes are read in blue,
 * green, red, alpha memory order.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace JALDATIX.IP.FastImage
{
    public class FastBitmap
    {
        /// <summary>
        /// The same clamping rules as FastBin.getScaledSection. Example: a 100-pixel-wide image
        /// with X = 95 and Width = 10 gives Width 4. A side below 2 is first raised to 2.
        /// </summary>
        public static Rectangle CheckBounds(Size origSize, Rectangle rec)
        {
            int w = origSize.Width;
            int h = origSize.Height;

            if (rec.Width < 2) { rec.Width = 2; }
            if (rec.X + rec.Width > w) { rec.Width = w - rec.X - 1; }
            if (rec.Height < 2) { rec.Height = 2; }
            if (rec.Y + rec.Height > h) { rec.Height = h - rec.Y - 1; }

            return rec;
        }
        /// <summary>
        /// Schnelles Ausschneiden.
        /// </summary>
        /// <param name="iIn">Eingangsbild</param>
        /// <param name="rec">Auszuschneidender Bereich</param>
        public static unsafe Bitmap FastUnscaledBitmapSelection(Bitmap iIn, Rectangle rec)
        {
            // Only the clamped rectangle is locked, so Scan0 points at its top-left pixel and all
            // source offsets are relative to it.
            rec = CheckBounds(iIn.Size, rec);

            // 32-Bit-Images
            if (iIn.PixelFormat != PixelFormat.Format32bppArgb)
            {
                return null;
            }
            int w = rec.Width;
            int h = rec.Height;
            int p = 4; // Bytes per pixel
            Bitmap res = new Bitmap(w, h, PixelFormat.Format32bppArgb);

            // Iterate
            BitmapData bds = iIn.LockBits(rec, ImageLockMode.ReadOnly, iIn.PixelFormat); // Source
            BitmapData bdr = res.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb); // Result
            byte* bs = (byte*)(void*)bds.Scan0;
            byte* br = (byte*)(void*)bdr.Scan0;

            for (int i = 0; i < rec.Height; i++)
            {
                for (int j = 0; j < rec.Width; j++)
                {
                    // Each offset uses its own lock's stride, because the source and result rows
                    // may have different widths.
                    int sourceOffset = i * bds.Stride + j * p;
                    int resultOffset = i * bdr.Stride + j * p;

                    br[resultOffset] = bs[sourceOffset];
                    br[resultOffset + 1] = bs[sourceOffset + 1];
                    br[resultOffset + 2] = bs[sourceOffset + 2];
                    // The source alpha is replaced with full opacity.
                    br[resultOffset + 3] = 255;
                }
            }

            // Both bitmaps stay locked until the copy is finished.
            res.UnlockBits(bdr);
            iIn.UnlockBits(bds);

            return res;
        }

        /// <summary>
        /// Return a scaled portion of an bitmap.
        /// </summary>
        /// <param name="iIn">Eingangsbild</param>
        /// <param name="rec">Aus dem Source auszulesender Bereich</param>
        /// <param name="wOut">Outputbreite</param>
        /// <param name="hOut">Outputhöhe</param>
        public static unsafe Bitmap FastScaledBitmapSelection(Bitmap iIn, Rectangle rec, int wOut, int hOut)
        {
            rec = CheckBounds(iIn.Size, rec);

            // 32-Bit-Images
            if (iIn.PixelFormat != PixelFormat.Format32bppArgb)
            {
                return null;
            }
            int w = wOut;
            int h = hOut;
            int p = 4; // Bytes per pixel
            Bitmap res = new Bitmap(w, h, PixelFormat.Format32bppArgb);

            // Iterate
            BitmapData bds = iIn.LockBits(rec, ImageLockMode.ReadOnly, iIn.PixelFormat); // Source
            BitmapData bdr = res.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb); // Result
            byte* bs = (byte*)(void*)bds.Scan0;
            byte* br = (byte*)(void*)bdr.Scan0;

            for (int i = 0; i < h; i++)
            {
                // Nearest-neighbour row mapping with truncation. Example: rec.Height 100 and h 50
                // read rows 0, 2, 4 and so on, while scaling up repeats rows. Because i < h, yOld
                // always stays below rec.Height.
                int yOld = (int)(((double)i) / h * rec.Height);
                for (int j = 0; j < w; j++)
                {
                    // Columns are mapped the same way as rows.
                    int xOld = (int)(((double)j) / w * rec.Width); // X-Koordinate im origuinalen Source-Bild
                    int sourceOffset = yOld * bds.Stride + xOld * p;
                    int resultOffset = i * bdr.Stride + j * p;

                    br[resultOffset] = bs[sourceOffset];
                    br[resultOffset + 1] = bs[sourceOffset + 1];
                    br[resultOffset + 2] = bs[sourceOffset + 2];
                    br[resultOffset + 3] = 255;
                }
            }

            res.UnlockBits(bdr);
            iIn.UnlockBits(bds);

            return res;
        }

        /// <summary>
        /// Setzt Bild in den Edit-Mode für Overlay-Bearbeitung (Alpha Wert 100)
        /// Nur für 32 Bit.
        /// </summary>
        /// <param name="bmpOverlay">Source-Bitmap</param>
        /// <returns>True, Falls Bild mit 32 Bit, sonst False.</returns>
        public static unsafe bool SetAlpha(Bitmap bmpOverlay)
        {
            // 32-Bit-Images
            if (bmpOverlay.PixelFormat != PixelFormat.Format32bppArgb)
                return false;

            BitmapData bd;
            int w = bmpOverlay.Width;
            int h = bmpOverlay.Height;
            int p = 4;

            // The whole bitmap is locked ReadWrite, so the change is made in place and only the
            // fourth byte of each pixel is written.
            bd = bmpOverlay.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.ReadWrite, bmpOverlay.PixelFormat);

            byte* bs = (byte*)(void*)bd.Scan0;

            for (int i = 0; i < h; i++)
            {
                for (int j = 0; j < w; j++)
                {
                    int v = i * bd.Stride + j * p;
                    bs[v + 3] = 100; // Alpha runtersetzen
                }
            }

            bmpOverlay.UnlockBits(bd);

            return true;
        }

        /// <summary>
        /// Pixelwise operation via delegate
        /// </summary>
        /// <param name="bmp">Source-Bitmap</param>
        /// <param name="pixelOp">Definition der Pixelmanipulation</param>
        /// <returns>bmp ist nach OP manipuliert</returns>
        public static unsafe bool PixelOp(Bitmap bmp, Func<Color, Color> pixelOp)
        {
            // The bitmap is changed in place and the method returns true. Any other format returns
            // false without touching the pixels.
            if (bmp.PixelFormat != PixelFormat.Format32bppArgb)
                return false;

            BitmapData bd;

            int w = bmp.Width;
            int h = bmp.Height;

            // Only 32bppArgb passes the test above, so p is always 4 here.
            int p = (bmp.PixelFormat == PixelFormat.Format32bppRgb || bmp.PixelFormat == PixelFormat.Format32bppArgb) ? 4 : 3;

            bd = bmp.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.ReadWrite, bmp.PixelFormat);

            byte* bs = (byte*)(void*)bd.Scan0;

            for (int i = 0; i < h; i++)
            {
                for (int j = 0; j < w; j++)
                {
                    int v = i * bd.Stride + j * p;
                    Color c = pixelOp(Color.FromArgb(bs[v + 2], bs[v + 1], bs[v], bs[v + 3]));
                    bs[v + 2] = c.R;
                    bs[v + 1] = c.G;
                    bs[v] = c.B;
                    bs[v + 3] = c.A;

                }
            }

            bmp.UnlockBits(bd);

            return true;
        }

        /// <summary>
        /// bmpTwo must be at least as large as bmpOne. Pixels are stepped 4 bytes apart for 32-bit
        /// formats and 3 otherwise; alpha is not read, and for 32-bit results it is written from the
        /// merged colour. Both inputs stay locked until all three are unlocked at the
        /// end.
        /// </summary>
        public static unsafe bool Merge(Bitmap bmpOne, Bitmap bmpTwo, out Bitmap bmpRes, Func<Color, Color, Color> mergeOp)
        {
            bmpRes = null;

            BitmapData bdOriginal, bdOverlay, bdMerge;

            int w = bmpOne.Width;
            int h = bmpOne.Height;

            // The result takes bmpOne's size and pixel format, and the caller owns it.
            bmpRes = new Bitmap(w, h, bmpOne.PixelFormat);
            int p = (bmpOne.PixelFormat == PixelFormat.Format32bppRgb || bmpOne.PixelFormat == PixelFormat.Format32bppArgb) ? 4 : 3;

            bdOriginal = bmpOne.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.ReadWrite, bmpOne.PixelFormat);
            bdOverlay = bmpTwo.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.ReadWrite, bmpTwo.PixelFormat);
            bdMerge = bmpRes.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.ReadWrite, bmpRes.PixelFormat);

            byte* bsOriginal = (byte*)(void*)bdOriginal.Scan0;
            byte* bsOverlay = (byte*)(void*)bdOverlay.Scan0;
            byte* bsMerge = (byte*)(void*)bdMerge.Scan0;

            for (int i = 0; i < h; i++)
            {
                for (int j = 0; j < w; j++)
                {
                    // Each bitmap has its own stride, so the offset for the same pixel is computed
                    // separately for all three.
                    int oO = i * bdOriginal.Stride + j * p;
                    int oOv = i * bdOverlay.Stride + j * p;
                    int oMe = i * bdMerge.Stride + j * p;

                    Color c = mergeOp(Color.FromArgb(bsOriginal[oO + 2], bsOriginal[oO + 1], bsOriginal[oO]),
                        Color.FromArgb(bsOverlay[oOv + 2], bsOverlay[oOv + 1], bsOverlay[oOv]));
                    bsMerge[oMe + 2] = c.R;
                    bsMerge[oMe + 1] = c.G;
                    bsMerge[oMe] = c.B;
                    if (p == 4) { bsMerge[oMe + 3] = c.A; }
                }
            }

            bmpOne.UnlockBits(bdOriginal);
            bmpTwo.UnlockBits(bdOverlay);
            bmpRes.UnlockBits(bdMerge);

            return true;
        }
    }
}
