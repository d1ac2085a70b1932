using JALDATIX.Standard;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace JALDATIX.ProbeFramework.Serializables.Structs;

/// <summary>
/// Glossy value stuct
/// </summary>
[Serializable]
public struct GlossyValues : ISerializable
{
	/// <summary>
	/// Gets the gloss.
	/// </summary>
	public double Gloss { get; internal set; }

	/// <summary>
	/// Gets the diffusion.
	/// </summary>
	public double Diffusion { get; internal set; }

	/// <summary>
	/// Gets the dsc.
	/// </summary>
	public double DSC { get; internal set; }

	/// <summary>
	/// Initializes a new instance of the <see cref="GlossyValues"/> struct.
	/// </summary>
	/// <param name="gloss">The gloss.</param>
	/// <param name="diffusion">The diffusion.</param>
	/// <param name="dsc">The dsc.</param>
	public GlossyValues(double gloss, double diffusion, double dsc)
	{
		this.Gloss = gloss;
		this.Diffusion = diffusion;
		this.DSC = dsc;
	}

	/// <summary>
	/// Custom constructor to support <see cref="ISerializable" />.
	/// </summary>
	/// <param name="info">The <see cref="SerializationInfo" />.</param>
	/// <param name="context">The <see cref="StreamingContext" /></param>
	public GlossyValues(SerializationInfo info, StreamingContext context)
	{
		// The keys must match GetObjectData exactly. Gloss is stored under "glossy", not "gloss".
		this.Gloss = (double)info.GetValue("glossy", typeof(double));
		this.Diffusion = (double)info.GetValue("diffusion", typeof(double));
		this.DSC = (double)info.GetValue("DSC", typeof(double));
	}

	/// <summary>
	/// Custom serialization getter to support <see cref="ISerializable" />.
	/// </summary>
	/// <param name="info">The <see cref="SerializationInfo" />.</param>
	/// <param name="context">The <see cref="StreamingContext" /></param>
	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		info.AddValue("glossy", this.Gloss, typeof(double));
		info.AddValue("diffusion", this.Diffusion, typeof(double));
		info.AddValue("DSC", this.DSC, typeof(double));
	}

	/// <summary>
	/// Override for ToString.
	/// </summary>
	/// <returns>A string representing the gloss values.</returns>
	public override string ToString()
	{
		return "Gloss/Diffusion/DSC (" + this.Gloss.ToString("N2") + "/"
			+ this.Diffusion.ToString("N2") + "/"
			+ this.DSC.ToString("N2") + ")";
	}

	/// <summary>
	/// Custom operator +
	/// </summary>
	/// <param name="first">The first.</param>
	/// <param name="second">The second.</param>
	/// <returns>Returns the sum of both.</returns>
	public static GlossyValues operator +(GlossyValues first, GlossyValues second)
	{
		// Each component adds independently.
		double tempGloss = first.Gloss + second.Gloss;
		double tempDiffusion = first.Diffusion + second.Diffusion;
		double tempDSC = first.DSC + second.DSC;

		return new GlossyValues(tempGloss, tempDiffusion, tempDSC);
	}

	/// <summary>
	/// Custom operator /
	/// </summary>
	/// <param name="first">The first.</param>
	/// <param name="value">The value.</param>
	/// <returns>Returns the quotien.</returns>
	public static GlossyValues operator /(GlossyValues first, float value)
	{
		// The float divisor is widened to double. Dividing by zero gives infinity or NaN rather
		// than an exception.
		return new GlossyValues
		{
			Gloss = first.Gloss / value,
			DSC = first.DSC / value,
			Diffusion = first.Diffusion / value,
		};
	}

	/// <summary>
	/// Custom operator /
	/// </summary>
	/// <param name="first">The first.</param>
	/// <param name="results">The results.</param>
	/// <returns>Returns the quotient.</returns>
	public static GlossyValues operator /(GlossyValues first, IEnumerable<GlossyValues> results)
	{
		// This is double divided by int, so it does not truncate. Only the count of results is
		// used, and first must already be their sum. An empty sequence gives infinity or NaN.
		var average = new GlossyValues();
		int count = results.Count();
		average.Gloss = first.Gloss / count;
		average.DSC = first.DSC / count;
		average.Diffusion = first.Diffusion / count;
		return average;
	}
}
