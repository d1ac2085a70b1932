/*
 * Holds one sample with three readings, kept both as separate doubles and bundled in a
 * GlossyValues value.
 */
using JALDATIX.ProbeFramework.Serializables.Structs;
using System;

namespace JALDATIX.ProbeFramework.Serializables.ProbeSamples;

[Serializable]
public class GL200Sample : ProbeSampleBase
{
    /// <summary>
    /// Setting Gloss, Diffusion or DSC later does not update this value.
    /// </summary>
    public GlossyValues GlossyValues { get; private set; }

    public double Gloss { get; set; }
    public double Diffusion { get; set; }
    public double DSC { get; set; }

    public GL200Sample(double gloss, double diffusion, double dsc)
    {
        Gloss = gloss;
        Diffusion = diffusion;
        DSC = dsc;

        GlossyValues = new GlossyValues(gloss, diffusion, dsc);
    }

    /// <summary>
    /// Only GlossyValues is set here; Gloss, Diffusion and DSC stay 0.
    /// </summary>
    public GL200Sample(GlossyValues coloriValues)
    {
        GlossyValues = coloriValues;
    }
}
