/*
 * Checks three numeric routines on data whose answer is known. An ordinary least-squares line is
 * fitted to exact points. A robust average is taken of values with one large outlier. A Huber
 * robust polynomial fit of degree three is run on exact cubic points.
 */
using System;
using JALDATIX.HMath;
using JALDATIX.HMath.LinearRegression;
using Xunit;

namespace JALDATIX.HMath.Tests
{
    public class RegressionTests
    {
        [Fact]
        public void Fit_RecoversLineOfExactPoints()
        {
            var x = new double[] { 0, 1, 2, 3, 4 };
            // The points lie exactly on y = 2x + 1, so the fit must give slope 2, intercept 1 and
            // R² 1.
            var y = new double[] { 1, 3, 5, 7, 9 };

            SimpleRegression.Fit(x, y, out var rSquared, out var intercept, out var slope);

            Assert.Equal(2, slope, 9);
            Assert.Equal(1, intercept, 9);
            Assert.Equal(1, rSquared, 9);
        }

        [Fact]
        public void RobustAverage_IgnoresOutlierThatMovesTheMean()
        {
            // The plain mean is 160 / 7 ≈ 22.86, far from the cluster around 10 that the robust
            // estimate must stay in.
            var values = new double[] { 10, 10.2, 9.8, 10.1, 9.9, 10, 100 };

            var estimate = MathHelper.CalculateRobustAverage(values);

            Assert.InRange(estimate.RobustAverage, 9.9, 10.1);
            Assert.True(Utils.Mean(values) > 20);
        }

        [Fact]
        public void RobustPolyFit_OfDegreeThree_ReturnsTheCubicOfExactPoints()
        {
            var x = new double[] { 0, 1, 2, 3, 4, 5, 6, 7 };
            var y = new double[x.Length];
            for (int i = 0; i < x.Length; i++)
                y[i] = 1 - 2 * x[i] + 0.5 * x[i] * x[i] * x[i];

            RobustEstimator.HuberKEstimator.RobustPolyFit(x, y, 3, out _, out var p, out _, out _);

            Assert.Equal(1, p[0], 6);
            Assert.Equal(-2, p[1], 6);
            Assert.Equal(0, p[2], 6);
            Assert.Equal(0.5, p[3], 6);
        }
    }
}
