/*
 * Holds the fitted upper and lower curves as MPA580Sample lists plus two optional PointD points;
 * every property stays null until a caller assigns it.
 */
using JALDATIX.Algorithms.MPA580;
using JALDATIX.Algorithms.MPA580.Structs;
using JALDATIX.ProbeFramework.Serializables.ProbeSamples;
using System.Collections.Generic;

namespace JALDATIX.ProbeFramework.Serializables.Models
{
    public class CutometerM1Results
    {
        public List<MPA580Sample> FitUpperCurve
        {
            get;
            set;
        }

        public List<MPA580Sample> FitLowerCurve
        {
            get;
            set;
        }

        public PointD? IP_Extension 
        { 
            get; 
            set; 
        }

        public PointD? IP_Recovery 
        { 
            get; 
            set; 
        }
    }
}
