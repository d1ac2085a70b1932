using JALDATIX.Standard;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace JALDATIX.ProbeFramework.Serializables.Structs;

/// <summary>
/// LAB value struct
/// </summary>
[Serializable]
public struct LABValues : ISerializable
{
	/// <summary>
	/// Gets the lightness (L*).
	/// </summary>
	public float Lightness { get; internal set; }

	/// <summary>
	/// Gets the red-green axis (a*).
	/// </summary>
	public float RedGreenAxis { get; internal set; }

	/// <summary>
	/// Gets the yellow-blue axis (b*).
	/// </summary>
	public float YellowBlueAxis { get; internal set; }

	/// <summary>
	/// Gets the ITA value.
	/// </summary>
	public float ITA { get; internal set; }

	/// <summary>
	/// Initializes a new instance of the <see cref="LABValues"/> struct.
	/// </summary>
	/// <param name="l">The lightness.</param>
	/// <param name="a">The red-green axis.</param>
	/// <param name="b">The yellow-blue axis.</param>
	/// <param name="ita">The ita.</param>
	public LABValues(float l, float a, float b, float ita)
	{
		this.Lightness = l;
		this.RedGreenAxis = a;
		this.YellowBlueAxis = b;
		this.ITA = ita;
	}

	/// <summary>
	/// Custom constructor to support <see cref="ISerializable" />.
	/// </summary>
	/// <param name="info">The <see cref="SerializationInfo" />.</param>
	/// <param name="context">The <see cref="StreamingContext" /></param>
	public LABValues(SerializationInfo info, StreamingContext context)
	{
		// The keys "l", "a", "b" and "ita" must match those written in GetObjectData, or stored
		// values can no longer be read back.
		Lightness = (float)info.GetValue("l", typeof(float));
		RedGreenAxis = (float)info.GetValue("a", typeof(float));
		YellowBlueAxis = (float)info.GetValue("b", typeof(float));
		ITA = (float)info.GetValue("ita", typeof(float));
	}

	/// <summary>
	/// Custom serialization getter to support <see cref="ISerializable" />.
	/// </summary>
	/// <param name="info">The <see cref="SerializationInfo" />.</param>
	/// <param name="context">The <see cref="StreamingContext" /></param>
	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		info.AddValue("l", this.Lightness, typeof(float));
		info.AddValue("a", this.RedGreenAxis, typeof(float));
		info.AddValue("b", this.YellowBlueAxis, typeof(float));
		info.AddValue("ita", this.ITA, typeof(float));
	}

	/// <summary>
	/// Override for ToString.
	/// </summary>
	/// <returns>A string representing the LAB values.</returns>
	public override string ToString()
	{
		return "L*a*b* (" + this.Lightness.ToString("N2") + "/" + this.RedGreenAxis.ToString("N2") + "/" + this.YellowBlueAxis.ToString("N2") + ")"
			   + " ITA° " + this.ITA.ToString("N2");
	}

	/// <summary>
	/// Custom operator +
	/// </summary>
	/// <param name="first">The first.</param>
	/// <param name="second">The second.</param>
	/// <returns>Returns the sum of both.</returns>
	public static LABValues operator +(LABValues first, LABValues second)
	{
		// Adds each component as a float. Together with the divide operators this forms an
		// average: add N results, then divide by N.
		float tempL = first.Lightness + second.Lightness;
		float tempA = first.RedGreenAxis + second.RedGreenAxis;
		float tempB = first.YellowBlueAxis + second.YellowBlueAxis;
		float tempITA = first.ITA + second.ITA;

		return new LABValues(tempL, tempA, tempB, tempITA);
	}

	/// <summary>
	/// Custom operator /
	/// </summary>
	/// <param name="first">The first.</param>
	/// <param name="value">The value.</param>
	/// <returns>Returns the quotient of both.</returns>
	public static LABValues operator /(LABValues first, float value)
	{
		// Float division by zero throws nothing. It yields infinity, or NaN for a zero component.
		return new LABValues
		{
			Lightness = first.Lightness / value,
			RedGreenAxis = first.RedGreenAxis / value,
			YellowBlueAxis = first.YellowBlueAxis / value,
			ITA = first.ITA / value
		};
	}

	/// <summary>
	/// Custom operator /
	/// </summary>
	/// <param name="first">The first.</param>
	/// <param name="results">The results.</param>
	/// <returns>Returns the quotient of both.</returns>
	public static LABValues operator /(LABValues first, IEnumerable<LABValues> results)
	{
		// The elements of results are never read; only their count is the divisor. For an average,
		// first must be the sum of those same results. For example, an L sum of 150 over 3 results
		// gives L = 50. An empty sequence gives a count of 0, so the result is infinity or NaN.
		var average = new LABValues();
		int count = results.Count();
		average.Lightness = first.Lightness / count;
		average.RedGreenAxis = first.RedGreenAxis / count;
		average.YellowBlueAxis = first.YellowBlueAxis / count;
		average.ITA = first.ITA / count;
		return average;
	}
}
