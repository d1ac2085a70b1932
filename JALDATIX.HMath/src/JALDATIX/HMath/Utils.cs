using System;
using System.Collections.Generic;
using System.Linq;

namespace JALDATIX.HMath
{
    using static System.Math;

    /// <summary>
    /// Utils class implemented with static.
    /// </summary>
    public class Utils
    {
        /// <summary>
        /// Sort array with quicksort algorithm.
        /// </summary>
        /// <param name="x">Array to sort.</param>
        public static void QuickSort(ref double[] x)
        {
            // Arrays of length 0 or 1 are already sorted, and QuickSortRange would read index 0 of
            // an empty array.
            if (x.Length > 1)
            {
                QuickSortRange(x, 0, x.Length - 1);
            }
        }

        /// <summary>
        /// Sort array with quicksort algorithm.
        /// </summary>
        /// <param name="a">Array to sort.</param>
        /// <param name="b">Indice to the first element of the array to sort.</param>
        /// <param name="h">Indice to the last element of the array to sort.</param>
        internal static void QuickSortRange(double[] a, int b, int h)
        {
            // Hoare partition around the middle element. The bounds checks in the inner scans keep
            // i and k inside [b, h] even when every element equals the pivot.
            int i = b, k = h;
            double x = a[(b + h) / 2];

            do
            {
                while (a[i] < x && i < h) i++;
                while (x < a[k] && k > b) k--;
                // Equal elements are swapped as well; this stops both scans at duplicates and
                // keeps the partitions balanced.
                if (i <= k)
                {
                    (a[i], a[k]) = (a[k], a[i]);
                    i++;
                    k--;
                }
            } while (i <= k);

            // After the loop, k < i, so the two ranges [b, k] and [i, h] never overlap.
            if (b < k) QuickSortRange(a, b, k);
            if (i < h) QuickSortRange(a, i, h);
        }

        /// <summary>
        /// Check if an array is sorted.
        /// </summary>
        /// <param name="arr">Array to check.</param>
        /// <returns>State of the array.</returns>
        public static bool IsSorted(double[] arr)
        {
            for (int i = 1; i < arr.Length; ++i)
            {
                if (arr[i - 1] > arr[i]) return false;
            }
            return true;
        }

        /// <summary>
        /// Returns the difference between the next double precision floating
        /// point number and arg.
        /// </summary>
        /// <param name="arg">The argument to compare.</param>
        /// <returns>The distance to the next double precision number.</returns>
        public static double MatlabEps(double arg = 1.0)
        {
            // Adding 1 to the bit pattern of a non-negative double gives the next representable
            // value, so this is one unit in the last place of |arg|. For example, arg = 1.0 gives
            // about 2.22e-16. For arg = 0 it gives the smallest subnormal.
            return BitConverter.Int64BitsToDouble(BitConverter.DoubleToInt64Bits(Abs(arg)) + 1) - Abs(arg);
        }

