/*
 * Runs a pixel filter over a rectangle of one source bitmap, either in place or into a new bitmap,
 * as FilterPlace chooses. DoApply checks the input format against PixelFormats, calls PreWorkSync,
 * creates ThreadBarrier, locks the rectangle and passes input and output pointers to Worker. When
 * working in place, both pointers and strides come from the same lock. Afterwards it unlocks,
 * clears ThreadBarrier and calls PostWorkSync, so subclasses can use ThreadBarrier only between
 * those two hooks.
 */
using JALDATIX.IP.ImageLib.Enums;
using JALDATIX.IP.ImageLib.InternalUtils;
using JALDATIX.IP.ImageLib.InternalUtils.Parallel;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;

namespace JALDATIX.IP.ImageLib.Base
{
	public abstract class PixelFilterSingleSource : IFilterSingleSource
	{
		protected ThreadBarrier ThreadBarrier = null;

		protected abstract FilterWorkPlace FilterPlace { get; }
		/// <summary>
		/// Maps each accepted input format to an output format; the mapped value is used only when
		/// a new bitmap is created.
		/// </summary>
		protected abstract IDictionary<PixelFormat, PixelFormat> PixelFormats { get; }

		protected abstract void Worker(IntPtr inPtr, IntPtr outPtr, PixelFormat inPixelFormat, PixelFormat outPixelFormat, int width, int height, int inStride, int inStep, int outStride, int outStep, int coreCnt, int index);

		protected virtual bool AllowMultiThreading => true;

		public Bitmap Apply(Bitmap bitmap)
		{
			return DoApply(bitmap, new Rectangle(0, 0, bitmap.Width, bitmap.Height), Environment.ProcessorCount);
		}

		public Bitmap Apply(Bitmap bitmap, Rectangle r, int coreCnt)
		{
			return DoApply(bitmap, r, coreCnt);
		}

		protected virtual void PreWorkSync(Bitmap bitmap, Rectangle r, int coreCnt) { }
		protected virtual void PostWorkSync() { }

		private Bitmap DoApply(Bitmap bitmap, Rectangle r, int coreCnt)
		{
			// If PixelFormats is empty, Aggregate without a seed throws InvalidOperationException
			// while building this message; otherwise the keys are joined, e.g. "Format24bppRgb,
			// Format32bppArgb".
			if (!PixelFormats.ContainsKey(bitmap.PixelFormat))
				throw new ArgumentException(string.Format("Unexpected Pixelformat ({0}) for {1}.\nFilter allows {2} as input",
					bitmap.PixelFormat,
					GetType().FullName,
					PixelFormats.Select(p => p.Key.ToString()).Aggregate((accu, pxformat) => accu + ", " + pxformat)));

			PreWorkSync(bitmap, r, coreCnt);
			ThreadBarrier = new ThreadBarrier(coreCnt);

			int width = r.Width;
			int height = r.Height;
			BitmapData inBitmapData = bitmap.LockBits(r, ImageLockMode.ReadWrite, bitmap.PixelFormat);

			Bitmap outBitmapFiltered = bitmap;
			BitmapData outBitmapData = inBitmapData;

			if (FilterPlace == FilterWorkPlace.CreateNewBitmap)
			{
				// The new bitmap has the source's full size but only rectangle r is locked, so
				// Worker's output offsets line up with the input's; width and height passed to
				// Worker are r's, not the bitmap's.
				outBitmapFiltered = ImageScheme.CreateBitmap(bitmap.Width, bitmap.Height, PixelFormats[bitmap.PixelFormat]);
				outBitmapData = outBitmapFiltered.LockBits(r, ImageLockMode.WriteOnly, outBitmapFiltered.PixelFormat);
			}

			PixelFormat inPixelFormat = bitmap.PixelFormat;
			PixelFormat outPixelFormat = outBitmapFiltered.PixelFormat;

			if (AllowMultiThreading)
				SimpleThreadDispatcherFactory.Create().Do(coreCnt, delegate (int index)
				{
					Worker(inBitmapData.Scan0, outBitmapData.Scan0, inPixelFormat, outPixelFormat, width, height, inBitmapData.Stride, ImageScheme.PixelformatToStep(inPixelFormat), outBitmapData.Stride, ImageScheme.PixelformatToStep(outPixelFormat), coreCnt, index);
				});
			else
				Worker(inBitmapData.Scan0, outBitmapData.Scan0, inPixelFormat, outPixelFormat, width, height, inBitmapData.Stride, ImageScheme.PixelformatToStep(inPixelFormat), outBitmapData.Stride, ImageScheme.PixelformatToStep(outPixelFormat), 1, 0);

			if (FilterPlace == FilterWorkPlace.CreateNewBitmap)
			{
				outBitmapFiltered.UnlockBits(outBitmapData);
			}

			bitmap.UnlockBits(inBitmapData);
			ThreadBarrier = null;

			PostWorkSync();
			return outBitmapFiltered;
		}
	}
}
