/*
 * Sample type carrying a single reading, IdmValue, set through the constructor.
 */
using System;

namespace JALDATIX.ProbeFramework.Serializables.ProbeSamples;

[Serializable]
public class IDM800Sample : ProbeSampleBase
{
    public double IdmValue { get; set; }

    public IDM800Sample(double idmValue)
    {
        IdmValue = idmValue;
    }
}