        /// <summary>
        /// Returns the maximum between nullable double.
        /// </summary>
        /// <param name="args">Arguments to be compared.</param>
        /// <returns>Max value into list.</returns>
        public static double? Max(params double?[] args)
        {
            // Nulls are ignored; the result is null only when every argument is null or none are
            // given.
            var filteredArgs = args.Where(a => a.HasValue).Select(a => a.Value);
            if (filteredArgs.Any())
            {
                return filteredArgs.Max();
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Returns the minimum between nullable double.
        /// </summary>
        /// <param name="args">Arguments to be compared.</param>
        /// <returns>Min value into list.</returns>
        public static double? Min(params double?[] args)
        {
            var filteredArgs = args.Where(a => a.HasValue).Select(a => a.Value);
            if (filteredArgs.Any())
            {
                return filteredArgs.Min();
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Saturates the given value.
        /// </summary>
        /// <param name="val">The value to saturate.</param>
        /// <param name="min">The minimum value.</param>
        /// <param name="max">The maximum value.</param>
        /// <returns>The given value saturated.</returns>
        public static double Saturate(double val, double min, double max)
        {
            // Assumes min <= max. A NaN val fails both comparisons and is returned unchanged.
            return val < min
              ? min
              : val > max
                ? max
                : val;
        }

        /// <summary>
        /// Calculates the mean value of the given array.
        /// </summary>
        /// <param name="data">Values to compute.</param>
        /// <returns>Mean value.</returns>
        public static double Mean(double[] data)
        {
            // An empty array gives 0/0, which is NaN.
            double val = 0;
            for (int i = 0; i < data.Length; i++)
            {
                val += data[i];
            }
            return val / data.Length;
        }

        /// <summary>
        /// Polynomial interpolation between points.
        /// </summary>
        /// <param name="x1">First x abscissa.</param>
        /// <param name="y1">First y ordinate.</param>
        /// <param name="x2">Second x abscissa.</param>
        /// <param name="y2">Second y ordinate.</param>
        /// <param name="x">Abscissa for interpolation.</param>
        public static float QuadraticInterpolation(float x1, float y1, float x2, float y2, float x)
        {
            // Fits y = a*x^2 + b, a parabola symmetric about x = 0 with no linear term. Requires
            // x1^2 != x2^2, so x1 = -x2 divides by zero.
            float a = (y1 - y2) / (x1 * x1 - x2 * x2);
            float b = y1 - a * x1 * x1;
            return a * x * x + b;
        }

        /// <summary>
        /// Piecewise linear lookup on x sorted ascending. An xval outside [x[0], x[^1]), including
        /// the last knot itself, returns 0 instead of extrapolating.
        /// </summary>
        public static double LinearInterpolation(double[] x, double[] y, double xval)
        {
            double yval = 0;

            // The loop does not stop at the first match; with duplicate or unsorted x, the last
            // matching segment wins.
            for (int i = 0; i < x.Length - 1; i++)
                if ((xval >= x[i]) && (xval < x[i + 1]))
                {
                    yval = y[i] + (((xval - x[i]) * (y[i + 1] - y[i])) / (x[i + 1] - x[i]));
                }

            return yval;
        }

        /// <summary>
        /// Linear interpolation
        /// </summary>
        public static double[] LinearInterpolation(double[] x, double[] y, double[] xvals)
        {
            double[] yvals = new double[xvals.Length];
            for (int i = 0; i < xvals.Length; i++)
            {
                yvals[i] = LinearInterpolation(x, y, xvals[i]);
            }
            return yvals;
        }

        /// <summary>
        /// Linear interpolation between points.
        /// </summary>
        /// <param name="x1">First x abscissa.</param>
        /// <param name="y1">First y ordinate.</param>
        /// <param name="x2">Second x abscissa.</param>
        /// <param name="y2">Second y ordinate.</param>
        /// <param name="x">X value for interpolation.</param>
        /// <returns>Value of the y function in the given x.</returns>
        public static float LinearInterpolation(float x1, float y1, float x2, float y2, float x)
        {
            return (y1 + (x - x1) * (y2 - y1) / (x2 - x1));
        }

        /// <summary>
        /// Linear interpolation between points.
        /// </summary>
        /// <param name="x1">First x abscissa.</param>
        /// <param name="y1">First y ordinate.</param>
        /// <param name="x2">Second x abscissa.</param>
        /// <param name="y2">Second y ordinate.</param>
        /// <param name="x">X value for interpolation.</param>
        /// <returns>Value of the y function in the given x.</returns>
        public static double LinearInterpolation(double x1, double y1, double x2, double y2, double x)
        {
            return (y1 + (x - x1) * (y2 - y1) / (x2 - x1));
        }

        /// <summary>
        /// Linear interpolation between points.
        /// </summary>
        /// <param name="x1">First x abscissa.</param>
        /// <param name="y1">First y ordinate.</param>
        /// <param name="x2">Second x abscissa.</param>
        /// <param name="y2">Second y ordinate.</param>
        /// <param name="x">X value for interpolation.</param>
        /// <returns>Interpolated value between y1 and y2.</returns>
        public static int LinearInterpolation(int x1, int y1, int x2, int y2, int x)
        {
            // Integer division truncates. For example, (0,0)-(3,1) at x=2 gives 2*1/3 = 0.
            return (y1 + (x - x1) * (y2 - y1) / (x2 - x1));
        }

        /// <summary>
        /// Polynomial interpolation based on the use of Lagrange polynomials.
        /// See https://it.wikipedia.org/wiki/Polinomio_interpolatore_di_Lagrange.
        /// </summary>
        /// <param name="x">X array.</param>
        /// <param name="y">Y array.</param>
        /// <param name="xval">X value for interpolation.</param>
        /// <returns>Interpolated value.</returns>
        public static double LagrangeInterpolation(double[] x, double[] y, double xval)
        {
            // O(n^2) evaluation of the Lagrange form. The x values must be distinct, or x[j]-x[k]
            // is zero.
            double interpolated = 0;
            double t = y[0];
            for (int j = 0; j < x.Length; j++)
            {
                t = y[j];
                for (int k = 0; k < x.Length; k++)
                    if (j != k)
                        t *= (xval - x[k]) / (x[j] - x[k]);
                interpolated += t;
            }
            return interpolated;
        }

        /// <summary>
        /// Polynomial interpolation based on the use of Lagrange polynomials.
        /// See https://it.wikipedia.org/wiki/Polinomio_interpolatore_di_Lagrange.
        /// </summary>
        /// <param name="x">X array.</param>
        /// <param name="y">Y array.</param>
        /// <param name="xvals">X array for interpolation.</param>
        /// <returns>Interpolated value.</returns>
        public static double[] LagrangeInterpolation(double[] x, double[] y, double[] xvals)
        {
            var yvals = new double[xvals.Length];
            for (int i = 0; i < xvals.Length; i++)
            {
                yvals[i] = LagrangeInterpolation(x, y, xvals[i]);
            }
            return yvals;
        }

        /// <summary>
        /// Constructs a linear interpolation.
        /// </summary>
        /// <param name="Min">Min value.</param>
        /// <param name="Max">Max value.</param>
        /// <param name="NumberSteps">Number of steps.</param>
        public static double[] LinearInterpolation(double Min, double Max, int NumberSteps)
        {
            var x = new double[NumberSteps];
            for (int i = 0; i < NumberSteps; i++)
            {
                // Endpoints are inclusive, so Min and Max are both returned. NumberSteps = 1
                // divides 0 by 0 and yields NaN; a negative value throws.
                x[i] = Min + (Max - Min) * 1.0 * i / (NumberSteps - 1);
            }
            return x;
        }

        /// <summary>
        /// Derivative estimation using Fourth Order O(h^4) Finite Difference Approximation Methods.
        /// First derivative central approximation.
        /// </summary>
        /// <param name="y">Array.</param>
        /// <param name="i">Pivot.</param>
        /// <param name="h">Delta value between points x.</param>
        public static double DerivativeOh4Central1(double[] y, int i, double h)
        {
            // The stencil needs two points on each side of i. Out-of-range input gives NaN instead
            // of throwing.
            if (y == null || y.Length < 5 || i < 2 || i > y.Length - 3 || h == 0)
            {
                return double.NaN;
            }
            return (y[i - 2] - 8 * y[i - 1] + 8 * y[i + 1] - y[i + 2]) / 12 / h;
        }

        /// <summary>
        /// Derivative estimation using Fourth Order O(h^4) Finite Difference Approximation Methods.
        /// Second derivative central approximation.
        /// </summary>
        /// <param name="y">Array.</param>
        /// <param name="i">Pivot.</param>
        /// <param name="h">Delta value between points x.</param>
        public static double DerivativeOh4Central2(double[] y, int i, double h)
        {
            if (y == null || y.Length < 5 || i < 2 || i > y.Length - 3 || h == 0)
            {
                return double.NaN;
            }
            return (-y[i - 2] + 16 * y[i - 1] - 30 * y[i] + 16 * y[i + 1] - y[i + 2]) / 12 / h/ h;
        }

        /// <summary>
        /// Derivative estimation using Fourth Order O(h^4) Finite Difference Approximation Methods.
        /// Third derivative central approximation.
        /// </summary>
        /// <param name="y">Array.</param>
        /// <param name="i">Pivot.</param>
        /// <param name="h">Delta value between points x.</param>
        public static double DerivativeOh4Central3(double[] y, int i, double h)
        {
            // The third and fourth derivative stencils span i-3..i+3, so at least 7 samples are
            // needed.
            if (y == null || y.Length < 7 || i < 3 || i > y.Length - 4 || h == 0)
            {
                return double.NaN;
            }
            return (y[i - 3] - 8 * y[i - 2] + 13 * y[i - 1] - 13 * y[i + 1] + 8 * y[i + 2] - y[i + 3]) / 8 / h / h/ h;
        }

        /// <summary>
        /// Derivative estimation using Fourth Order O(h^4) Finite Difference Approximation Methods.
        /// Fourth derivative central approximation.
        /// </summary>
        /// <param name="y">Array.</param>
        /// <param name="i">Pivot.</param>
        /// <param name="h">Delta value between points x.</param>
        public static double DerivativeOh4Central4(double[] y, int i, double h)
        {
            if (y == null || y.Length < 7 || i < 3 || i > y.Length - 4 || h == 0)
            {
                return double.NaN;
            }
            return (-y[i - 3] + 12 * y[i - 2] - 39 * y[i - 1] + 56 * y[i] - 39 * y[i + 1] + 12 * y[i + 2] - y[i + 3]) / 6 / h / h / h / h;
        }

        /// <summary>
        /// Computes the <see cref="byte"/> histogram of the given <see cref="byte"/> data.
        /// </summary>
        /// <param name="data">Data to compute the histogram from.</param>
        /// <param name="dimension">Gets the dimension of the data.</param>
        /// <param name="width">Gets the width of the data.</param>
        /// <param name="height">Gets the height of the data.</param>
        public static double[,] Histogram(byte[,,] data, int dimension, int width, int height)
        {
            // One 256-bin count per channel. data is indexed [row, column, channel] and must be at
            // least height x width x dimension.
            double[,] hist = new double[256, dimension];

            // compute histogram
            for (int i = 0; i < dimension; i++)
            {
                for (int j = 0; j < height; j++)
                {
                    for (int k = 0; k < width; k++)
                    {
                        hist[data[j, k, i], i]++;
                    }
                }
            }
            return hist;
        }

        /// <summary>
        /// Computes the expectation and standard deviations values of the given histogram <paramref name="histogram"/>.
        /// </summary>
        /// <param name="histogram">Histogram to check.</param>
        public static void ExpectationDeviation(double[,] histogram, out double[] expectation, out double[] stdDeviation)
        {
            // Bin index j is taken as the value. A channel with no counts gives total 0 and NaN
            // results.
            int bins = histogram.GetLength(0);
            int dimension = histogram.GetLength(1);
            expectation = new double[dimension];
            stdDeviation = new double[dimension];
            double[] total = new double[dimension];

            for (int i = 0; i < dimension; i++)
            {
                // for each dimension compute the sum of the probabilities
                for (int j = 0; j < bins; j++)
                {
                    total[i] += histogram[j, i];
                }
            }
            // calculate expectation and then the standard deviation
            for (int i = 0; i < dimension; i++)
            {
                for (int j = 0; j < bins; j++)
                {
                    expectation[i] += ((1.0 * j) * histogram[j, i]) / total[i];
                }
            }
            for (int i = 0; i < dimension; i++)
            {
                for (int j = 0; j < bins; j++)
                {
                    // Population variance, normalised by the total count, not n-1.
                    stdDeviation[i] += ((1.0 * j) - expectation[i]) * ((1.0 * j) - expectation[i]) * (1.0 * histogram[j, i]) / total[i];
                }
                stdDeviation[i] = Sqrt(stdDeviation[i]);
            }
        }

        /// <summary>
        /// Computes the expectation value of <paramref name="value"/>.
        /// </summary>
        /// <param name="value">Value to check.</param>
        /// <param name="probability">Probability of the <paramref name="value"/>.</param>
        public static double Expectation(List<double> value, double probability)
        {
            // The same probability is applied to every value, for example 1/Count for a uniform
            // distribution.
            int count = value.Count;
            double val = 0;
            for (int i = 0; i < count; i++)
            {
                val += probability * value[i];
            }
            return val;
        }

        /// <summary>
        /// Computes the standard deviation values of <paramref name="value"/>.
        /// </summary>
        /// <param name="value">Value to check.</param>
        /// <param name="probability">Probability of the <paramref name="value"/>.</param>
        public static double StdDev(List<double> value, double probability)
        {
            // Var = E[x^2] - E[x]^2. Rounding can make this slightly negative, and Sqrt then
            // returns NaN.
            double Ex2 = Expectation(value.Select(x => x * x).ToList(), probability);
            double Ex = Expectation(value, probability);
            return Sqrt(Ex2 - Ex * Ex);
        }

        /// <summary>
        /// Computes the expectation value of <paramref name="value"/>.
        /// </summary>
        /// <param name="value">Value to check.</param>
        /// <param name="probability">Probability of the <paramref name="value"/>.</param>
        public static double Expectation(List<double> value, List<double> probability)
        {
            // probability must have at least value.Count entries; the weights are not normalised.
            int count = value.Count;
            double val = 0;
            for (int i = 0; i < count; i++)
            {
                val += probability[i] * value[i];
            }
            return val;
        }

        /// <summary>
        /// Computes the standard deviation values of <paramref name="value"/>.
        /// </summary>
        /// <param name="value">Value to check.</param>
        /// <param name="probability">Probability of the <paramref name="value"/>.</param>
        public static double StdDev(List<double> value, List<double> probability)
        {
            double Ex2 = Expectation(value.Select(x => x * x).ToList(), probability);
            double Ex = Expectation(value, probability);
            return Sqrt(Ex2 - Ex * Ex);
        }
    }
}
