using JALDATIX.IP.ImageLib.Base;
using JALDATIX.IP.ImageLib.Enums;
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;

namespace JALDATIX.IP.ImageLib.Filter.Color
{
	/// <summary>
	/// Replaces colours by distance to a reference colour: a pixel matches when each of its R, G, B
	/// (H, S, V on an HSV image) lies within the given tolerance of the reference. With
	/// changeMatching the matching pixels get the new colour, otherwise the ones that do not match;
	/// the others keep theirs.
	/// </summary>
	public class ChangeColor : PixelFilterSingleSource
	{
		readonly FilterWorkPlace place;
		readonly int r, g, b, tolR, tolG, tolB;
		readonly byte newR, newG, newB;
		readonly bool changeMatching;

		public ChangeColor(FilterWorkPlace place, int r, int g, int b, int newR, int newG, int newB, int tolR, int tolG, int tolB, bool changeMatching)
		{
			this.place = place;
			this.r = r;
			this.g = g;
			this.b = b;
			this.newR = (byte)newR;
			this.newG = (byte)newG;
			this.newB = (byte)newB;
			this.tolR = tolR;
			this.tolG = tolG;
			this.tolB = tolB;
			this.changeMatching = changeMatching;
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
					bool matches = Math.Abs(i[2] - r) <= tolR && Math.Abs(i[1] - g) <= tolG && Math.Abs(i[0] - b) <= tolB;
					for (int c = 0; c < inStep; c++)
						o[c] = i[c];
					if (matches == changeMatching)
					{
						o[2] = newR;
						o[1] = newG;
						o[0] = newB;
					}
				}
		}
	}
}
