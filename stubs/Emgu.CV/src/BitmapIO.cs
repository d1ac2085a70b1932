// Stand-in for Emgu.CV (OpenCV wrapper): reading a Bitmap into B,G,R bytes and writing bytes back to a Bitmap, done on managed arrays.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace Emgu.CV
{
    internal static class BitmapIO
    {
        // Any pixel format: 24/32 bpp and 8 bpp indexed through LockBits, everything else through GetPixel. Alpha is dropped.
        public static byte[,,] ReadBgr(Bitmap bmp)
        {
            int w = bmp.Width, h = bmp.Height;
            var d = new byte[h, w, 3];
            PixelFormat pf = bmp.PixelFormat;
            int bpp = pf == PixelFormat.Format24bppRgb ? 3
                : pf == PixelFormat.Format32bppArgb || pf == PixelFormat.Format32bppRgb || pf == PixelFormat.Format32bppPArgb ? 4
                : pf == PixelFormat.Format8bppIndexed ? 1 : 0;
            if (bpp == 0)
            {
                for (int y = 0; y < h; y++)
                    for (int x = 0; x < w; x++)
                    {
                        Color c = bmp.GetPixel(x, y);
                        d[y, x, 0] = c.B; d[y, x, 1] = c.G; d[y, x, 2] = c.R;
                    }
                return d;
            }
            Color[] palette = bpp == 1 ? bmp.Palette.Entries : null;
            BitmapData bd = bmp.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.ReadOnly, pf);
            try
            {
                var row = new byte[w * bpp];
                for (int y = 0; y < h; y++)
                {
                    Marshal.Copy(bd.Scan0 + y * bd.Stride, row, 0, row.Length);
                    for (int x = 0; x < w; x++)
                    {
                        if (bpp == 1)
                        {
                            Color c = row[x] < palette.Length ? palette[row[x]] : Color.Black;
                            d[y, x, 0] = c.B; d[y, x, 1] = c.G; d[y, x, 2] = c.R;
                        }
                        else
                        {
                            d[y, x, 0] = row[x * bpp]; d[y, x, 1] = row[x * bpp + 1]; d[y, x, 2] = row[x * bpp + 2];
                        }
                    }
                }
            }
            finally { bmp.UnlockBits(bd); }
            return d;
        }

        // 3 channels (B,G,R) -> Format24bppRgb; 1 channel -> Format8bppIndexed with a grey palette.
        public static Bitmap ToBitmap(byte[,,] d)
        {
            int h = d.GetLength(0), w = d.GetLength(1), ch = d.GetLength(2);
            var bmp = new Bitmap(w, h, ch == 1 ? PixelFormat.Format8bppIndexed : PixelFormat.Format24bppRgb);
            if (ch == 1)
            {
                ColorPalette pal = bmp.Palette;
                for (int i = 0; i < pal.Entries.Length; i++) pal.Entries[i] = Color.FromArgb(i, i, i);
                bmp.Palette = pal;
            }
            BitmapData bd = bmp.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.WriteOnly, bmp.PixelFormat);
            try
            {
                int n = ch == 1 ? 1 : 3;
                var row = new byte[w * n];
                for (int y = 0; y < h; y++)
                {
                    for (int x = 0; x < w; x++)
                        for (int c = 0; c < n; c++) row[x * n + c] = d[y, x, c];
                    Marshal.Copy(row, 0, bd.Scan0 + y * bd.Stride, row.Length);
                }
            }
            finally { bmp.UnlockBits(bd); }
            return bmp;
        }
    }
}
