/*
 * Sample type carrying two readings, Melanin and Erythema, set by its one constructor and settable
 * afterwards.
 */
using System;

namespace JALDATIX.ProbeFramework.Serializables.ProbeSamples;

[Serializable]
public class MX18Sample : ProbeSampleBase
{
    public double Melanin { get; set; }
    public double Erythema { get; set; }

    public MX18Sample(double melanin, double erythema)
    {
        Melanin = melanin;
        Erythema = erythema;
    }
}
