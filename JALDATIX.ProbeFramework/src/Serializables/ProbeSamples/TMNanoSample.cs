/*
 * Tewameter sample that mirrors its base TewameterValues into named properties for TEWL and for
 * top and bottom temperature and humidity. The setters are internal, and changing them does not
 * update the base value.
 */
using JALDATIX.ProbeFramework.Serializables.Structs;
using JALDATIX.Standard.Serializables;

namespace JALDATIX.ProbeFramework.Serializables.ProbeSamples;

public class TMNanoSample : TMBaseSample
{
    #region Properties

    public double TEWL { get; internal set; }
    public Temperature TemperatureOnTop { get; internal set; }
    public Temperature TemperatureOnBottom { get; internal set; }
    public double RelativeHumidityOnTop { get; internal set; }
    public double RelativeHumidityOnBottom { get; internal set; }

    #endregion

    #region Constructors

    /// <summary>
    /// The Temperature values are copied as they are from the struct, with no unit conversion.
    /// </summary>
    public TMNanoSample(TewameterValues tewameterValues) : base(tewameterValues)
    {
        TEWL = tewameterValues.TEWL;
        TemperatureOnTop = tewameterValues.TemperatureTop;
        TemperatureOnBottom = tewameterValues.TemperatureBottom;
        RelativeHumidityOnTop = tewameterValues.RelativeHumidityTop;
        RelativeHumidityOnBottom = tewameterValues.RelativeHumidityBottom;
    }

    /// <summary>
    /// Here t1 becomes the top and t2 the bottom temperature, both read as Celsius; rh1 and rh2 map
    /// to top and bottom the same way.
    /// </summary>
    public TMNanoSample(double tewl, double t1, double t2, double rh1, double rh2) : base(tewl, t1, t2, rh1, rh2)
    {
        TEWL = tewl;
        TemperatureOnTop = Temperature.FromCelsius(t1);
        TemperatureOnBottom = Temperature.FromCelsius(t2);
        RelativeHumidityOnTop = rh1;
        RelativeHumidityOnBottom = rh2;
    }

    #endregion
}
