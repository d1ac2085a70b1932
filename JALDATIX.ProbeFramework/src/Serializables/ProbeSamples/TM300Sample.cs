/*
 * Sample type that adds nothing to TMBaseSample. Each constructor forwards to the matching base
 * constructor, so the parameterless one leaves TewameterValues unset.
 */
using JALDATIX.ProbeFramework.Serializables.Structs;
using System;

namespace JALDATIX.ProbeFramework.Serializables.ProbeSamples;

[Serializable]
public class TM300Sample : TMBaseSample
{
    #region Constructors

    public TM300Sample() : base()
    {

    }

    public TM300Sample(TewameterValues tewameterValues) : base(tewameterValues)
    {

    }

    public TM300Sample(double tewl, double t1, double t2, double rh1, double rh2) : base(tewl, t1, t2, rh1, rh2)
    {

    }

    #endregion
}
