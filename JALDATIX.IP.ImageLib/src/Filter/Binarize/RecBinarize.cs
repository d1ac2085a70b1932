using JALDATIX.IP.ImageLib.Base;
using JALDATIX.IP.ImageLib.Enums;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;

namespace JALDATIX.IP.ImageLib.Filter.Binarize
{
	/// <summary>
	/// Binarises an 8-bit grey image at a threshold found recursively from the start value: the
	/// next threshold is the midpoint of the means below and at or above the current one, until it
	/// moves by at most 1. Values below it become 0, all others 255.
	/// </summary>
	public class RecBinarize : PixelFilterSingleSource
	{
		readonly FilterWorkPlace place;
		readonly int startTreshold;
		int treshold;

		public RecBinarize(FilterWorkPlace place, int startTreshold)
		{
			this.place = place;
			this.startTreshold = startTreshold;
		}

		protected override FilterWorkPlace FilterPlace => place;

		protected override IDictionary<PixelFormat, PixelFormat> PixelFormats { get; } = new Dictionary<PixelFormat, PixelFormat>
		{
			{ PixelFormat.Format8bppIndexed, PixelFormat.Format8bppIndexed },
		};

		protected override void PreWorkSync(Bitmap bitmap, Rectangle r, int coreCnt)
		{
			treshold = FindTreshold(Imaging.Histogram(bitmap, r)[0], startTreshold);
		}

		/// <summary>
		/// An empty class counts with the current threshold as its mean.
		/// </summary>
		static int FindTreshold(int[] histo, int treshold)
		{
			double lowSum = 0, lowCnt = 0, highSum = 0, highCnt = 0;
			for (int v = 0; v < 256; v++)
			{
				if (v < treshold) { lowSum += (double)v * histo[v]; lowCnt += histo[v]; }
				else { highSum += (double)v * histo[v]; highCnt += histo[v]; }
			}
			int next = (int)Math.Round(((lowCnt == 0 ? treshold : lowSum / lowCnt) + (highCnt == 0 ? treshold : highSum / highCnt)) / 2);
			return Math.Abs(next - treshold) <= 1 ? next : FindTreshold(histo, next);
		}

		protected override unsafe void Worker(IntPtr inPtr, IntPtr outPtr, PixelFormat inPixelFormat, PixelFormat outPixelFormat, int width, int height, int inStride, int inStep, int outStride, int outStep, int coreCnt, int index)
		{
			byte* src = (byte*)inPtr, dst = (byte*)outPtr;
			for (int y = height * index / coreCnt; y < height * (index + 1) / coreCnt; y++)
				for (int x = 0; x < width; x++)
					dst[y * outStride + x * outStep] = src[y * inStride + x * inStep] < treshold ? (byte)0 : (byte)255;
		}
	}
}
