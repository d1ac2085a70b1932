using System;
using System.Windows.Media.Imaging;

namespace JALDATIX.Wpf.UI.Helpers;

public static class BitmapImageHelper
{
    /// <summary>
    /// Loads the whole image at once, so the file is not kept open, and freezes it. A decode width
    /// scales the image down to that many pixels wide while loading; ignoreImageCache reads the
    /// file again even when the same uri was loaded before.
    /// </summary>
    public static BitmapImage BitmapImageFromUri(Uri uri, int? decodePixelWidth = null, bool ignoreImageCache = false)
    {
        var image = new BitmapImage();
        image.BeginInit();
        image.UriSource = uri;
        image.CacheOption = BitmapCacheOption.OnLoad;
        if (ignoreImageCache)
            image.CreateOptions = BitmapCreateOptions.IgnoreImageCache;
        if (decodePixelWidth.HasValue)
            image.DecodePixelWidth = decodePixelWidth.Value;
        image.EndInit();
        image.Freeze();
        return image;
    }
}
