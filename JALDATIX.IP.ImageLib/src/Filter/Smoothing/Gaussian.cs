/*
 * Blurs every channel of the image, alpha included, into a new bitmap. PreWorkSync allocates two
 * full-size buffers that all workers share. Each worker then calls Convolution.Smooth once per
 * channel in step with the others and writes its own band of rows. PostWorkSync drops the buffers.
 */
using JALDATIX.IP.ImageLib.Base;
using JALDATIX.IP.ImageLib.Enums;
using JALDATIX.IP.ImageLib.InternalUtils;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;

namespace JALDATIX.IP.ImageLib.Filter.Smoothing
{
	/// <summary>
	/// Gaussian blur into a new bitmap, every channel alike: the kernel reaches radius pixels to
	/// each side with sigma = radius / 3. Borders repeat the edge pixel.
	/// </summary>
	public class Gaussian : PixelFilterSingleSource
	{
		readonly int radius;
		/// <summary>
		/// Scratch and output of Convolution.Smooth, width * height doubles each, shared by all
		/// workers and reused for every channel.
		/// </summary>
		double[] tmp, result;

		public Gaussian(int radius)
		{
			this.radius = radius;
		}

		/// <summary> The weights along each axis; null takes the plain mean. </summary>
		protected virtual double[] Kernel => Convolution.GaussianKernel(radius);

		protected override FilterWorkPlace FilterPlace => FilterWorkPlace.CreateNewBitmap;

		protected override IDictionary<PixelFormat, PixelFormat> PixelFormats { get; } = new Dictionary<PixelFormat, PixelFormat>
		{
			{ PixelFormat.Format8bppIndexed, PixelFormat.Format8bppIndexed },
			{ PixelFormat.Format24bppRgb, PixelFormat.Format24bppRgb },
			{ PixelFormat.Format32bppRgb, PixelFormat.Format32bppRgb },
			{ PixelFormat.Format32bppArgb, PixelFormat.Format32bppArgb },
		};

		protected override void PreWorkSync(Bitmap bitmap, Rectangle r, int coreCnt)
		{
			tmp = new double[r.Width * r.Height];
			result = new double[r.Width * r.Height];
		}

		protected override void PostWorkSync()
		{
			tmp = result = null;
		}

		protected override unsafe void Worker(IntPtr inPtr, IntPtr outPtr, PixelFormat inPixelFormat, PixelFormat outPixelFormat, int width, int height, int inStride, int inStep, int outStride, int outStep, int coreCnt, int index)
		{
			byte* dst = (byte*)outPtr;
			// A subclass may return other weights or null; with radius 3 the default has 7 weights
			// and sigma 1.
			double[] kernel = Kernel;
			for (int c = 0; c < inStep; c++)
			{
				// Every worker must reach this call for each channel, because Smooth waits at the
				// barrier; on return, result holds the whole blurred channel.
				Convolution.Smooth((byte*)inPtr, inStride, inStep, c, null, width, height, radius, kernel, tmp, result, ThreadBarrier, coreCnt, index);
				// Each worker writes only its band of rows; height 100 with 3 workers gives rows
				// 0-32, 33-65 and 66-99. The weights sum to 1, so adding 0.5 and truncating rounds
				// within 0..255.
				for (int y = height * index / coreCnt; y < height * (index + 1) / coreCnt; y++)
					for (int x = 0; x < width; x++)
						dst[y * outStride + x * outStep + c] = (byte)(result[y * width + x] + 0.5);
			}
		}
	}
}
