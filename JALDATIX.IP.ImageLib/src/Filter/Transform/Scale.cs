using JALDATIX.IP.ImageLib.Base;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;

namespace JALDATIX.IP.ImageLib.Filter.Transform
{
	/// <summary>
	/// Resizes to width x height, each axis on its own: when shrinking an output pixel is the mean
	/// of the source pixels it covers (border pixels by their covered share), when enlarging it is
	/// interpolated linearly between the nearest source pixels. The pixel format is kept.
	/// </summary>
	public class Scale : PixelFilterTransform
	{
		readonly int width, height;
		int[][] xIndex, yIndex;
		double[][] xWeight, yWeight;

		public Scale(int width, int height)
		{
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
			OutSize = new Size(width, height);
			Contributions(r.Width, width, out xIndex, out xWeight);
			Contributions(r.Height, height, out yIndex, out yWeight);
		}

		/// <summary>
		/// For every output position along one axis, the source positions that make it and their
		/// weights, which add up to 1.
		/// </summary>
		static void Contributions(int inLength, int outLength, out int[][] index, out double[][] weight)
		{
			index = new int[outLength][];
			weight = new double[outLength][];
			double s = (double)inLength / outLength;
			for (int o = 0; o < outLength; o++)
			{
				List<int> i = new List<int>();
				List<double> w = new List<double>();
				if (s > 1)
				{
					double from = o * s, to = from + s;
					for (int k = (int)from; k < to && k < inLength; k++)
					{
						i.Add(k);
						w.Add((Math.Min(to, k + 1) - Math.Max(from, k)) / s);
					}
				}
				else
				{
					double c = Math.Max(0, Math.Min(inLength - 1, (o + 0.5) * s - 0.5));
					int k = (int)c;
					i.Add(k);
					w.Add(1 - (c - k));
					i.Add(Math.Min(k + 1, inLength - 1));
					w.Add(c - k);
				}
				index[o] = i.ToArray();
				weight[o] = w.ToArray();
			}
		}

		protected override unsafe void Worker(IntPtr inPtr, IntPtr outPtr, PixelFormat inPixelFormat, PixelFormat outPixelFormat, int inWidth, int inHeight, int outWidth, int outHeight, int inStride, int inStep, int outStride, int outStep, int coreCnt, int index)
		{
			byte* src = (byte*)inPtr, dst = (byte*)outPtr;
			for (int y = outHeight * index / coreCnt; y < outHeight * (index + 1) / coreCnt; y++)
				for (int x = 0; x < outWidth; x++)
					for (int c = 0; c < outStep; c++)
					{
						double sum = 0;
						for (int j = 0; j < yIndex[y].Length; j++)
							for (int i = 0; i < xIndex[x].Length; i++)
								sum += yWeight[y][j] * xWeight[x][i] * src[yIndex[y][j] * inStride + xIndex[x][i] * inStep + c];
						dst[y * outStride + x * outStep + c] = (byte)Math.Min(255, sum + 0.5);
					}
		}
	}
}
