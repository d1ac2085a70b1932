/*
 * Equalises in two stages: PreWorkSync builds one 256-entry lookup per histogram channel from the
 * cumulative counts over r, and each Worker call then maps its own band of rows through those
 * tables. This means lookup must be filled before any Worker runs.
 */
using JALDATIX.IP.ImageLib.Base;
using JALDATIX.IP.ImageLib.Enums;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;

namespace JALDATIX.IP.ImageLib.Filter.Basic
{
	/// <summary>
	/// Spreads the values over 0..255 by their rank: each value v of a channel becomes
	/// round(255 * share of pixels in r with a value up to v). Colour channels are equalised
	/// separately; alpha is kept.
	/// </summary>
	public class HistogramEqualization : PixelFilterSingleSource
	{
		readonly FilterWorkPlace place;
		/// <summary>
		/// One table per channel of the cumulative histogram, indexed by byte value; it is set in
		/// PreWorkSync and only read afterwards.
		/// </summary>
		byte[][] lookup;

		public HistogramEqualization(FilterWorkPlace place)
		{
			this.place = place;
		}

		protected override FilterWorkPlace FilterPlace => place;

		protected override IDictionary<PixelFormat, PixelFormat> PixelFormats { get; } = new Dictionary<PixelFormat, PixelFormat>
		{
			{ PixelFormat.Format8bppIndexed, PixelFormat.Format8bppIndexed },
			{ PixelFormat.Format24bppRgb, PixelFormat.Format24bppRgb },
			{ PixelFormat.Format32bppRgb, PixelFormat.Format32bppRgb },
			{ PixelFormat.Format32bppArgb, PixelFormat.Format32bppArgb },
		};

		protected override void PreWorkSync(Bitmap bitmap, Rectangle r, int coreCnt)
		{
			List<int[]> sumHisto = Imaging.SumHistogram(bitmap, r);
			lookup = new byte[sumHisto.Count][];
			for (int c = 0; c < sumHisto.Count; c++)
			{
				lookup[c] = new byte[256];
				// sumHisto[c][255] is the channel's total count. Example: if 40 of 100 pixels are
				// at or below 10, then 10 maps to round(255 * 40 / 100) = 102.
				for (int v = 0; v < 256; v++)
					lookup[c][v] = (byte)Math.Round(255.0 * sumHisto[c][v] / sumHisto[c][255]);
			}
		}

		protected override unsafe void Worker(IntPtr inPtr, IntPtr outPtr, PixelFormat inPixelFormat, PixelFormat outPixelFormat, int width, int height, int inStride, int inStep, int outStride, int outStep, int coreCnt, int index)
		{
			byte* src = (byte*)inPtr, dst = (byte*)outPtr;
			for (int y = height * index / coreCnt; y < height * (index + 1) / coreCnt; y++)
				for (int x = 0; x < width; x++)
					for (int c = 0; c < inStep; c++)
					{
						byte v = src[y * inStride + x * inStep + c];
						// Channels that have no lookup table are copied unchanged.
						dst[y * outStride + x * outStep + c] = c < lookup.Length ? lookup[c][v] : v;
					}
		}
	}
}
