using JALDATIX.IP.ImageLib.Base;
using JALDATIX.IP.ImageLib.Enums;
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;

namespace JALDATIX.IP.ImageLib.Filter.Color
{
	/// <summary>
	/// Converts colour pixels to HSV, each scaled to 0..255, stored where R, G and B were: H in
	/// byte 2 (Color.R), S in byte 1 (Color.G), V in byte 0 (Color.B). Greys get hue 0; alpha is
	/// kept.
	/// </summary>
	public class RGBtoHSV : PixelFilterSingleSource
	{
		readonly FilterWorkPlace place;

		public RGBtoHSV(FilterWorkPlace place)
		{
			this.place = place;
		}

		protected override FilterWorkPlace FilterPlace => place;

		protected override IDictionary<PixelFormat, PixelFormat> PixelFormats { get; } = new Dictionary<PixelFormat, PixelFormat>
		{
			{ PixelFormat.Format24bppRgb, PixelFormat.Format24bppRgb },
			{ PixelFormat.Format32bppRgb, PixelFormat.Format32bppRgb },
			{ PixelFormat.Format32bppArgb, PixelFormat.Format32bppArgb },
		};

		protected override unsafe void Worker(IntPtr inPtr, IntPtr outPtr, PixelFormat inPixelFormat, PixelFormat outPixelFormat, int width, int height, int inStride, int inStep, int outStride, int outStep, int coreCnt, int index)
		{
			byte* src = (byte*)inPtr, dst = (byte*)outPtr;
			for (int y = height * index / coreCnt; y < height * (index + 1) / coreCnt; y++)
				for (int x = 0; x < width; x++)
				{
					byte* i = src + y * inStride + x * inStep, o = dst + y * outStride + x * outStep;
					int b = i[0], g = i[1], r = i[2];
					int max = Math.Max(r, Math.Max(g, b)), min = Math.Min(r, Math.Min(g, b));
					double d = max - min, h = 0;
					// Six sectors of 255 / 6 = 42.5 each: red at 0, green at 85, blue at 170.
					if (d > 0)
						h = max == r ? (g - b) / d : max == g ? 2 + (b - r) / d : 4 + (r - g) / d;
					if (inStep == 4)
						o[3] = i[3];
					o[2] = (byte)(Math.Round(h * 42.5 + 255) % 255);
					o[1] = max == 0 ? (byte)0 : (byte)Math.Round(255 * d / max);
					o[0] = (byte)max;
				}
		}
	}
}
