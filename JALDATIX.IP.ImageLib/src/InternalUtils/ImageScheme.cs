using System.Drawing;
using System.Drawing.Imaging;

namespace JALDATIX.IP.ImageLib.InternalUtils
{
	/// <summary>
	/// Bitmap creation and bytes per pixel for the filter bases, the same as in Imaging.
	/// </summary>
	internal static class ImageScheme
	{
		internal static Bitmap CreateBitmap(int width, int height, PixelFormat pixelFormat) => Imaging.CreateBitmap(width, height, pixelFormat);

		internal static int PixelformatToStep(PixelFormat pixelFormat) => Imaging.PixelformatToStep(pixelFormat);
	}
}
