/*
 * Sample type carrying a single pH reading, set through the constructor.
 */
using System;

namespace JALDATIX.ProbeFramework.Serializables.ProbeSamples;

[Serializable]
public class PH905Sample : ProbeSampleBase
{
    public double PHValue { get; set; }

    public PH905Sample(double phValue)
    {
        PHValue = phValue;
    }
}
