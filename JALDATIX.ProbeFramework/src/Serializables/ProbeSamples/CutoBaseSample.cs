/*
 * Holds one reading made of a penetration depth in millimetres, a pressure in millibar and an
 * integer counter. CTMiniSample derives from it without adding members and forwards the same three
 * values unchanged, so the two differ only by type.
 */
using System;
using JALDATIX.Standard.Serializables;

namespace JALDATIX.ProbeFramework.Serializables.ProbeSamples
{
    [System.Serializable]
    public class CutoBaseSample : ProbeSampleBase
    {
        public double PenetrationDepthMillimeters { get; set; }

        public double PressureMbar { get; set; }

        public int Counter { get; set; }

        public CutoBaseSample(double penetrationDepthMillimeters, double pressureMbar, int counter) : base()
        {
            PenetrationDepthMillimeters = penetrationDepthMillimeters;
            PressureMbar = pressureMbar;
            Counter = counter;
        }
    }

    [System.Serializable]
    public class CTMiniSample : CutoBaseSample
    {
        public CTMiniSample(double penetrationDepthMillimeters, double pressureMbar, int counter) : base(penetrationDepthMillimeters, pressureMbar, counter)
        {
        }
    }
}
