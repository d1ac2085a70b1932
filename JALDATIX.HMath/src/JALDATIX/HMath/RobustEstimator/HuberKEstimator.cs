using MathNet.Numerics.LinearAlgebra;
using MathNet.Numerics.Statistics;
using StringDecoding;
using System;
using System.Collections.Generic;
using System.Linq;
using static System.Math;

namespace JALDATIX.HMath.RobustEstimator
{
    /// <summary>
    /// Iterative Huber M-estimate of location. Weights are 1 inside k scale units of the current
    /// estimate and k/|r| outside.
    /// </summary>
    public class HuberKEstimator
    {
        public double Location, sigma;
        private double k = 1.34;
        private uint iterations = 20;

        /// <summary>
        /// HUBER robust linear estimator.
        /// This estimator calculates the robust average of given data
        /// by iteratively computing the odd number weighted average - Huber K Billinear estimator.
        /// </summary>
        /// <param name="z">The data to estimate the robust average from.</param>
        /// <param name="epsilon">The epsilon value for filtering.</param>
        /// <param name="k">The K filtering coefficient - standard deviation preferred value.</param>
        public HuberKEstimator( double[] z, double epsilon = 0.0001, double k = 1.34 )
        {
            this.k = k;
            Vector<double> zNorm;
            // remove NaNs from data
            try
            {
                zNorm = RemoveNaNs( Vector<double>.Build.DenseOfArray( z ) );
            }
            catch( ArithmeticException )
            {
                Location = Double.NaN; this.sigma = Double.NaN;
                return;
            }

            // first approximation
            double mu0 = zNorm.Median();
            // The initial scale is the median absolute deviation about the median, without a
            // normality factor.
            double Sigma0 = zNorm.Subtract( mu0 ).PointwiseAbs().Median();
            double sigma = Sigma0;

            // switch to the scale to avoid division by zero
            var scale = Abs( sigma ) < 100.0 * NumericTools.MatlabEps( sigma ) ? 1.0 : sigma;
            var R = zNorm.Subtract( mu0 ).Divide( scale );

            // Huber M-estimator
            R.MapInplace( r => Huber_k_estimator( r ), Zeros.AllowSkip );
            // If the first step already converges, sigma reports the initial MAD.
            double mad = Sigma0;
            double location = mu0;
            do
            {
                mu0 = location;
                // Weighted mean sum(w*z)/sum(w). NaN terms are counted as zero.
                location = R.PointwiseMultiply( zNorm ).Map( x => !Double.IsNaN( x ) ? x : 0, Zeros.AllowSkip ).
                    Sum() / R.Map( r => ( !Double.IsNaN( r ) ) ? r : 0, Zeros.AllowSkip ).Sum();

                if( Abs( location - mu0 ) <= epsilon )
                {
                    break;
                }

                mad = zNorm.Subtract( location ).PointwiseAbs().Median();

                // Same guard as above. A collapsed MAD applies the weights to raw residuals
                // instead of scaled ones.
                if( Abs( mad ) < 10000.0 * NumericTools.MatlabEps( mad ) )
                {
                    R = zNorm.Subtract( location ).Map( Huber_k_estimator, Zeros.AllowSkip );
                }
                else
                {
                    R = zNorm.Subtract( location ).Divide( mad ).Map( Huber_k_estimator, Zeros.AllowSkip );
                }
            } while( --iterations >= 1 );
            this.Location = location;
            this.sigma = mad;
        }

        /// <summary>
        /// The Huber function. See also the information about 'Robust fitting'.
        /// </summary>
        /// <param name="r">The filtering value.</param>
        private double Huber_k_estimator( double r )
        {
            if( Abs( r ) > k )
            {
                // Positive weight k/|r| below 1, shrinking as the outlier gets farther away.
                return Abs( k / r );
            }
            else if( Abs( r ) <= k )
            {
                return 1.0;
            }
            else
            {
                return double.NaN;
            }
        }

        /// <summary>
        /// Remove NaN from vectors.
        /// </summary>
        /// <param name="z">The data vector.</param>
        public static Vector<double> RemoveNaNs( Vector<double> z )
        {
            // Counts NaNs first so the output vector can be sized exactly.
            int n = (int)z.Map( s => ( double.IsNaN( s ) ? 1.0 : 0.0 ) ).Sum();
            if( n < 1 )
            {
                return z;
            }
            else if( n == z.Count )
            {
                // All-NaN input has nothing to estimate; the constructor catches this and reports
                // NaN.
                throw new ArithmeticException( StringDecoder.GetFirstString() );
            }
            Vector<double> vz = Vector<double>.Build.Dense( z.Count - n );
            int k = 0;
            foreach( var v in z )
            {
                if( !Double.IsNaN( v ) )
                {
                    vz[k++] = v;
                }
            }
            return vz;
        }

