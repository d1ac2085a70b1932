/*
 * Each Worker call inverts its own band of rows, from height * index / coreCnt up to height *
 * (index + 1) / coreCnt. The output keeps the input format.
 */
using JALDATIX.IP.ImageLib.Base;
using JALDATIX.IP.ImageLib.Enums;
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;

namespace JALDATIX.IP.ImageLib.Filter.Basic
{
	/// <summary>
	/// Replaces every grey or colour value v by 255 - v; alpha is kept.
	/// </summary>
	public class Invert : PixelFilterSingleSource
	{
		readonly FilterWorkPlace place;

		public Invert(FilterWorkPlace place)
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

		protected override unsafe void Worker(IntPtr inPtr, IntPtr outPtr, PixelFormat inPixelFormat, PixelFormat outPixelFormat, int width, int height, int inStride, int inStep, int outStride, int outStep, int coreCnt, int index)
		{
			byte* src = (byte*)inPtr, dst = (byte*)outPtr;
			// Byte 3, the fourth byte of a 32-bit pixel, is copied; 8-bit and 24-bit pixels never
			// reach it. Example: 200 becomes 55, and 255 - v stays within 0..255 for any byte.
			for (int y = height * index / coreCnt; y < height * (index + 1) / coreCnt; y++)
				for (int x = 0; x < width; x++)
					for (int c = 0; c < inStep; c++)
						dst[y * outStride + x * outStep + c] = c == 3 ? src[y * inStride + x * inStep + c] : (byte)(255 - src[y * inStride + x * inStep + c]);
		}
	}
}
