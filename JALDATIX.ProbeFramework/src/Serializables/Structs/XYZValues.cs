using JALDATIX.Standard;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace JALDATIX.ProbeFramework.Serializables.Structs;

/// <summary>
/// XYZ Value stuct
/// </summary>
[Serializable]
public struct XYZValues : ISerializable, IEquatable<XYZValues>
{
	/// <summary>
	/// Gets the xyz x.
	/// </summary>
	public float X { get; internal set; }

	/// <summary>
	/// Gets the xyz y.
	/// </summary>
	public float Y { get; internal set; }

	/// <summary>
	/// Gets the xyz z.
	/// </summary>
	public float Z { get; internal set; }

	/// <summary>
	/// Initializes a new instance of the <see cref="XYZValues"/> struct.
	/// </summary>
	/// <param name="x">The xyz x.</param>
	/// <param name="y">The xyz y.</param>
	/// <param name="z">The xyz z.</param>
	public XYZValues(float x, float y, float z)
	{
		this.X = x;
		this.Y = y;
		this.Z = z;
	}

	/// <summary>
	/// Custom constructor to support <see cref="ISerializable" />.
	/// </summary>
	/// <param name="info">The <see cref="SerializationInfo" />.</param>
	/// <param name="context">The <see cref="StreamingContext" /></param>
	public XYZValues(SerializationInfo info, StreamingContext context)
	{
		// The keys "x", "y" and "z" must match those written in GetObjectData.
		X = (float)info.GetValue("x", typeof(float));
		Y = (float)info.GetValue("y", typeof(float));
		Z = (float)info.GetValue("z", typeof(float));
	}

	/// <summary>
	/// Custom serialization getter to support <see cref="ISerializable" />.
	/// </summary>
	/// <param name="info">The <see cref="SerializationInfo" />.</param>
	/// <param name="context">The <see cref="StreamingContext" /></param>
	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		info.AddValue("x", this.X, typeof(float));
		info.AddValue("y", this.Y, typeof(float));
		info.AddValue("z", this.Z, typeof(float));
	}

	/// <summary>
	/// Override for ToString.
	/// </summary>
	/// <returns>A string representing the XYZ values.</returns>
	public override string ToString()
	{
		return "XYZ (" + this.X.ToString("N2") + "/" + this.Y.ToString("N2") + "/" + this.Z.ToString("N2") + ")";
	}

	/// <inheritdoc/>
	public bool Equals(XYZValues other)
	{
		// This is exact float comparison. A value holding NaN is never equal to itself, and values
		// that differ only by rounding are unequal.
		return this.X == other.X && this.Y == other.Y && this.Z == other.Z;
	}

	/// <summary>
	/// Custom operator +
	/// </summary>
	/// <param name="first">The first.</param>
	/// <param name="second">The second.</param>
	/// <returns>Returns the sum of both.</returns>
	public static XYZValues operator +(XYZValues first, XYZValues second)
	{
		// Adds each component. Pair it with a divide operator to get an average.
		float tempX = first.X + second.X;
		float tempY = first.Y + second.Y;
		float tempZ = first.Z + second.Z;

		return new XYZValues(tempX, tempY, tempZ);
	}

	/// <summary>
	/// Custom operator /
	/// </summary>
	/// <param name="first">The first.</param>
	/// <param name="value">The value.</param>
	/// <returns>Returns the quotien.</returns>
	public static XYZValues operator /(XYZValues first, float value)
	{
		// Float division by zero throws nothing. It gives infinity, or NaN for a zero component.
		return new XYZValues
		{
			X = first.X / value,
			Y = first.Y / value,
			Z = first.Z / value,
		};
	}

	/// <summary>
	/// Custom operator /
	/// </summary>
	/// <param name="first">The first.</param>
	/// <param name="results">The results.</param>
	/// <returns>Returns the quotient.</returns>
	public static XYZValues operator /(XYZValues first, IEnumerable<XYZValues> results)
	{
		// Only the count of results is the divisor, so first must already be their sum. An empty
		// sequence gives infinity or NaN.
		var average = new XYZValues();
		int count = results.Count();
		average.X = first.X / count;
		average.Y = first.Y / count;
		average.Z = first.Z / count;
		return average;
	}
}
