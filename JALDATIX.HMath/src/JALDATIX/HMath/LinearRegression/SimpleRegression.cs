/*
 * Fits straight lines to paired samples by ordinary least squares, using static methods with no
 * shared state. The array overloads first check that both arrays have equal length and at least
 * two points, throwing ArgumentException with a resource message formatted with the two counts.
 * The tuple overload of Fit unpacks pairs with SplitPairs and hands the arrays to the array
 * overload. The tuple overload of FitThroughOrigin sums the pairs directly, and ErrorSquared
 * scores a given line against samples.
 */
using A;
using JALDATIX.HMath;
using System;
using System.Collections.Generic;

namespace JALDATIX.HMath.LinearRegression
{
    /// <summary>
    /// Simple linear regression
    /// </summary>
    public class SimpleRegression
    {
        /// <summary>
        /// Fits the given <paramref name="xVals"/> and <paramref name="yVals"/>
        /// </summary>
        public static void Fit( double[] xVals, double[] yVals, out double rSquared, out double yIntercept, out double slope )
        {
            if( xVals.Length != yVals.Length )
            {
                throw new ArgumentException( string.Format( A.R.LengthMismatchMessage(), xVals.Length, yVals.Length ) );
            }
            // With fewer than two points no line is determined; the message is formatted with the
            // required count 2 and the actual length.
            if( xVals.Length <= 1 )
            {
                throw new ArgumentException( string.Format( A.R.CountMismatchMessage(), 2, xVals.Length ) );
            }
            double sumX = 0.0, sumY = 0.0, sumX2 = 0.0, sumY2 = 0.0, sumXY = 0.0;
            for( int i = 0; i < xVals.Length; i++ )
            {
                double x = xVals[i];
                double y = yVals[i];
                sumXY += x * y;
                sumX += x;
                sumY += y;
                sumX2 += x * x;
                sumY2 += y * y;
            }
            int n = xVals.Length;
            // xySquare is the centred cross sum Sxy and sumX2 - xSquare is the centred square sum
            // Sxx; x={1,2,3}, y={2,4,6} gives sums 6, 12, 28 and 14, so Sxy=28-24=4 and
            // Sxx=14-12=2.
            double xSquare = ( sumX * sumX ) / n;
            double xySquare = sumXY - ( sumX * sumY ) / n;
            double ymean = sumY / n;
            double xmean = sumX / n;
            // Pearson correlation from raw sums; the same data gives 12/sqrt(6*24)=1, so rSquared
            // is 1. If all x or all y are equal the denominator is zero and r is not finite.
            double r = ( n * sumXY - ( sumX * sumY ) ) / System.Math.Sqrt( ( n * sumX2 - sumX * sumX ) * ( n * sumY2 - sumY * sumY ) );
            rSquared = r * r;
            // Slope is Sxy/Sxx and the line passes through the means, so the intercept is 4-2*2=0
            // in the example; equal x values make Sxx zero.
            yIntercept = ymean - ( xySquare / ( sumX2 - xSquare ) ) * xmean;
            slope = xySquare / ( sumX2 - xSquare );
        }

        public static double ErrorSquared( IEnumerable<Tuple<double, double>> samples, double a, double b )
        {
            double errorSquare = 0.0;

            // Item1 is used as the observed value and Item2 as the input to a*Item2+b; an empty
            // sequence returns 0.
            Tuple<double[], double[]> pairs = samples.SplitPairs();
            for( int i = 0, n = pairs.Item1.Length; i < n; ++i )
            {
                double err = pairs.Item1[i] - ( a * pairs.Item2[i] + b );
                errorSquare += err * err;
            }

            return errorSquare;
        }

        /// <summary>
        /// Computes the linear regression offset and slope of the array
        /// with respect to the passed second array.
        /// </summary>
        public static Tuple<double, double> Fit( double[] x, double[] y )
        {
            if( x.Length != y.Length )
                throw new ArgumentException( String.Format( A.R.LengthMismatchMessage(), x.Length, y.Length ) );
            if( x.Length <= 1 )
                throw new ArgumentException( String.Format( A.R.CountMismatchMessage(), 2, x.Length ) );

            double meanX = 0.0, meanY = 0.0;

            for( int i = 0; i < x.Length; ++i )
            {
                meanX += x[i];
                meanY += y[i];
            }

            // Means are computed first so the second pass can sum products of deviations from
            // them.
            meanX /= x.Length;
            meanY /= y.Length;

            double num = 0.0, den = 0.0;

            for( int i = 0; i < x.Length; ++i )
            {
                double diffToMean = x[i] - meanX;
                num += diffToMean * ( y[i] - meanY );
                den += diffToMean * diffToMean;
            }

            // x={1,2,3}, y={2,4,6} gives num=4 and den=2, so the slope is 2 and the offset is
            // 4-2*2=0; den is zero when all x are equal.
            double slope = num / den;
            double offset = meanY - slope * meanX;

            // Item1 is the offset and Item2 the slope.
            return new Tuple<double, double>( offset, slope );
        }

        /// <summary>
        /// Computes the linear regression association offset and slope.
        /// </summary>
        public static Tuple<double, double> Fit( IEnumerable<Tuple<double, double>> samples )
        {
            Tuple<double[], double[]> xyArrays = samples.SplitPairs();

            // SplitPairs yields arrays of equal length, so only the two-point check in the array
            // overload can fail here.
            return Fit( xyArrays.Item1, xyArrays.Item2 );
        }

        /// <summary>
        /// Computes the linear regression slope of the array
        /// with respect to the passed second array. The offset is implicitly
        /// taken to be zero.
        /// </summary>
        public static double FitThroughOrigin( double[] x, double[] y )
        {
            if( x.Length != y.Length )
                throw new ArgumentException( String.Format( A.R.LengthMismatchMessage(), x.Length, y.Length ) );
            if( x.Length <= 1 )
                throw new ArgumentException( String.Format( A.R.CountMismatchMessage(), 2, x.Length ) );

            double num = 0.0, den = 0.0;

            for( int i = 0; i < x.Length; ++i )
            {
                den += x[i] * x[i];
                num += x[i] * y[i];
            }

            // Zero-intercept least squares gives sum(xy)/sum(x²); x={1,2}, y={2,4} gives 10/5=2.
            return num / den;
        }

        /// <summary>
        /// Computes the linear regression slope through the origin.
        /// </summary>
        public static double FitThroughOrigin( IEnumerable<Tuple<double, double>> samples )
        {
            // This overload has no checks, so an empty sequence or all-zero x values leave 0/0,
            // which is NaN.
            double num = 0.0, den = 0.0;

            foreach(var point in samples)
            {
                den += point.Item1 * point.Item1;
                num += point.Item1 * point.Item2;
            }

            return num / den;
        }
    }
}
