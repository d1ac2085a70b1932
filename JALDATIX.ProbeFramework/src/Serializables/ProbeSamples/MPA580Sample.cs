/*
 * Sample type that adds nothing to CutoBaseSample; its constructor passes the depth, pressure and
 * counter straight through.
 */
using System;

namespace JALDATIX.ProbeFramework.Serializables.ProbeSamples;

[Serializable]
public class MPA580Sample : CutoBaseSample
{
    #region Constructors

    public MPA580Sample(double penetrationDepthMillimeters, double pressureMbar, int counter) : base(penetrationDepthMillimeters, pressureMbar, counter)
    {

    }

    #endregion
}
