using JALDATIX.IP.ImageLib.Base;
using JALDATIX.IP.ImageLib.Enums;
using JALDATIX.IP.ImageLib.InternalUtils;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;

namespace JALDATIX.IP.ImageLib.Filter.Background
{
	/// <summary>
	/// Background correction of an 8-bit grey image. The background B is a Gaussian blur with the
	/// given sigma (three box means in a row, which come close to it), so features well below
	/// sigma stay and the lighting goes. Every pixel is brought to the background level at the
	/// reference point (x, y), by in - B + B(x, y) or, with divide, by in * B(x, y) / B; the
	/// corrected value is multiplied by factor, offset is added and the sum clipped to 0..255.
	/// </summary>
	public class GaussianBack : PixelFilterSingleSource
	{
		readonly FilterWorkPlace place;
		readonly int x, y, offset, boxRadius;
		readonly double factor;
		readonly bool divide;
		double[] tmp, result;
		int refIndex;

		public GaussianBack(FilterWorkPlace place, int x, int y, int sigma, double factor, int offset, bool divide)
		{
			this.place = place;
			this.x = x;
			this.y = y;
			this.factor = factor;
			this.offset = offset;
			this.divide = divide;
			// Three boxes of width w give the variance 3 * (w² - 1) / 12, which is sigma² for
			// w = sqrt(4 * sigma² + 1).
			boxRadius = (int)Math.Round((Math.Sqrt(4.0 * sigma * sigma + 1) - 1) / 2);
		}

		protected override FilterWorkPlace FilterPlace => place;

		protected override IDictionary<PixelFormat, PixelFormat> PixelFormats { get; } = new Dictionary<PixelFormat, PixelFormat>
		{
			{ PixelFormat.Format8bppIndexed, PixelFormat.Format8bppIndexed },
		};

		protected override void PreWorkSync(Bitmap bitmap, Rectangle r, int coreCnt)
		{
			tmp = new double[r.Width * r.Height];
			result = new double[r.Width * r.Height];
			refIndex = (y - r.Y) * r.Width + (x - r.X);
		}

		protected override void PostWorkSync()
		{
			tmp = result = null;
		}

		protected override unsafe void Worker(IntPtr inPtr, IntPtr outPtr, PixelFormat inPixelFormat, PixelFormat outPixelFormat, int width, int height, int inStride, int inStep, int outStride, int outStep, int coreCnt, int index)
		{
			byte* src = (byte*)inPtr, dst = (byte*)outPtr;
			for (int pass = 0; pass < 3; pass++)
				Convolution.Smooth(src, inStride, inStep, 0, pass == 0 ? null : result, width, height, boxRadius, null, tmp, result, ThreadBarrier, coreCnt, index);
			double reference = result[refIndex];
			for (int py = height * index / coreCnt; py < height * (index + 1) / coreCnt; py++)
				for (int px = 0; px < width; px++)
				{
					double value = src[py * inStride + px * inStep], back = result[py * width + px];
					value = divide ? value * reference / Math.Max(back, 1) : value - back + reference;
					dst[py * outStride + px * outStep] = (byte)Math.Max(0, Math.Min(255, Math.Round(factor * value + offset)));
				}
		}
	}
}
