/*
 * Copies a fixed-size rectangle of the source into a new image of that size, in the same pixel
 * format. PreWorkSync only sets the output size. Each worker copies its band of output rows byte
 * by byte, starting output row row at source row row + y and byte x * inStep.
 */
using JALDATIX.IP.ImageLib.Base;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;

namespace JALDATIX.IP.ImageLib.Filter.Transform
{
	/// <summary>
	/// Cuts the width x height section at (x, y) out of the image. The pixel format is kept.
	/// </summary>
	public class Section : PixelFilterTransform
	{
		readonly int x, y, width, height;

		public Section(int x, int y, int width, int height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}

		protected override IDictionary<PixelFormat, PixelFormat> PixelFormats { get; } = new Dictionary<PixelFormat, PixelFormat>
		{
			{ PixelFormat.Format8bppIndexed, PixelFormat.Format8bppIndexed },
			{ PixelFormat.Format24bppRgb, PixelFormat.Format24bppRgb },
			{ PixelFormat.Format32bppRgb, PixelFormat.Format32bppRgb },
			{ PixelFormat.Format32bppArgb, PixelFormat.Format32bppArgb },
		};

		protected override void PreWorkSync(Bitmap bitmap, Rectangle r, int coreCnt, out Size OutSize)
		{
			// The output is width x height, whatever the size of the source rectangle r.
			OutSize = new Size(width, height);
		}

		protected override unsafe void Worker(IntPtr inPtr, IntPtr outPtr, PixelFormat inPixelFormat, PixelFormat outPixelFormat, int inWidth, int inHeight, int outWidth, int outHeight, int inStride, int inStep, int outStride, int outStep, int coreCnt, int index)
		{
			byte* src = (byte*)inPtr, dst = (byte*)outPtr;
			// Input and output share one format, so a row of outWidth * outStep bytes is copied as
			// is, alpha included; x = 10 in 24-bit RGB starts at byte 30 of the row.
			for (int row = outHeight * index / coreCnt; row < outHeight * (index + 1) / coreCnt; row++)
				for (int b = 0; b < outWidth * outStep; b++)
					dst[row * outStride + b] = src[(row + y) * inStride + x * inStep + b];
		}
	}
}
