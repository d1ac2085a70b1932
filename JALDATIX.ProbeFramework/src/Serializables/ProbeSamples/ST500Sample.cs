using JALDATIX.Standard.Serializables;
using System;

namespace JALDATIX.ProbeFramework.Serializables.ProbeSamples;

[Serializable]
public class ST500Sample : ProbeSampleBase
{
    #region Properties

    public Temperature Temperature { get; set; }

    #endregion

    /// <summary>
    /// The input is in Celsius; the stored value is a Temperature.
    /// </summary>
    public ST500Sample(double temperatureCelsius)
    {
        Temperature = Temperature.FromCelsius(temperatureCelsius);
    }

    /// <summary>
    /// For JSON (the MDS 3000's measurement events): the constructor parameter above names no property.
    /// </summary>
    public ST500Sample()
    {
    }
}
