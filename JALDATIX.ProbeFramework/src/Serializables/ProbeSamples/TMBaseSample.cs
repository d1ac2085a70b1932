/*
 * Base sample for tewameter probes, holding one TewameterValues. It is left unset, built from TEWL
 * plus two temperatures and two humidities, or taken ready-made.
 */
using JALDATIX.ProbeFramework.Serializables.Structs;
using System;

namespace JALDATIX.ProbeFramework.Serializables.ProbeSamples;

[Serializable]
public class TMBaseSample : ProbeSampleBase
{
    public TewameterValues TewameterValues { get; set; }

    #region Constructors

    /// <summary>
    /// Leaves TewameterValues at its default until a caller or subclass assigns it.
    /// </summary>
    public TMBaseSample() : base()
    {

    }

    public TMBaseSample(double tewl, double t1, double t2, double rh1, double rh2) : base()
    {
        TewameterValues = new TewameterValues(tewl, t1, t2, rh1, rh2);
    }

    public TMBaseSample(TewameterValues tewameterValues) : base()
    {
        TewameterValues = tewameterValues;
    }

    #endregion
}