        /// <summary>
        /// RobustPolyfit( x, y ) fits a polynomial of a given degree to a set of data, using a robust linear fit.
        /// </summary>
        /// <param name="x">Matrix with the x data.</param>
        /// <param name="y">Matrix with the y data.</param>
        /// <param name="degree">Number of the polynomial degree.</param>
        /// <param name="valid">Returns a matrix with valid residuals.</param>
        /// <param name="polynomial">Returns the polynomial vector obtained with the fitting.</param>
        /// <param name="SigmaRes">Returns the SigmaRes.</param>
        /// <param name="residuals">Results of the residuals.</param>
        public static void RobustPolyFit( Matrix<double> x, Matrix<double> y, int degree,
            out bool[,] valid, out double[] polynomial, out double SigmaRes, out Matrix<double> residuals )
        {
            valid = new bool[x.RowCount, x.ColumnCount];
            residuals = null;
            // validlin is read column-major, matching ToColumnMajorArray.
            int rows = x.RowCount;
            int cols = x.ColumnCount;
            double[] b = new double[cols * rows];

            double[] xModified = x.ToColumnMajorArray();
            b = y.ToColumnMajorArray();
            bool[] validlin;
            double[] residualslin;
            RobustPolyFit( xModified, b, degree, out validlin, out polynomial, out SigmaRes, out residualslin );
            for( int i = 0; i < rows; i++ )
            {
                for( int j = 0; j < cols; j++ )
                {
                    valid[i, j] = validlin[j * rows + i];
                }
            }
            if( residualslin != null )
            {
                // Residuals are rebuilt in the same column-major layout as the input.
                residuals = Matrix<double>.Build.DenseOfColumnMajor( rows, cols, residualslin );
                return;
            }
            residuals = Matrix<double>.Build.Dense( rows, cols, Double.NaN );
        }

