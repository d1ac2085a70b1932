using System.Collections.Generic;

namespace JALDATIX.ProbeFramework.Interfaces.Statistics
{
    /// <summary>
    /// Following the sigma formula, values 1, 2 and 3 give an average of 2 and a sigma of sqrt(2 /
    /// 2) = 1. A single value makes n - 1 zero.
    /// </summary>
    public interface IAverageCalculator<T> where T : struct
    {
        T GetAverage(IEnumerable<T> values);

        T GetRobustAverage(IEnumerable<T> values);

        T GetSpread(IEnumerable<T> values);

        /// <summary>
        /// sigma:        Measurement uncertainty
        /// n:            Number of measurements
        /// Formula:      sigma = sqrt( sum( (xi - avg)^2 ) / ( n - 1) )
        /// Description:  This mean value gives an estimation of the average value uncertainty.
        /// </summary>
        T GetSigma(IEnumerable<T> values);
    }

    /// <summary>
    /// This form returns spread and sigma as T2, which can be a different type from the average T.
    /// </summary>
    public interface IAverageCalculator<T, T2> where T : struct where T2 : struct
    {
        T GetAverage(IEnumerable<T> values);

        T GetRobustAverage(IEnumerable<T> values);

        T2 GetSpread(IEnumerable<T> values);

        T2 GetSigma(IEnumerable<T> values);
    }
}
