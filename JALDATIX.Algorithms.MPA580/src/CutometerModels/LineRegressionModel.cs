/*
 * Holds a fitted line's intercept and slope with its RsQuare score; comparison uses RsQuare alone,
 * so sorting orders models by it, ascending.
 */
using System;

namespace JALDATIX.Algorithms.MPA580.CutometerModels
{
    /// <summary>
    /// A linear regression model.
    /// </summary>
    public class LineRegressionModel : IComparable<LineRegressionModel>
    {
        public double Intercept { get; set; }
        public double Slope { get; set; }
        public double RsQuare { get; set; }

        public int CompareTo(LineRegressionModel other)
        {
            return this.RsQuare.CompareTo(other.RsQuare);
        }

    }
}
