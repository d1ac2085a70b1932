/*
 * Sample built from one ProbeMeasureValueTMHex reading. The base TewameterValues receives TEWL
 * together with the skin and ambient temperature and humidity. The same values and several more
 * are also copied into named properties here, with temperatures converted from Celsius. The raw
 * temperature and humidity grids are taken from the reading as 2D arrays.
 */
using JALDATIX.ProbeFramework.Serializables.Structs;
using JALDATIX.Standard.Serializables;
using System;

namespace JALDATIX.ProbeFramework.Serializables.ProbeSamples;

[Serializable]
public class TMHexSample : TMBaseSample
{
    #region Properties

    public double TEWL { get; set; }
    public double TEWL_Error { get; set; }
    public double TEHL { get; set; }
    public double TEHLWL { get; set; }
    /// <summary>
    /// Computed on every read rather than stored, e.g. TEHL 3.0 and TEHLWL 1.5 give 4.5.
    /// </summary>
    public double TLTotal => TEHL + TEHLWL;

    public double CH2OSkin { get; set; }
    public double CH2OAmbient { get; set; }

    /// <summary>
    /// Nullable, but the constructor always assigns it.
    /// </summary>
    public Temperature? TemperatureSkin { get; set; }
    /// <summary>
    /// The constructor sets none of these skin-error, ambient-sensor or STEWL properties, so they
    /// stay at their defaults until assigned.
    /// </summary>
    public TemperatureDifference TemperatureSkinErrorDifference { get; set; }
    public TemperatureDifference TemperatureSkinErrorLowerCeiling { get; set; }
    public TemperatureDifference TemperatureSkinErrorHigherCeiling { get; set; }
    public Temperature TemperatureAmbientSensor { get; set; }
    public double? RelativeHumidityAmbientSensor { get; set; }
    public Temperature TemperatureAmbient { get; set; }

    public double RelativeHumiditySkin { get; set; }
    public double RelativeHumidityAmbient { get; set; }

    public double STEWL { get; set; }

    public double[,] TemperatureRaw { get; set; }
    public double[,] RelativeHumidityRaw { get; set; }
    #endregion

    #region Constructors

    /// <summary>
    /// TSkin fills the base t1 slot and TAmbient the t2 slot; skin and ambient humidity likewise
    /// fill rh1 and rh2.
    /// </summary>
    public TMHexSample(ProbeMeasureValueTMHex measureValueTMHex) : base
        (
            measureValueTMHex.TEWL,
            measureValueTMHex.TSkin,
            measureValueTMHex.TAmbient,
            measureValueTMHex.rHSkin,
            measureValueTMHex.rHAmbient
        )
    {
        TEWL = measureValueTMHex.TEWL;
        TEWL_Error = measureValueTMHex.TEWL_err;

        TEHL = measureValueTMHex.TEHL;
        TEHLWL = measureValueTMHex.TEHLWL;

        CH2OSkin = measureValueTMHex.cH2OSkin;
        CH2OAmbient = measureValueTMHex.cH2OAmbient;

        TemperatureSkin = Temperature.FromCelsius(measureValueTMHex.TSkin);
        TemperatureAmbient = Temperature.FromCelsius(measureValueTMHex.TAmbient);

        RelativeHumiditySkin = measureValueTMHex.rHSkin;
        RelativeHumidityAmbient = measureValueTMHex.rHAmbient;

        // The grids come from the reading's own array getters.
        TemperatureRaw = measureValueTMHex.GetT_2DArray();
        RelativeHumidityRaw = measureValueTMHex.GetrH_2DArray();
    }

    #endregion
}
