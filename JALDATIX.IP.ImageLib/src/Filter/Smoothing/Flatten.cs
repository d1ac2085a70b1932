using JALDATIX.IP.ImageLib.Base;
using JALDATIX.IP.ImageLib.Enums;
using JALDATIX.IP.ImageLib.InternalUtils;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;

namespace JALDATIX.IP.ImageLib.Filter.Smoothing
{
	/// <summary>
	/// Evens out uneven lighting into a new bitmap: from each value it subtracts the mean of the
	/// size x size square around it (the background) and adds level, clipped to 0..255. Features
	/// smaller than the square keep their contrast; the background lands at level.
	/// </summary>
	public class Flatten : PixelFilterSingleSource
	{
		readonly int size, level;
		double[] tmp, result;

		public Flatten(int size, int level)
		{
			this.size = size;
			this.level = level;
		}

		protected override FilterWorkPlace FilterPlace => FilterWorkPlace.CreateNewBitmap;

		protected override IDictionary<PixelFormat, PixelFormat> PixelFormats { get; } = new Dictionary<PixelFormat, PixelFormat>
		{
			{ PixelFormat.Format8bppIndexed, PixelFormat.Format8bppIndexed },
			{ PixelFormat.Format24bppRgb, PixelFormat.Format24bppRgb },
			{ PixelFormat.Format32bppRgb, PixelFormat.Format32bppRgb },
			{ PixelFormat.Format32bppArgb, PixelFormat.Format32bppArgb },
		};

		protected override void PreWorkSync(Bitmap bitmap, Rectangle r, int coreCnt)
		{
			tmp = new double[r.Width * r.Height];
			result = new double[r.Width * r.Height];
		}

		protected override void PostWorkSync()
		{
			tmp = result = null;
		}

		protected override unsafe void Worker(IntPtr inPtr, IntPtr outPtr, PixelFormat inPixelFormat, PixelFormat outPixelFormat, int width, int height, int inStride, int inStep, int outStride, int outStep, int coreCnt, int index)
		{
			byte* src = (byte*)inPtr, dst = (byte*)outPtr;
			for (int c = 0; c < Math.Min(inStep, 3); c++)
			{
				Convolution.Smooth(src, inStride, inStep, c, null, width, height, size / 2, null, tmp, result, ThreadBarrier, coreCnt, index);
				for (int y = height * index / coreCnt; y < height * (index + 1) / coreCnt; y++)
					for (int x = 0; x < width; x++)
						dst[y * outStride + x * outStep + c] = (byte)Math.Max(0, Math.Min(255, Math.Round(src[y * inStride + x * inStep + c] - result[y * width + x] + level)));
			}
			if (inStep == 4)
				for (int y = height * index / coreCnt; y < height * (index + 1) / coreCnt; y++)
					for (int x = 0; x < width; x++)
						dst[y * outStride + x * outStep + 3] = src[y * inStride + x * inStep + 3];
		}
	}
}
