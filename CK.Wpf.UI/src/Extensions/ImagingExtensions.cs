using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Media.Imaging;

namespace JALDATIX.Wpf.UI.Extensions;

public static class ImagingExtensions
{
    public static System.Windows.Media.Color ToMediaColor(this System.Drawing.Color color)
        => System.Windows.Media.Color.FromArgb(color.A, color.R, color.G, color.B);

    /// <summary>
    /// A GDI+ copy of the image, made through PNG so transparency is kept.
    /// </summary>
    public static System.Drawing.Bitmap ToBitmap(this BitmapSource source)
    {
        using var stream = new MemoryStream();
        var encoder = new PngBitmapEncoder();
        encoder.Frames.Add(BitmapFrame.Create(source));
        encoder.Save(stream);
        using var decoded = new System.Drawing.Bitmap(stream);
        return new System.Drawing.Bitmap(decoded);
    }

    /// <summary>
    /// A WPF copy of the image. The GDI bitmap handle made for the copy is deleted afterwards.
    /// </summary>
    public static BitmapSource ToBitmapSource(this System.Drawing.Bitmap bitmap)
    {
        IntPtr hBitmap = bitmap.GetHbitmap();
        try
        {
            return System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(hBitmap, IntPtr.Zero, System.Windows.Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
        }
        finally
        {
            DeleteObject(hBitmap);
        }
    }

    [DllImport("gdi32.dll")]
    private static extern bool DeleteObject(IntPtr hObject);
}
