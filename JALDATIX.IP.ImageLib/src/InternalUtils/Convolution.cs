using JALDATIX.IP.ImageLib.InternalUtils.Parallel;
using System;

namespace JALDATIX.IP.ImageLib.InternalUtils
{
	/// <summary>
	/// Separable smoothing of one channel of locked pixel memory, for the filters that need a
	/// blurred copy of their input. Borders repeat the edge pixel.
	/// </summary>
	internal static unsafe class Convolution
	{
		/// <summary>
		/// Normalised Gaussian of 2 * radius + 1 taps with sigma = radius / 3, so the kernel reaches
		/// three sigma on each side. Radius 0 gives the single weight 1.
		/// </summary>
		internal static double[] GaussianKernel(int radius)
		{
			double[] kernel = new double[2 * radius + 1];
			double sigma = radius / 3.0, sum = 0;
			for (int i = -radius; i <= radius; i++)
				sum += kernel[i + radius] = i == 0 ? 1 : Math.Exp(-i * i / (2 * sigma * sigma));
			for (int i = 0; i < kernel.Length; i++)
				kernel[i] /= sum;
			return kernel;
		}

		/// <summary>
		/// Smooths channel c of src (or, when values is given, values[y * width + x], which may be
		/// result itself) into result[y * width + x], first along the rows into tmp, then
		/// along the columns. kernel holds 2 * radius + 1 weights; null means the plain mean of the
		/// (2 * radius + 1)² window, done with running sums. Each worker treats its own rows, and all
		/// workers must call this together: the barrier separates the passes, and on return the
		/// whole result is ready and src is no longer read.
		/// </summary>
		internal static void Smooth(byte* src, int stride, int step, int c, double[] values, int width, int height, int radius, double[] kernel, double[] tmp, double[] result, ThreadBarrier barrier, int coreCnt, int index)
		{
			int y0 = height * index / coreCnt, y1 = height * (index + 1) / coreCnt, n = 2 * radius + 1;
			double[] line = new double[width];
			for (int y = y0; y < y1; y++)
			{
				for (int x = 0; x < width; x++)
					line[x] = values == null ? src[y * stride + x * step + c] : values[y * width + x];
				int row = y * width;
				double sum = 0;
				if (kernel == null)
				{
					for (int k = -radius; k <= radius; k++)
						sum += line[Imaging.Clamp(k, 0, width - 1)];
					for (int x = 0; x < width; x++)
					{
						tmp[row + x] = sum / n;
						sum += line[Imaging.Clamp(x + radius + 1, 0, width - 1)] - line[Imaging.Clamp(x - radius, 0, width - 1)];
					}
				}
				else
					for (int x = 0; x < width; x++)
					{
						sum = 0;
						for (int k = -radius; k <= radius; k++)
							sum += kernel[k + radius] * line[Imaging.Clamp(x + k, 0, width - 1)];
						tmp[row + x] = sum;
					}
			}
			barrier.SignalAndWait();

			double[] acc = new double[width];
			if (kernel == null)
				for (int k = -radius; k <= radius; k++)
					AddRow(acc, tmp, Imaging.Clamp(y0 + k, 0, height - 1) * width, 1);
			for (int y = y0; y < y1; y++)
			{
				if (kernel == null)
				{
					for (int x = 0; x < width; x++)
						result[y * width + x] = acc[x] / n;
					AddRow(acc, tmp, Imaging.Clamp(y + radius + 1, 0, height - 1) * width, 1);
					AddRow(acc, tmp, Imaging.Clamp(y - radius, 0, height - 1) * width, -1);
				}
				else
				{
					Array.Clear(acc, 0, width);
					for (int k = -radius; k <= radius; k++)
						AddRow(acc, tmp, Imaging.Clamp(y + k, 0, height - 1) * width, kernel[k + radius]);
					Array.Copy(acc, 0, result, y * width, width);
				}
			}
			barrier.SignalAndWait();
		}

		static void AddRow(double[] acc, double[] tmp, int offset, double weight)
		{
			for (int x = 0; x < acc.Length; x++)
				acc[x] += weight * tmp[offset + x];
		}
	}
}
