using System;
using System.Runtime.Serialization;

namespace JALDATIX.ProbeFramework.Serializables.Structs;

/// <summary>
/// Temperature difference struct
/// </summary>
[Serializable]
public struct TemperatureDifference : ISerializable
{
	/// <summary>
	/// Gets the difference in degree celsius.
	/// </summary>
	public double DiffCelsius { get; internal set; }

	/// <summary>
	/// Gets the difference in degree fahrenheit.
	/// </summary>
	public double DiffFahrenheit { get; internal set; }

	/// <summary>
	/// Gets the difference in kelvin.
	/// </summary>
	public double DiffKelvin { get; internal set; }

	/// <summary>
	/// Initializes a new instance of the <see cref="TemperatureDifference"/> struct.
	/// </summary>
	/// <param name="diffCelsius">The difference in degree celsius.</param>
	/// <param name="diffFahrenheit">The difference in degree fahrenheit.</param>
	/// <param name="diffKelvin">The difference in kelvin.</param>
	public TemperatureDifference(double diffCelsius, double diffFahrenheit, double diffKelvin)
	{
		// The three units are stored as given and never converted. The caller must keep them
		// consistent. A difference has no offset, so 2 °C corresponds to 3.6 °F and 2 K.
		this.DiffCelsius = diffCelsius;
		this.DiffFahrenheit = diffFahrenheit;
		this.DiffKelvin = diffKelvin;
	}

	/// <summary>
	/// Custom constructor to support <see cref="ISerializable" />.
	/// </summary>
	/// <param name="info">The <see cref="SerializationInfo" />.</param>
	/// <param name="context">The <see cref="StreamingContext" /></param>
	public TemperatureDifference(SerializationInfo info, StreamingContext context)
	{
		// The keys must match those written in GetObjectData.
		this.DiffCelsius = (double)info.GetValue("diffCelsius", typeof(double));
		this.DiffFahrenheit = (double)info.GetValue("diffFahrenheit", typeof(double));
		this.DiffKelvin = (double)info.GetValue("diffKelvin", typeof(double));
	}

	/// <summary>
	/// Custom serialization getter to support <see cref="ISerializable" />.
	/// </summary>
	/// <param name="info">The <see cref="SerializationInfo" />.</param>
	/// <param name="context">The <see cref="StreamingContext" /></param>
	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		info.AddValue("diffCelsius", this.DiffCelsius, typeof(double));
		info.AddValue("diffFahrenheit", this.DiffFahrenheit, typeof(double));
		info.AddValue("diffKelvin", this.DiffKelvin, typeof(double));
	}

	/// <summary>
	/// Override for ToString.
	/// </summary>
	/// <returns>A string representing the temperature difference.</returns>
	public override string ToString()
	{
		// "N1" rounds to one decimal and uses the current culture's separators.
		return this.DiffCelsius.ToString("N1") + " °C / "
			+ this.DiffFahrenheit.ToString("N1") + " °F / "
			+ this.DiffKelvin.ToString("N1") + " K";
	}

	/// <summary>
	/// Gets a formatted string
	/// </summary>
	/// <param name="stringFormat">The desired temperature-format (C, F, K)</param>
	/// <returns>A formatted string representation</returns>
	public string ToString(string stringFormat)
	{
		// ToUpper makes "c", "f" and "k" match as well. A null argument throws here. Any other
		// letter falls back to the three-unit ToString().
		stringFormat = stringFormat.ToUpper();
		return stringFormat == "C"
			   ? this.DiffCelsius.ToString("N1") + " °C"
			   : stringFormat == "F"
				? this.DiffFahrenheit.ToString("N1") + " °F"
				: stringFormat == "K"
					? this.DiffKelvin.ToString("N1") + " K"
					: ToString();
	}
}
