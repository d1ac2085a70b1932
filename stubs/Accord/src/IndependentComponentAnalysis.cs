// Stand-in for Accord.NET: independent component analysis by symmetric FastICA.
using System;
using MathNet.Numerics.LinearAlgebra;

namespace Accord.Statistics.Analysis
{
    /// <summary>
    /// Finds as many independent components as the data has columns. The data matrix holds one
    /// observation per row and one mixed signal per column. <see cref="Compute"/> centres the
    /// columns, whitens them through the eigen-decomposition of their covariance and runs
    /// symmetric FastICA with the tanh (log cosh) non-linearity.
    /// </summary>
    public class IndependentComponentAnalysis
    {
        private const int MaxIterations = 1000;
        private const double Convergence = 1e-6;

        private readonly double[,] source;
        private double[] means;
        private Matrix<double> demixing;   // components x signals, applied to centred signals

        public IndependentComponentAnalysis(double[,] data)
        {
            source = data ?? throw new ArgumentNullException(nameof(data));
            if (data.GetLength(0) < 2 || data.GetLength(1) < 1)
                throw new ArgumentException("At least two observations of one signal are needed.", nameof(data));
        }

        /// <summary>
        /// <see cref="Compute"/> centres and whitens the given matrix in place, destroying the
        /// caller's data; the callers set this to true and no copy is made.
        /// </summary>
        public bool Overwrite { get; set; }

        public void Compute()
        {
            double[,] x = source;
            int n = x.GetLength(0), m = x.GetLength(1);

            // Centre each column and take the covariance of the signals.
            means = new double[m];
            for (int t = 0; t < n; t++)
                for (int c = 0; c < m; c++)
                    means[c] += x[t, c];
            for (int c = 0; c < m; c++)
                means[c] /= n;
            var covariance = new double[m, m];
            for (int t = 0; t < n; t++)
            {
                for (int c = 0; c < m; c++)
                    x[t, c] -= means[c];
                for (int c = 0; c < m; c++)
                    for (int d = 0; d <= c; d++)
                        covariance[c, d] += x[t, c] * x[t, d];
            }
            for (int c = 0; c < m; c++)
                for (int d = 0; d <= c; d++)
                    covariance[d, c] = covariance[c, d] /= n - 1;

            // Whitening V = D^-1/2 E^T; directions without variance are kept but stay (near) zero.
            var evd = Matrix<double>.Build.DenseOfArray(covariance).Evd(Symmetricity.Symmetric);
            double[] lambda = new double[m];
            double largest = 0;
            for (int c = 0; c < m; c++)
                largest = System.Math.Max(largest, lambda[c] = evd.EigenValues[c].Real);
            var scale = Matrix<double>.Build.Dense(m, m);
            for (int c = 0; c < m; c++)
                scale[c, c] = 1 / System.Math.Sqrt(System.Math.Max(lambda[c], 1e-12 * largest + 1e-300));
            Matrix<double> whitening = scale * evd.EigenVectors.Transpose();

            double[] row = new double[m];
            for (int t = 0; t < n; t++)
            {
                for (int c = 0; c < m; c++)
                    row[c] = x[t, c];
                for (int k = 0; k < m; k++)
                {
                    double sum = 0;
                    for (int c = 0; c < m; c++)
                        sum += whitening[k, c] * row[c];
                    x[t, k] = sum;
                }
            }

            // Symmetric FastICA: w_i <- E{z tanh(w_i.z)} - E{1 - tanh^2(w_i.z)} w_i for every row,
            // then W <- (W W^T)^-1/2 W, until no row changes direction by more than the threshold.
            var random = new Random(0);
            Matrix<double> w = Decorrelate(Matrix<double>.Build.Dense(m, m, (i, j) => random.NextDouble() * 2 - 1));
            double[,] wa = w.ToArray();
            for (int iteration = 0; iteration < MaxIterations; iteration++)
            {
                var next = new double[m, m];
                var derivative = new double[m];
                for (int t = 0; t < n; t++)
                {
                    for (int i = 0; i < m; i++)
                    {
                        double u = 0;
                        for (int c = 0; c < m; c++)
                            u += wa[i, c] * x[t, c];
                        double g = System.Math.Tanh(u);
                        derivative[i] += 1 - g * g;
                        for (int c = 0; c < m; c++)
                            next[i, c] += g * x[t, c];
                    }
                }
                for (int i = 0; i < m; i++)
                    for (int c = 0; c < m; c++)
                        next[i, c] = (next[i, c] - derivative[i] * wa[i, c]) / n;

                double[,] updated = Decorrelate(Matrix<double>.Build.DenseOfArray(next)).ToArray();
                double change = 0;
                for (int i = 0; i < m; i++)
                {
                    double dot = 0;
                    for (int c = 0; c < m; c++)
                        dot += updated[i, c] * wa[i, c];
                    change = System.Math.Max(change, 1 - System.Math.Abs(dot));
                }
                wa = updated;
                if (change < Convergence)
                    break;   // past MaxIterations the last estimate is kept
            }

            demixing = Matrix<double>.Build.DenseOfArray(wa) * whitening;
        }

        /// <summary>
        /// Applies the demixing found by <see cref="Compute"/> to new data laid out one signal per
        /// array (data[signal][sample], the same signals as the columns given to the constructor);
        /// returns one separated component per array (result[component][sample]). Components have
        /// zero mean and unit variance over the analysed data; their order and sign are arbitrary.
        /// </summary>
        public float[][] Separate(float[][] data)
        {
            if (demixing == null)
                throw new InvalidOperationException("Compute must be called first.");
            int m = means.Length;
            if (data.Length != m)
                throw new ArgumentException("Expected " + m + " signals.", nameof(data));
            int length = data[0].Length;
            var result = new float[m][];
            for (int k = 0; k < m; k++)
                result[k] = new float[length];
            for (int s = 0; s < length; s++)
            {
                for (int k = 0; k < m; k++)
                {
                    double sum = 0;
                    for (int c = 0; c < m; c++)
                        sum += demixing[k, c] * (data[c][s] - means[c]);
                    result[k][s] = (float)sum;
                }
            }
            return result;
        }

        /// <summary>Returns (W W^T)^-1/2 W, whose rows are orthonormal.</summary>
        private static Matrix<double> Decorrelate(Matrix<double> w)
        {
            var evd = (w * w.Transpose()).Evd(Symmetricity.Symmetric);
            var inverseRoot = Matrix<double>.Build.Dense(w.RowCount, w.RowCount);
            for (int i = 0; i < w.RowCount; i++)
                inverseRoot[i, i] = 1 / System.Math.Sqrt(System.Math.Max(evd.EigenValues[i].Real, 1e-300));
            return evd.EigenVectors * inverseRoot * evd.EigenVectors.Transpose() * w;
        }
    }
}
