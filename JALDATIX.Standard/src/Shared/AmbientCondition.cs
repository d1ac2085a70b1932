using JALDATIX.Standard.Serializables;

namespace JALDATIX
{
    /// <summary>
    /// The air around a measurement; each value is null where it was not measured.
    /// </summary>
    public struct AmbientCondition
    {
        public AmbientCondition(Temperature? temperature, double? humidityPercent, double? airPressureHpa)
        {
            Temperature = temperature;
            HumidityPercent = humidityPercent;
            AirPressureHpa = airPressureHpa;
        }

        public Temperature? Temperature { get; }
        public double? HumidityPercent { get; }
        public double? AirPressureHpa { get; }
    }
}
