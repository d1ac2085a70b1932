/*
 * Produces a new bitmap that has no source image. A subclass's PreWorkSync chooses the output size
 * and pixel format, and Apply creates that bitmap and locks it for writing. It then hands the
 * pixel pointer, stride and format to Worker, either through the dispatcher with coreCnt and a
 * per-index callback, or directly. The bits are unlocked, ThreadBarrier is cleared and
 * PostWorkSync runs before the bitmap is returned.
 */
using JALDATIX.IP.ImageLib.InternalUtils;
using JALDATIX.IP.ImageLib.InternalUtils.Parallel;
using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace JALDATIX.IP.ImageLib.Base
{
	public abstract class PixelFilterCreate
	{
		protected ThreadBarrier ThreadBarrier;

		protected abstract void PreWorkSync(int coreCnt, out Size OutSize, out PixelFormat pixelFormat);
		protected abstract void Worker(IntPtr outPtr, PixelFormat outPixelFormat, int outWidth, int outHeight, int outStride, int outStep, int coreCnt, int index);

		protected virtual bool AllowMultiThreading => true;

		protected virtual void PostWorkSync()
		{
		}

		public Bitmap Apply(int coreCnt)
		{
			PreWorkSync(coreCnt, out var OutSize, out var pixelFormat);
			ThreadBarrier = new ThreadBarrier(coreCnt);

			int outWidth = OutSize.Width;
			int outHeight = OutSize.Height;

			Bitmap outBitmap = ImageScheme.CreateBitmap(outWidth, outHeight, pixelFormat);
			BitmapData outBitmapData = outBitmap.LockBits(new Rectangle(0, 0, outBitmap.Width, outBitmap.Height), ImageLockMode.WriteOnly, outBitmap.PixelFormat);
			PixelFormat outPixelFormat = outBitmap.PixelFormat;

			if (AllowMultiThreading)
				SimpleThreadDispatcherFactory.Create().Do(coreCnt, delegate (int index)
				{
					Worker(outBitmapData.Scan0, outPixelFormat, OutSize.Width, OutSize.Height, outBitmapData.Stride, ImageScheme.PixelformatToStep(outPixelFormat), coreCnt, index);
				});
			else
				Worker(outBitmapData.Scan0, outPixelFormat, OutSize.Width, OutSize.Height, outBitmapData.Stride, ImageScheme.PixelformatToStep(outPixelFormat), 1, 0);

			outBitmap.UnlockBits(outBitmapData);
			ThreadBarrier = null;

			PostWorkSync();

			return outBitmap;
		}
	}
}
