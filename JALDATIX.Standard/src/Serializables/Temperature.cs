using System;
using System.Text.Json.Serialization;

namespace JALDATIX.Standard.Serializables
{
  /// <summary>
  /// An absolute temperature, stored in degree Celsius only; Fahrenheit and Kelvin are derived
  /// from it. [Serializable] for the binary formatter (TewameterValues stores it as a nested
  /// object) and System.Text.Json through the constructor, so the JSON form is {"Celsius":36.5}.
  /// </summary>
  [Serializable]
  public readonly struct Temperature
  {
    private readonly double celsius;

    /// <summary>
    /// Used by System.Text.Json: the parameter binds to the Celsius property by name.
    /// </summary>
    [JsonConstructor]
    private Temperature(double celsius)
    {
      this.celsius = celsius;
    }

    /// <summary>
    /// Gets the temperature in degree Celsius.
    /// </summary>
    public double Celsius => celsius;

    /// <summary>
    /// Creates a temperature from degree Celsius.
    /// </summary>
    public static Temperature FromCelsius(double celsius)
    {
      return new Temperature(celsius);
    }

    /// <summary>
    /// 0 °C is 32 °F and 100 °C is 212 °F.
    /// </summary>
    public static double CelsiusToFahrenheit(double celsius)
    {
      return celsius * 9.0 / 5.0 + 32.0;
    }

    /// <summary>
    /// 0 °C is 273.15 K.
    /// </summary>
    public static double CelsiusToKelvin(double celsius)
    {
      return celsius + 273.15;
    }

    /// <summary>
    /// All three units with one decimal in the current culture, e.g. "36.5 °C / 97.7 °F / 309.7 K".
    /// </summary>
    public override string ToString()
    {
      return ToString("C") + " / " + ToString("F") + " / " + ToString("K");
    }

    /// <summary>
    /// "C", "F" or "K" (any case) give that unit with one decimal, e.g. "36.5 °C". Any other
    /// format is a numeric format for the Celsius value without unit ("N2" gives "36.50"); null or
    /// empty gives ToString().
    /// </summary>
    public string ToString(string format)
    {
      switch (format?.ToUpperInvariant())
      {
        case null:
        case "":
          return ToString();
        case "C":
          return celsius.ToString("N1") + " °C";
        case "F":
          return CelsiusToFahrenheit(celsius).ToString("N1") + " °F";
        case "K":
          return CelsiusToKelvin(celsius).ToString("N1") + " K";
        default:
          return celsius.ToString(format);
      }
    }
  }
}
