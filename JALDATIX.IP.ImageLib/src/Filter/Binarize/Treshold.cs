/*
 * Thresholds with a fixed value in a single pass: each Worker call handles its band of rows and
 * writes 0 or 255 at the same position in the 8-bit output.
 */
using JALDATIX.IP.ImageLib.Base;
using JALDATIX.IP.ImageLib.Enums;
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;

namespace JALDATIX.IP.ImageLib.Filter.Binarize
{
	/// <summary>
	/// Binarises an 8-bit grey image: values below the threshold become 0, all others 255.
	/// </summary>
	public class Treshold : PixelFilterSingleSource
	{
		/// <summary>
		/// Because it is a byte, the threshold lies in 0..255, and a threshold of 0 turns every
		/// pixel to 255.
		/// </summary>
		readonly byte treshold;
		readonly FilterWorkPlace place;

		public Treshold(byte treshold, FilterWorkPlace place)
		{
			this.treshold = treshold;
			this.place = place;
		}

		protected override FilterWorkPlace FilterPlace => place;

		protected override IDictionary<PixelFormat, PixelFormat> PixelFormats { get; } = new Dictionary<PixelFormat, PixelFormat>
		{
			{ PixelFormat.Format8bppIndexed, PixelFormat.Format8bppIndexed },
		};

		protected override unsafe void Worker(IntPtr inPtr, IntPtr outPtr, PixelFormat inPixelFormat, PixelFormat outPixelFormat, int width, int height, int inStride, int inStep, int outStride, int outStep, int coreCnt, int index)
		{
			byte* src = (byte*)inPtr, dst = (byte*)outPtr;
			// Example with threshold 128: 127 becomes 0 and 128 becomes 255.
			for (int y = height * index / coreCnt; y < height * (index + 1) / coreCnt; y++)
				for (int x = 0; x < width; x++)
					dst[y * outStride + x * outStep] = src[y * inStride + x * inStep] < treshold ? (byte)0 : (byte)255;
		}
	}
}
