/*
 * Sample type for temperature, humidity and an optional air pressure; it takes temperature in
 * Celsius and stores it as a Temperature value.
 */
using JALDATIX.Standard.Serializables;
using System;

namespace JALDATIX.ProbeFramework.Serializables.ProbeSamples;

[Serializable]
public class RTH100Sample : ProbeSampleBase
{
    #region Properties

    public Temperature Temperature { get; internal set; }
    public double Humidity { get; internal set; }
    /// <summary>
    /// Null when the caller omits the air pressure argument, since that parameter defaults to null.
    /// </summary>
    public double? AirPressure { get; internal set; }

    #endregion

    public RTH100Sample(double temperatureCelsius, double humidity, double? airPressure = default)
    {
        Temperature = Temperature.FromCelsius(temperatureCelsius);
        Humidity = humidity;
        AirPressure = airPressure;
    }
}
