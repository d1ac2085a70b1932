/*
 * Holds the results of an inflection-point analysis as plain settable properties: intercept and
 * slope for two lines, two points and six area values, with no logic of its own.
 */
using JALDATIX.Algorithms.MPA580.Structs;

namespace JALDATIX.Algorithms.MPA580.CutometerModels
{
    public class InflectionPointProcessing
    {
        /// <summary>
        /// A.Intercept
        /// </summary>
        public double CorelineExtC0 { get; set; }
        /// <summary>
        /// A.Slope
        /// </summary>
        public double CorelineExtC1 { get; set; }
        /// <summary>
        /// B.Intercept
        /// </summary>
        public double CorelineRecC0 { get; set; }
        /// <summary>
        /// B.Slope
        /// </summary>
        public double CorelineRecC1 { get; set; }
        public PointD IP_Recovery { get; set; }
        public PointD IP_Extension { get; set; }
        /// <summary>
        /// Each area is set independently; nothing here keeps the areas consistent with each other
        /// or with the line coefficients and points.
        /// </summary>
        public double AreaA { get; set; }
        public double AreaB { get; set; }
        public double AreaA0 { get; set; }
        public double AreaB0 { get; set; }
        public double AreaBv { get; set; }
        public double AreaBe { get; set; }
    }
}
