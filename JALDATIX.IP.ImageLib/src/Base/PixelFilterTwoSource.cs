/*
 * Combines two equally sized source bitmaps, writing into the first one or into a new bitmap, as
 * FilterPlace chooses. DoApply rejects size mismatches and any input format missing from
 * PixelFormats. It locks the same rectangle r in both inputs, and in the output when one is
 * created. Worker then receives three pointers, strides and formats. Unlike the single-source
 * bases, this class has no PreWorkSync, PostWorkSync or ThreadBarrier.
 */
using JALDATIX.IP.ImageLib.Enums;
using JALDATIX.IP.ImageLib.InternalUtils;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using JALDATIX.IP.ImageLib.InternalUtils.Parallel;

namespace JALDATIX.IP.ImageLib.Base
{
	public abstract class PixelFilterTwoSource : IFilterTwoSource
	{
		protected abstract FilterWorkPlace FilterPlace { get; }
		protected abstract IDictionary<PixelFormat, PixelFormat> PixelFormats { get; }

		protected abstract void Worker(IntPtr inPtrOne, IntPtr inPtrTwo, IntPtr outPtr, PixelFormat inPixelFormat, PixelFormat inPixelFormatTwo, PixelFormat outPixelFormat, int width, int height, int inStrideOne, int inStepOne, int inStrideTwo, int inStepTwo, int outStride, int outStep, int coreCnt, int index);

		protected virtual bool AllowMultiThreading => true;

		public Bitmap Apply(Bitmap bitmapOne, Bitmap bitmapTwo)
		{
			// Pairing bitmapOne.Width with bitmapTwo.Height still spans the whole image, since
			// DoApply throws unless both sizes match.
			return DoApply(bitmapOne, bitmapTwo, new Rectangle(0, 0, bitmapOne.Width, bitmapTwo.Height), Environment.ProcessorCount);
		}

		public Bitmap Apply(Bitmap bitmapOne, Bitmap bitmapTwo, Rectangle r, int coreCnt)
		{
			return DoApply(bitmapOne, bitmapTwo, r, coreCnt);
		}

		private Bitmap DoApply(Bitmap bitmapOne, Bitmap bitmapTwo, Rectangle r, int coreCnt)
		{
			// Sizes must match exactly, so 640x480 with 640x481 throws even if r fits inside both.
			if (bitmapOne.Size != bitmapTwo.Size)
				throw new ArgumentException(string.Format("Size missmatch. First: {0}, Second: {1}", bitmapOne.Size, bitmapTwo.Size));

			var outSize = bitmapOne.Size;

			PixelFormat inPixelFormatOne = bitmapOne.PixelFormat;
			PixelFormat inPixelFormatTwo = bitmapTwo.PixelFormat;

			if (!PixelFormats.ContainsKey(inPixelFormatOne))
				throw new ArgumentException(string.Format("Unexpected Pixelformat ({0}) for {1}.\nFilter allows {2} as input",
					inPixelFormatOne,
					GetType().FullName,
					PixelFormats.Select(p => p.Key.ToString()).Aggregate((accu, pxformat) => accu + ", " + pxformat)));

			// Each input is checked on its own, and the output format follows only the first
			// input's mapping. The two inputs may therefore differ in format, e.g. Format24bppRgb
			// and Format32bppArgb if both are keys.
			if (!PixelFormats.ContainsKey(inPixelFormatTwo))
				throw new ArgumentException(string.Format("Unexpected Pixelformat ({0}) for {1}.\nFilter allows {2} as input",
					inPixelFormatTwo,
					GetType().FullName,
					PixelFormats.Select(p => p.Key.ToString()).Aggregate((accu, pxformat) => accu + ", " + pxformat)));

			int width = r.Width;
			int height = r.Height;

			// ReSharper disable once PossibleNullReferenceException
			BitmapData inBitmapDataOne = bitmapOne.LockBits(r, ImageLockMode.ReadWrite, bitmapOne.PixelFormat);
			// Passing the same Bitmap as both inputs makes this second LockBits fail, since GDI+
			// refuses to lock a bitmap that is already locked.
			BitmapData inBitmapDataTwo = bitmapTwo.LockBits(r, ImageLockMode.ReadWrite, bitmapTwo.PixelFormat);

			Bitmap outBitmapFiltered = bitmapOne;
			// In InBitmap mode the output aliases the first input's lock, so Worker writes over
			// bitmapOne and that same object is returned.
			BitmapData outBitmapData = inBitmapDataOne;

			if (FilterPlace == FilterWorkPlace.CreateNewBitmap)
			{
				outBitmapFiltered = ImageScheme.CreateBitmap(outSize.Width, outSize.Height, PixelFormats[inPixelFormatOne]);
				outBitmapData = outBitmapFiltered.LockBits(r, ImageLockMode.WriteOnly, outBitmapFiltered.PixelFormat);
			}

			PixelFormat outPixelFormat = outBitmapFiltered.PixelFormat;

			if (AllowMultiThreading)
				SimpleThreadDispatcherFactory.Create().Do(coreCnt, delegate (int index)
				{
					Worker(inBitmapDataOne.Scan0, inBitmapDataTwo.Scan0, outBitmapData.Scan0, inPixelFormatOne, inPixelFormatTwo, outPixelFormat, width, height, inBitmapDataOne.Stride, ImageScheme.PixelformatToStep(inPixelFormatOne), inBitmapDataTwo.Stride, ImageScheme.PixelformatToStep(inPixelFormatTwo), outBitmapData.Stride, ImageScheme.PixelformatToStep(outPixelFormat), coreCnt, index);
				});
			else
				Worker(inBitmapDataOne.Scan0, inBitmapDataTwo.Scan0, outBitmapData.Scan0, inPixelFormatOne, inPixelFormatTwo, outPixelFormat, width, height, inBitmapDataOne.Stride, ImageScheme.PixelformatToStep(inPixelFormatOne), inBitmapDataTwo.Stride, ImageScheme.PixelformatToStep(inPixelFormatTwo), outBitmapData.Stride, ImageScheme.PixelformatToStep(outPixelFormat), 1, 0);

			if (FilterPlace == FilterWorkPlace.CreateNewBitmap)
			{
				// Only a created bitmap is unlocked here; in InBitmap mode outBitmapData is
				// bitmapOne's lock, which is released exactly once below.
				outBitmapFiltered.UnlockBits(outBitmapData);
			}

			bitmapOne.UnlockBits(inBitmapDataOne);
			bitmapTwo.UnlockBits(inBitmapDataTwo);
			return outBitmapFiltered;
		}
	}
}
