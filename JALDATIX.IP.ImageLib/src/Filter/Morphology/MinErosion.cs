/*
 * Erodes separably: each Worker call takes row minima of its band into the shared tmp buffer, all
 * calls meet at ThreadBarrier, and each then takes column minima of tmp for its band. PreWorkSync
 * allocates tmp for the whole rectangle and PostWorkSync releases it.
 */
using JALDATIX.IP.ImageLib.Base;
using JALDATIX.IP.ImageLib.Enums;
using JALDATIX.IP.ImageLib.InternalUtils;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;

namespace JALDATIX.IP.ImageLib.Filter.Morphology
{
	/// <summary>
	/// Grey erosion into a new bitmap: every value becomes the minimum of the
	/// (2 * radius + 1)² square around it, each channel alone, so dark areas grow by radius pixels.
	/// </summary>
	public class MinErosion : PixelFilterSingleSource
	{
		readonly int radius;
		/// <summary>
		/// Row minima packed without stride padding, indexed by (y * width + x) * inStep + c.
		/// </summary>
		byte[] tmp;

		public MinErosion(int radius)
		{
			this.radius = radius;
		}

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
			tmp = new byte[r.Width * r.Height * Imaging.PixelformatToStep(bitmap.PixelFormat)];
		}

		protected override void PostWorkSync()
		{
			tmp = null;
		}

		protected override unsafe void Worker(IntPtr inPtr, IntPtr outPtr, PixelFormat inPixelFormat, PixelFormat outPixelFormat, int width, int height, int inStride, int inStep, int outStride, int outStep, int coreCnt, int index)
		{
			byte* src = (byte*)inPtr, dst = (byte*)outPtr;
			int y0 = height * index / coreCnt, y1 = height * (index + 1) / coreCnt;
			// Minimum along the rows into tmp, then, once all rows are done, along the columns.
			for (int y = y0; y < y1; y++)
				for (int x = 0; x < width; x++)
					for (int c = 0; c < inStep; c++)
					{
						byte min = 255;
						// The window is clipped at the image edges, so border pixels take the
						// minimum of fewer neighbours. Because x itself is always inside the
						// window, 255 remains only if every value is 255. Example with radius 1
						// and row 5 9 3: the minima are 5 3 3.
						for (int k = Math.Max(0, x - radius); k <= Math.Min(width - 1, x + radius); k++)
							min = Math.Min(min, src[y * inStride + k * inStep + c]);
						tmp[(y * width + x) * inStep + c] = min;
					}
			// The column pass reads tmp rows written by other bands, so no call may start it
			// before every call has finished its row pass.
			ThreadBarrier.SignalAndWait();
			for (int y = y0; y < y1; y++)
				for (int x = 0; x < width; x++)
					for (int c = 0; c < inStep; c++)
					{
						byte min = 255;
						for (int k = Math.Max(0, y - radius); k <= Math.Min(height - 1, y + radius); k++)
							min = Math.Min(min, tmp[(k * width + x) * inStep + c]);
						dst[y * outStride + x * outStep + c] = min;
					}
		}
	}
}
