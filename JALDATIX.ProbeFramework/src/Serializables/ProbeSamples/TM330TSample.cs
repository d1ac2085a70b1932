/*
 * Sample holding three sets of tewameter readings, labelled A, B and C. Set A lives in the
 * inherited TewameterValues property, and the B and C sets have their own properties.
 */
using JALDATIX.ProbeFramework.Serializables.Structs;
using JALDATIX.Standard.Serializables;
using System;

namespace JALDATIX.ProbeFramework.Serializables.ProbeSamples;

[Serializable]
public class TM330TSample : TMBaseSample
{
    #region Properties

    /// <summary>
    /// Only an alias for the inherited TewameterValues, so writing either property changes both.
    /// </summary>
    public TewameterValues TewameterValues_A { get => TewameterValues; set => TewameterValues = value; }
    public TewameterValues TewameterValues_B { get; set; }
    public TewameterValues TewameterValues_C { get; set; }

    #endregion

    #region Constructors

    /// <summary>
    /// Only the five A readings go to the base constructor. The B and C groups are built here in
    /// the same tewl, t1, t2, rh1, rh2 order.
    /// </summary>
    public TM330TSample(double tewl_A, double t1_A, double t2_A, double rh1_A, double rh2_A,
        double tewl_B, double t1_B, double t2_B, double rh1_B, double rh2_B,
        double tewl_C, double t1_C, double t2_C, double rh1_C, double rh2_C) : base(tewl_A, t1_A, t2_A, rh1_A, rh2_A)
    {
        TewameterValues_B = new TewameterValues(tewl_B, t1_B, t2_B, rh1_B, rh2_B);
        TewameterValues_C = new TewameterValues(tewl_C, t1_C, t2_C, rh1_C, rh2_C);
    }

    /// <summary>
    /// The A set goes to the base as the inherited TewameterValues; B and C are stored as given.
    /// </summary>
    public TM330TSample(TewameterValues tewameterValues_A, TewameterValues tewameterValues_B, TewameterValues tewameterValues_C) : base(tewameterValues_A)
    {
        TewameterValues_B = tewameterValues_B;
        TewameterValues_C = tewameterValues_C;
    }

    #endregion
}