        /// <summary>
        /// RobustPolyfit( x, y ) fits a polynomial of a given degree to a set of data, using a robust linear fit.
        /// </summary>
        /// <param name="x">Array with the x data.</param>
        /// <param name="y">Array with the y data.</param>
        /// <param name="degree">Number of the polynomial degree.</param>
        /// <param name="validRes">Returns a matrix with valid residuals.</param>
        /// <param name="p">Returns the polynomial vector obtained with the fitting.</param>
        /// <param name="SigmaRes">Returns the SigmaRes.</param>
        /// <param name="residuals">Results of the residuals.</param>
        public static void RobustPolyFit( double[] x, double[] y, int degree, out bool[] validRes,
            out double[] p, out double SigmaRes, out double[] residuals )
        {
            const int maximumIterations = 20;
            const double kInitial = 4.0;
            const double kFinal = 10.0;
            var valid = new bool[x.Length];
            validRes = new bool[x.Length];
            var validOld = new bool[x.Length];
            for( int i = 0; i < valid.Length; i++ )
            {
                valid[i] = true;
            }
            p = null;
            residuals = null;
            SigmaRes = 0;
            double[] p_old = null;
            double kFactor = kInitial;
            for( int i = 0; i < maximumIterations; i++ )
            {
                // Only samples still flagged valid take part in this iteration's fit.
                double[] xValid = Enumerable.Range( 0, x.Length ).
                    Where( idx => valid[idx] ).Select( idx => x[idx] ).ToArray();
                double[] yValid = Enumerable.Range( 0, y.Length ).
                    Where( idx => valid[idx] ).Select( idx => y[idx] ).ToArray();
                if( xValid.Length < 1 || yValid.Length < 1 )
                {
                    for( int j = 0; j < valid.Length; j++ )
                    {
                        valid[j] = false;
                    }
                    SigmaRes = Double.NaN;
                    // On this empty path p gets degree entries, unlike degree+1 on the normal
                    // path.
                    p = new double[degree];
                    for( int j = 0; j < p.Length; j++ )
                    {
                        p[j] = Double.NaN;
                    }
                    residuals = new double[x.Length];
                    for( int j = 0; j < residuals.Length; j++ )
                    {
                        residuals[j] = Double.NaN;
                        validRes[j] = false;
                    }
                    return;
                }
                // Centers and scales x to about [-0.5, 0.5] to condition the fit. All-equal x
                // gives xScale 0, and the scaled values become NaN or infinite.
                double xOffset = xValid.Average(),
                yOffset = 0.0,
                xScale = xValid.Max() - xValid.Min(),
                yScale = 1.0;

                xValid = new List<double>( xValid ).Select( value => ( value - xOffset ) / xScale ).ToArray();
                yValid = new List<double>( yValid ).Select( value => ( value - yOffset ) / yScale ).ToArray();
                p_old = MathNet.Numerics.Fit.Polynomial( xValid, yValid, degree );
                residuals = new double[x.Length];
                // Pads the coefficients with zeros.
                if( p_old.Length < degree )
                {
                    double[] pNew = new double[degree + 1];
                    p_old.CopyTo( pNew, 0 );
                    for( int j = p_old.Length; j < pNew.Length; j++ )
                    {
                        pNew[j] = 0.0;
                    }
                    p_old = pNew;
                }
                // Rescale the polynomial coefficients
                p = new double[degree + 1];
                // Expands p_old((x-xOffset)/xScale) back into coefficients of x, in ascending
                // order. Degrees 1 and 2 use closed forms; other degrees use a binomial expansion.
                if( degree == 2 )
                {
                    p[2] = p_old[2] * yScale / xScale / xScale;
                    p[1] = ( p_old[1] * xScale - 2 * p_old[2] * xOffset ) * yScale / xScale / xScale;
                    p[0] = ( ( p_old[0] * xScale * xScale - p_old[1] * xOffset * xScale +
                        p_old[2] * xOffset * xOffset ) * yScale + xScale * xScale * yOffset ) / xScale / xScale;
                }
                else
                {
                    if( degree == 1 )
                    {
                        p[1] = ( p_old[1] * yScale ) / xScale;
                        p[0] = ( ( p_old[0] * xScale - p_old[1] * xOffset ) * yScale + xScale * yOffset ) / xScale;
                    }
                    else
                    {
                        for( int n = 0; n <= degree; n++ )
                        {
                            double scaled = p_old[n] * yScale / Pow( xScale, n );
                            double binom = 1.0;
                            for( int m = 0; m <= n; m++ )
                            {
                                p[m] += scaled * binom * Pow( -xOffset, n - m );
                                binom = binom * ( n - m ) / ( m + 1 );
                            }
                        }
                        p[0] += yOffset;
                    }
                }
                for( int j = 0; j < x.Length; j++ )
                {
                    // Residuals are computed for every sample, including those currently excluded,
                    // so excluded points can be readmitted.
                    residuals[j] = MathNet.Numerics.Polynomial.Evaluate( x[j], p ) - y[j];
                }
                // Compute SigmaRes
                var huber = new HuberKEstimator( residuals.
                    Where( ( r, idx ) => valid[idx] ).ToArray() );
                double mu = huber.Location;
                SigmaRes = huber.sigma;
                valid.CopyTo( validOld, 0 );
                valid.CopyTo( validRes, 0 );
                // Skips reclassification when the residual spread is negligible relative to the
                // location, for example a near-exact fit.
                if( SigmaRes > Abs( mu ) / 100000000.0 )
                {
                    for( int j = 0; j < valid.Length; j++ )
                    {
                        // A point stays valid while |residual| - |mu| is within kFactor robust
                        // sigmas, plus a small ulp tolerance.
                        valid[j] = ( ( Abs( residuals[j] ) - Abs( mu ) ) <= ( SigmaRes * kFactor + 100000.0
                            * NumericTools.MatlabEps( SigmaRes * kFactor ) ) ) ? true : false;
                    }
                }
                // The threshold widens from 4 toward 10. It jumps straight to 10 once the valid
                // set stops changing, and the loop ends after a pass at 10.
                if( kFactor < kFinal && Enumerable.SequenceEqual( valid, validOld ) )
                {
                    kFactor = kFinal;
                }
                else if( Abs( kFactor - kFinal ) < 100.0 * NumericTools.MatlabEps( kFactor - kFinal ) )
                {
                    break;
                }
                else
                {
                    // Linear schedule. For example, i=0 gives 4 + 6*1/19 ≈ 4.32.
                    kFactor = kInitial + ( kFinal - kInitial ) * ( i + 1 ) / ( maximumIterations - 1 );
                }
            }
        }

        /// <summary>
        /// Does simple functions from Matlab.
        /// </summary>
        public class NumericTools
        {
            private NumericTools() { }

            /// <summary>
            /// Returns the difference between the next double precision floating point number and arg.
            /// </summary>
            /// <param name="arg">The argument to compare.</param>
            public static double MatlabEps( double arg = 1.0 )
            {
                return BitConverter.Int64BitsToDouble( BitConverter.DoubleToInt64Bits( Abs( arg ) ) + 1 ) - Abs( arg );
            }
        }
    }
}
