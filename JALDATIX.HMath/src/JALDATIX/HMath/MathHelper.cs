using JALDATIX.HMath.RobustEstimator;
using MathNet.Numerics.LinearAlgebra;
using System.Collections.Generic;
using System.Linq;
using static JALDATIX.HMath.RobustEstimator.HuberKEstimator;

namespace JALDATIX.HMath
{
    /// <summary>
    /// Utility class for math functions.
    /// </summary>
    public static class MathHelper
    {
        /// <summary>
        /// Calculates the robust average of the given array with Huber K estimator.
        /// </summary>
        /// <param name="values">The values to compute the robust average from.</param>
        /// <returns>The robust average between <see cref="double.MinValue"/> and <see cref="double.MaxValue"/>.</returns>
        public static RobustEstimation CalculateRobustAverage( double[] values )
        {
            // NaN samples are dropped before estimating; an all-NaN input gives NaN for both
            // results instead of throwing.
            var robEstimator = new HuberKEstimator( values );
            return new RobustEstimation( robEstimator.Location, robEstimator.sigma );
        }

        /// <summary>
        /// Calculates the robust average of the given <see cref="List{double}"/>.
        /// </summary>
        /// <inheritdoc cref="CalculateRobustAverage(double[])"/>
        public static RobustEstimation CalculateRobustAverage( List<double> values )
        {
            // Copies the list so the estimator works on its own array.
            return CalculateRobustAverage( values.ToArray() );
        }
    }
}
