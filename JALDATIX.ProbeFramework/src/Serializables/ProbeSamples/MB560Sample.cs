/*
 * Holds a series of readings with their maximum, plus peak width and curve area, which no
 * constructor sets, so they stay 0 until assigned.
 */
using System;
using System.Collections.Generic;
using JALDATIX.ProbeFramework.Serializables.Structs;
using JALDATIX.Standard.Serializables;

namespace JALDATIX.ProbeFramework.Serializables.ProbeSamples
{
    [System.Serializable]
    public class MB560Sample : ProbeSampleBase
    {
        public List<double> MeiboValues { get; set; }
        public double MeiboMax { get; set; }
        public double PeakWidth { get; set; }
        public double CurveArea { get; set; }

        /// <summary>
        /// Leaves MeiboValues null, so code that reads the list must handle that case.
        /// </summary>
        public MB560Sample(double meiboMax) : base()
        {
            MeiboMax = meiboMax;
        }

        /// <summary>
        /// Stores the given list reference, not a copy, so later changes to the caller's list show
        /// up in this sample.
        /// </summary>
        public MB560Sample(List<double> meiboValues, double meiboMax) : base()
        {
            MeiboValues = meiboValues;
            MeiboMax = meiboMax;
        }
    }
}
