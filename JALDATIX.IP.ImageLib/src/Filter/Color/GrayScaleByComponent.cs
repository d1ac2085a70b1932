using JALDATIX.IP.ImageLib.Base;
using JALDATIX.IP.ImageLib.Enums;
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;

namespace JALDATIX.IP.ImageLib.Filter.Color
{
	/// <summary>
	/// New 8-bit grey image holding one byte of each colour pixel: Blue (V of an HSV image) is byte
	/// 0, Green (S) byte 1, Red (H) byte 2.
	/// </summary>
	public class GrayScaleByComponent : PixelFilterSingleSource
	{
		readonly ColorComponent component;

		public GrayScaleByComponent(ColorComponent component)
		{
			this.component = component;
		}

		protected override FilterWorkPlace FilterPlace => FilterWorkPlace.CreateNewBitmap;

		protected override IDictionary<PixelFormat, PixelFormat> PixelFormats { get; } = new Dictionary<PixelFormat, PixelFormat>
		{
			{ PixelFormat.Format24bppRgb, PixelFormat.Format8bppIndexed },
			{ PixelFormat.Format32bppRgb, PixelFormat.Format8bppIndexed },
			{ PixelFormat.Format32bppArgb, PixelFormat.Format8bppIndexed },
		};

		protected override unsafe void Worker(IntPtr inPtr, IntPtr outPtr, PixelFormat inPixelFormat, PixelFormat outPixelFormat, int width, int height, int inStride, int inStep, int outStride, int outStep, int coreCnt, int index)
		{
			byte* src = (byte*)inPtr + (int)component, dst = (byte*)outPtr;
			for (int y = height * index / coreCnt; y < height * (index + 1) / coreCnt; y++)
				for (int x = 0; x < width; x++)
					dst[y * outStride + x * outStep] = src[y * inStride + x * inStep];
		}
	}
}
