using System;

namespace JALDATIX.Algorithms.MPA580.CutometerModels
{
    /// <summary>
    /// Single sample of MPA580 with Elapsed time/Count, Pressure and Depth.
    /// Count / 100 = Elapsed time in seconds
    /// </summary>
    public class CutometerSample
    {
        /// <summary>
        /// Depth in mm.
        /// </summary>
        public double Depth { get; set; }
        /// <summary>
        /// Pressure in milliBars.
        /// </summary>
        public double Pressure { get; set; }
        /// <summary>
        /// Count (digit 0 ~ 255) 
        /// </summary>
        public int Count { get; set; }
        /// <summary>
        /// Elapsed Time in seconds (X axis)
        /// </summary>
        public double ElapsedTime => Count / 100d;
    }
}
