using System;
using System.Runtime.Serialization;
using JALDATIX.Standard;
using JALDATIX.Standard.Serializables;

namespace JALDATIX.ProbeFramework.Serializables.Structs;

/// <summary>
/// The Tewameter values struct.
/// </summary>
[Serializable]
public struct TewameterValues : ISerializable
{
	/// <summary>
	/// Gets or sets the tewl.
	/// </summary>
	public double TEWL { get; set; }

	/// <summary>
	/// Gets or sets the temperature top.
	/// </summary>
	public Temperature TemperatureTop { get; set; }

	/// <summary>
	/// Gets or sets the temperature bottom.
	/// </summary>
	public Temperature TemperatureBottom { get; set; }

	/// <summary>
	/// Gets or sets the relative humidity top.
	/// </summary>
	public double RelativeHumidityTop { get; set; }

	/// <summary>
	/// Gets or sets the relative humidity bottom.
	/// </summary>
	public double RelativeHumidityBottom { get; set; }

	/// <summary>
	/// Initializes a new instance of the <see cref="TewameterValues"/> struct.
	/// </summary>
	/// <param name="tewl">The tewl.</param>
	/// <param name="temperatureTopCelsius">The temperature top (in degree celsius).</param>
	/// <param name="temperatureBottomCelsius">The temperature bottom (in degree celsius).</param>
	/// <param name="relativeHumidityTop">The relative humidity top.</param>
	/// <param name="relativeHumidityBottom">The relative humidity bottom.</param>
	public TewameterValues(double tewl, double temperatureTopCelsius, double temperatureBottomCelsius, double relativeHumidityTop, double relativeHumidityBottom)
	{
		// The Celsius inputs are wrapped through Temperature.FromCelsius. The humidities and TEWL
		// are stored unchanged.
		this.TEWL = tewl;
		this.TemperatureTop = Temperature.FromCelsius(temperatureTopCelsius);
		this.TemperatureBottom = Temperature.FromCelsius(temperatureBottomCelsius);
		this.RelativeHumidityTop = relativeHumidityTop;
		this.RelativeHumidityBottom = relativeHumidityBottom;
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="TewameterValues"/> struct.
	/// </summary>
	/// <param name="tewl">The tewl.</param>
	/// <param name="temperatureTop">The temperature top.</param>
	/// <param name="temperatureBottom">The temperature bottom.</param>
	/// <param name="relativeHumidityTop">The relative humidity top.</param>
	/// <param name="relativeHumidityBottom">The relative humidity bottom.</param>
	public TewameterValues(double tewl, Temperature temperatureTop, Temperature temperatureBottom, double relativeHumidityTop, double relativeHumidityBottom)
	{
		// The Temperature values are stored as passed, with no unit conversion.
		this.TEWL = tewl;
		this.TemperatureTop = temperatureTop;
		this.TemperatureBottom = temperatureBottom;
		this.RelativeHumidityTop = relativeHumidityTop;
		this.RelativeHumidityBottom = relativeHumidityBottom;
	}

	/// <summary>
	/// Custom constructor to support <see cref="ISerializable" />.
	/// </summary>
	/// <param name="info">The <see cref="SerializationInfo" />.</param>
	/// <param name="context">The <see cref="StreamingContext" /></param>
	public TewameterValues(SerializationInfo info, StreamingContext context)
	{
		// The keys must match GetObjectData. The Temperature fields travel as nested objects, so
		// the formatter in use must also be able to serialise Temperature.
		this.TEWL = (double)info.GetValue("tewl", typeof(double));
		this.TemperatureTop = (Temperature)info.GetValue("temperatureTop", typeof(Temperature));
		this.TemperatureBottom = (Temperature)info.GetValue("temperatureBottom", typeof(Temperature));
		this.RelativeHumidityTop = (double)info.GetValue("relativeHumidityTop", typeof(double));
		this.RelativeHumidityBottom = (double)info.GetValue("relativeHumidityBottom", typeof(double));
	}

	/// <summary>
	/// Custom serialization getter to support <see cref="ISerializable" />.
	/// </summary>
	/// <param name="info">The <see cref="SerializationInfo" />.</param>
	/// <param name="context">The <see cref="StreamingContext" /></param>
	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		info.AddValue("tewl", this.TEWL, typeof(double));
		info.AddValue("temperatureTop", this.TemperatureTop, typeof(Temperature));
		info.AddValue("temperatureBottom", this.TemperatureBottom, typeof(Temperature));
		info.AddValue("relativeHumidityTop", this.RelativeHumidityTop, typeof(double));
		info.AddValue("relativeHumidityBottom", this.RelativeHumidityBottom, typeof(double));
	}
}
