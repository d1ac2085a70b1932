/*
 * The constructor fixes three channel weights, and each Worker call uses them to mix its band of
 * rows into a newly created 8-bit bitmap.
 */
using JALDATIX.IP.ImageLib.Base;
using JALDATIX.IP.ImageLib.Enums;
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;

namespace JALDATIX.IP.ImageLib.Filter.Color
{
	/// <summary>
	/// New 8-bit grey image mixed from R, G and B: ByMean weighs them equally, ByNatural with the
	/// luma weights 0.299, 0.587, 0.114. An 8-bit input is copied.
	/// </summary>
	public class GrayScaleByColorMix : PixelFilterSingleSource
	{
		readonly double wR, wG, wB;

		public GrayScaleByColorMix(ColorToGrayScaleMode mode)
		{
			// Every mode other than ByMean gets the luma weights.
			if (mode == ColorToGrayScaleMode.ByMean)
				wR = wG = wB = 1 / 3.0;
			else
			{
				// Both sets of weights sum to 1, so the mixed value stays within 0..255 before the
				// byte cast.
				wR = 0.299;
				wG = 0.587;
				wB = 0.114;
			}
		}

		protected override FilterWorkPlace FilterPlace => FilterWorkPlace.CreateNewBitmap;

		protected override IDictionary<PixelFormat, PixelFormat> PixelFormats { get; } = new Dictionary<PixelFormat, PixelFormat>
		{
			{ PixelFormat.Format8bppIndexed, PixelFormat.Format8bppIndexed },
			{ PixelFormat.Format24bppRgb, PixelFormat.Format8bppIndexed },
			{ PixelFormat.Format32bppRgb, PixelFormat.Format8bppIndexed },
			{ PixelFormat.Format32bppArgb, PixelFormat.Format8bppIndexed },
		};

		protected override unsafe void Worker(IntPtr inPtr, IntPtr outPtr, PixelFormat inPixelFormat, PixelFormat outPixelFormat, int width, int height, int inStride, int inStep, int outStride, int outStep, int coreCnt, int index)
		{
			byte* src = (byte*)inPtr, dst = (byte*)outPtr;
			for (int y = height * index / coreCnt; y < height * (index + 1) / coreCnt; y++)
				for (int x = 0; x < width; x++)
				{
					byte* p = src + y * inStride + x * inStep;
					// Byte 2 is red and byte 0 is blue. Example with R 200, G 100, B 50: luma
					// gives 59.8 + 58.7 + 5.7 = 124.2, so 124; ByMean gives 350 / 3 = 116.7, so
					// 117.
					dst[y * outStride + x * outStep] = inStep == 1 ? *p : (byte)Math.Round(wR * p[2] + wG * p[1] + wB * p[0]);
				}
		}
	}
}
