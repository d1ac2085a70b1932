using JALDATIX.Standard;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace JALDATIX.ProbeFramework.Serializables.Structs;

/// <summary>
/// RGB Value stuct
/// </summary>
[Serializable]
public struct RGBValues : ISerializable
{
	/// <summary>
	/// Color value for Red
	/// </summary>
	public byte R { get; internal set; }

	/// <summary>
	/// Color value for Green
	/// </summary>
	public byte G { get; internal set; }

	/// <summary>
	/// Color value for Blue
	/// </summary>
	public byte B { get; internal set; }

	/// <summary>
	/// Initializes a new instance of the <see cref="RGBValues"/> struct.
	/// </summary>
	/// <param name="r">The r.</param>
	/// <param name="g">The g.</param>
	/// <param name="b">The b.</param>
	public RGBValues(byte r, byte g, byte b)
	{
		this.R = r;
		this.G = g;
		this.B = b;
	}

	/// <summary>
	/// Custom constructor to support <see cref="ISerializable" />.
	/// </summary>
	/// <param name="info">The <see cref="SerializationInfo" />.</param>
	/// <param name="context">The <see cref="StreamingContext" /></param>
	public RGBValues(SerializationInfo info, StreamingContext context)
	{
		// The keys "r", "g" and "b" must match those written in GetObjectData.
		R = (byte)info.GetValue("r", typeof(byte));
		G = (byte)info.GetValue("g", typeof(byte));
		B = (byte)info.GetValue("b", typeof(byte));
	}

	/// <summary>
	/// Custom serialization getter to support <see cref="ISerializable" />.
	/// </summary>
	/// <param name="info">The <see cref="SerializationInfo" />.</param>
	/// <param name="context">The <see cref="StreamingContext" /></param>
	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		info.AddValue("r", this.R, typeof(byte));
		info.AddValue("g", this.G, typeof(byte));
		info.AddValue("b", this.B, typeof(byte));
	}

	/// <summary>
	/// Override for ToString
	/// </summary>
	/// <returns>A string represeting the RGB Values.</returns>
	public override string ToString()
	{
		return string.Format("RGB ({0}/{1}/{2})", this.R, this.G, this.B);
	}

	/// <summary>
	/// Custom operator +
	/// </summary>
	/// <param name="first">The first.</param>
	/// <param name="second">The second.</param>
	/// <returns>Returns the sum of both.</returns>
	public static RGBValues operator +(RGBValues first, RGBValues second)
	{
		// Each channel saturates at 255 instead of wrapping. For example, three readings with R =
		// 120 sum to 255, not 360, so the division by the readings sums them itself.
		byte tempR = AddBytesWithClamp(first.R, second.R);
		byte tempG = AddBytesWithClamp(first.G, second.G);
		byte tempB = AddBytesWithClamp(first.B, second.B);

		return new RGBValues(tempR, tempG, tempB);
	}

	/// <summary>
	/// Custom operator /
	/// </summary>
	/// <param name="first">The first.</param>
	/// <param name="value">The value.</param>
	/// <returns>Returns the quotient.</returns>
	public static RGBValues operator /(RGBValues first, float value)
	{
		// The float quotient is cast to byte, which truncates. For example, 255 / 2f = 127.5
		// becomes 127.
		return new RGBValues
		{
			R = (byte)(first.R / value),
			G = (byte)(first.G / value),
			B = (byte)(first.B / value)
		};
	}

	/// <summary>
	/// Custom operator /
	/// </summary>
	/// <param name="first">The first.</param>
	/// <param name="results">The results.</param>
	/// <returns>Returns the quotient.</returns>
	public static RGBValues operator /(RGBValues first, IEnumerable<RGBValues> results)
	{
		// The channels of the results are summed in int, as first, a byte sum, stops at 255. This is
		// integer division, so it truncates: 200 / 3 = 66. An empty results gives a count of 0 and
		// throws DivideByZeroException.
		var average = new RGBValues();
		int count = results.Count();
		average.R = (byte)(results.Sum(x => x.R) / count);
		average.G = (byte)(results.Sum(x => x.G) / count);
		average.B = (byte)(results.Sum(x => x.B) / count);
		return average;
	}

	/// <summary>
	/// The sum is taken in int so it can exceed 255 before being clamped.
	/// </summary>
	private static byte AddBytesWithClamp(byte first, byte second)
	{
		int result = first + second;

		if (result > 255)
		{
			return 255;
		}
		else if (result < 0)
		{
			return 0;
		}
		else
		{
			return (byte)result;
		}
	}
}
