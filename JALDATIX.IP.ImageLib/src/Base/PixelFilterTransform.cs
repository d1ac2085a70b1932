/*
 * Runs a filter whose output size may differ from its input, always writing into a newly created
 * bitmap. PreWorkSync reports the output size, by default the whole source bitmap's size rather
 * than the rectangle's. DoApply locks rectangle r of the source and the whole output, and Worker
 * receives both sets of dimensions, strides and pointers. Unlocking, clearing ThreadBarrier and
 * PostWorkSync follow the Worker call in that order.
 */
using JALDATIX.IP.ImageLib.InternalUtils;
using JALDATIX.IP.ImageLib.InternalUtils.Parallel;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;

namespace JALDATIX.IP.ImageLib.Base
{
	public abstract class PixelFilterTransform : IFilterSingleSource
	{
		protected ThreadBarrier ThreadBarrier;

		protected abstract IDictionary<PixelFormat, PixelFormat> PixelFormats { get; }

		protected abstract void Worker(IntPtr inPtr, IntPtr outPtr, PixelFormat inPixelFormat, PixelFormat outPixelFormat, int inWidth, int inHeight, int outWidth, int outHeight, int inStride, int inStep, int outStride, int outStep, int coreCnt, int index);

		protected virtual bool AllowMultiThreading => true;

		public Bitmap Apply(Bitmap bitmap)
		{
			return DoApply(bitmap, new Rectangle(0, 0, bitmap.Width, bitmap.Height), Environment.ProcessorCount);
		}

		public ArrayImage ApplyAI(ArrayImage arrayImg)
		{
			// Round-trips through Bitmap: the ArrayImage is converted, filtered over its full size
			// with Environment.ProcessorCount cores, and the result is wrapped again.
			return new ArrayImage(Apply(arrayImg.ToBitmap()));
		}

		public Bitmap Apply(Bitmap bitmap, Rectangle r, int coreCnt)
		{
			return DoApply(bitmap, r, coreCnt);
		}

		/// <summary>
		/// The default keeps the full bitmap size even when r is smaller; for example, a 100x50
		/// rectangle of a 640x480 source yields a 640x480 output.
		/// </summary>
		protected virtual void PreWorkSync(Bitmap bitmap, Rectangle r, int coreCnt, out Size OutSize) { OutSize = bitmap.Size; }
		protected virtual void PostWorkSync() { }

		private Bitmap DoApply(Bitmap bitmap, Rectangle r, int coreCnt)
		{
			Size OutSize;
			if (!PixelFormats.ContainsKey(bitmap.PixelFormat))
				throw new ArgumentException(string.Format("Unexpected Pixelformat ({0}) for {1}.\nFilter allows {2} as input",
					bitmap.PixelFormat,
					GetType().FullName,
					PixelFormats.Select(p => p.Key.ToString()).Aggregate((accu, pxformat) => accu + ", " + pxformat)));

			PreWorkSync(bitmap, r, coreCnt, out OutSize);

			ThreadBarrier = new ThreadBarrier(coreCnt);

			var inWidth = r.Width;
			var inHeight = r.Height;

			// ReSharper disable once PossibleNullReferenceException
			BitmapData inBitmapData = bitmap.LockBits(r, ImageLockMode.ReadWrite, bitmap.PixelFormat);

			// The output format comes from PixelFormats for the input format; the output is locked
			// whole, while the input lock covers only r.
			Bitmap outBitmapFiltered = ImageScheme.CreateBitmap(OutSize.Width, OutSize.Height, PixelFormats[bitmap.PixelFormat]);
			BitmapData outBitmapData = outBitmapFiltered.LockBits(new Rectangle(0, 0, outBitmapFiltered.Width, outBitmapFiltered.Height), ImageLockMode.WriteOnly, outBitmapFiltered.PixelFormat);

			PixelFormat inPixelFormat = bitmap.PixelFormat;
			PixelFormat outPixelFormat = outBitmapFiltered.PixelFormat;

			if (AllowMultiThreading)
				SimpleThreadDispatcherFactory.Create().Do(coreCnt, delegate (int index)
				{
					Worker(inBitmapData.Scan0, outBitmapData.Scan0, inPixelFormat, outPixelFormat, inWidth, inHeight, OutSize.Width, OutSize.Height, inBitmapData.Stride, ImageScheme.PixelformatToStep(inPixelFormat), outBitmapData.Stride, ImageScheme.PixelformatToStep(outPixelFormat), coreCnt, index);
				});
			else
				Worker(inBitmapData.Scan0, outBitmapData.Scan0, inPixelFormat, outPixelFormat, inWidth, inHeight, OutSize.Width, OutSize.Height, inBitmapData.Stride, ImageScheme.PixelformatToStep(inPixelFormat), outBitmapData.Stride, ImageScheme.PixelformatToStep(outPixelFormat), 1, 0);

			// No try/finally wraps the Worker call, so an exception from Worker leaves both
			// bitmaps locked, ThreadBarrier set and PostWorkSync skipped.
			outBitmapFiltered.UnlockBits(outBitmapData);
			bitmap.UnlockBits(inBitmapData);
			ThreadBarrier = null;
			PostWorkSync();
			return outBitmapFiltered;
		}
	}
}
