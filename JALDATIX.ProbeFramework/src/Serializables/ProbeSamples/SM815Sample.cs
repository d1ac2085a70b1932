/*
 * Sample type carrying one sebum reading set through the constructor.
 */
using System;

namespace JALDATIX.ProbeFramework.Serializables.ProbeSamples;

[Serializable]
public class SM815Sample : ProbeSampleBase
{
    public double Sebum { get; set; }

    public SM815Sample(double sebum)
    {
        Sebum = sebum;
    }
}
