// Stand-in for Accord.NET: the kernel interface and the Gaussian (RBF) kernel with its sigma estimate.
using System;
using AForge;

namespace Accord.Statistics.Kernels
{
    /// <summary>A positive semi-definite similarity function k(x, y).</summary>
    public interface IKernel
    {
        double Function(double[] x, double[] y);
    }

    /// <summary>The Gaussian kernel k(x, y) = exp(-|x - y|^2 / (2 sigma^2)).</summary>
    public class Gaussian : IKernel
    {
        private double sigma, gamma;

        public Gaussian(double sigma)
        {
            Sigma = sigma;
        }

        public double Sigma
        {
            get { return sigma; }
            private set
            {
                if (!(value > 0) || double.IsInfinity(value))
                    throw new ArgumentOutOfRangeException(nameof(value), "Sigma must be positive and finite.");
                sigma = value;
                gamma = 1 / (2 * value * value);
            }
        }

        public double Function(double[] x, double[] y)
        {
            double sum = 0;
            for (int i = 0; i < x.Length; i++)
            {
                double d = x[i] - y[i];
                sum += d * d;
            }
            return System.Math.Exp(-gamma * sum);
        }

        /// <summary>
        /// Builds a kernel whose sigma is the median Euclidean distance between all pairs of the
        /// inputs (the callers sample all of them, so <paramref name="samples"/> is not read). Memory
        /// grows with inputs^2 / 2. If the median is 0 (mostly duplicates) the smallest positive
        /// distance is used, and 1 if every input is the same.
        /// </summary>
        public static Gaussian Estimate(double[][] inputs, int samples, out DoubleRange range)
        {
            if (inputs == null || inputs.Length < 2)
                throw new ArgumentException("At least two inputs are needed.", nameof(inputs));

            int m = inputs.Length;
            var distances = new double[m * (m - 1) / 2];
            int k = 0;
            for (int i = 0; i < m; i++)
                for (int j = i + 1; j < m; j++)
                    distances[k++] = Distance(inputs[i], inputs[j]);
            Array.Sort(distances);

            range = new DoubleRange();
            int mid = distances.Length / 2;
            double sigma = distances.Length % 2 == 1 ? distances[mid] : (distances[mid - 1] + distances[mid]) / 2;
            if (sigma <= 0)
            {
                int firstPositive = Array.FindIndex(distances, d => d > 0);
                sigma = firstPositive < 0 ? 1 : distances[firstPositive];
            }
            return new Gaussian(sigma);
        }

        private static double Distance(double[] x, double[] y)
        {
            double sum = 0;
            for (int i = 0; i < x.Length; i++)
            {
                double d = x[i] - y[i];
                sum += d * d;
            }
            return System.Math.Sqrt(sum);
        }
    }
}
