using JALDATIX.HMath.RobustEstimator;
using JALDATIX.ProbeFramework.Interfaces.Statistics;
using System;
using System.Collections.Generic;
using System.Linq;

namespace JALDATIX.ProbeFramework.Statistics.AverageCalculator
{
    /// <summary>
    /// Statistics of a series of <see cref="double"/> values, e.g. a TEWL curve. Each method
    /// enumerates the values once more.
    /// </summary>
    [Serializable]
    public class DoubleAverageCalculator : IAverageCalculator<double>
    {
        /// <summary>
        /// The arithmetic mean; 1, 2 and 6 give 3.
        /// </summary>
        public double GetAverage( IEnumerable<double> values )
        {
            return values.Average();
        }

        /// <summary>
        /// The Huber location of the values, which weighs outliers down; 1, 2, 3 and 100 give
        /// 2.5 instead of the mean 26.5.
        /// </summary>
        public double GetRobustAverage( IEnumerable<double> values )
        {
            return new HuberKEstimator( values.ToArray() ).Location;
        }

        /// <summary>
        /// The range, maximum minus minimum; 1, 2 and 6 give 5.
        /// </summary>
        public double GetSpread( IEnumerable<double> values )
        {
            return values.Max() - values.Min();
        }

        /// <summary>
        /// The sample standard deviation sqrt( sum( (xi - avg)^2 ) / ( n - 1 ) ); 1, 2 and 3 give 1,
        /// a single value gives NaN (0 / 0).
        /// </summary>
        public double GetSigma( IEnumerable<double> values )
        {
            var list = values.ToList();
            var average = list.Average();
            return Math.Sqrt( list.Sum( x => ( x - average ) * ( x - average ) ) / ( list.Count - 1 ) );
        }
    }
}
