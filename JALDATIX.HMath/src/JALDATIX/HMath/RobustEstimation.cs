namespace JALDATIX.HMath
{
    /// <summary>
    /// Value pair returned by the Huber estimator: a location and the final median absolute
    /// deviation about it. Both are NaN when every input sample was NaN.
    /// </summary>
    public struct RobustEstimation
    {
        double robustAverage;
        double sigma;

        /// <summary>
        /// Gets the robust average of this <see cref="RobustEstimation"/>.
        /// </summary>
        public double RobustAverage
        {
            get => robustAverage;
            internal set => robustAverage = value;
        }

        /// <summary>
        /// Gets the robust sigma of this <see cref="RobustEstimation"/>.
        /// </summary>
        public double Sigma
        {
            get => sigma;
            internal set => sigma = value;
        }

        /// <summary>
        /// Chaining to this() zeroes both fields first, which a struct needs before its property
        /// setters can run.
        /// </summary>
        public RobustEstimation(double robustAverage, double sigma)
            : this()
        {
            RobustAverage = robustAverage;
            Sigma = sigma;
        }

    }
}
