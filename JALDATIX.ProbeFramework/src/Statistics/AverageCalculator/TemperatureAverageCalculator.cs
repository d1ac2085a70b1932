using JALDATIX.ProbeFramework.Interfaces.Statistics;
using JALDATIX.ProbeFramework.Serializables.Structs;
using JALDATIX.Standard.Serializables;
using System;
using System.Collections.Generic;
using System.Linq;

namespace JALDATIX.ProbeFramework.Statistics.AverageCalculator
{
    /// <summary>
    /// Statistics of a series of <see cref="Temperature"/> values, computed on degree Celsius.
    /// Average and robust average are temperatures; spread and sigma are differences, so a spread
    /// of 2 °C is 3.6 °F and 2 K.
    /// </summary>
    [Serializable]
    public class TemperatureAverageCalculator : IAverageCalculator<Temperature, TemperatureDifference>
    {
        private readonly DoubleAverageCalculator _celsiusCalculator = new DoubleAverageCalculator();

        public Temperature GetAverage( IEnumerable<Temperature> values )
        {
            return Temperature.FromCelsius( _celsiusCalculator.GetAverage( values.Select( x => x.Celsius ) ) );
        }

        public Temperature GetRobustAverage( IEnumerable<Temperature> values )
        {
            return Temperature.FromCelsius( _celsiusCalculator.GetRobustAverage( values.Select( x => x.Celsius ) ) );
        }

        /// <summary>
        /// The range, warmest minus coldest value.
        /// </summary>
        public TemperatureDifference GetSpread( IEnumerable<Temperature> values )
        {
            return ToDifference( _celsiusCalculator.GetSpread( values.Select( x => x.Celsius ) ) );
        }

        /// <inheritdoc cref="DoubleAverageCalculator.GetSigma(IEnumerable{double})"/>
        public TemperatureDifference GetSigma( IEnumerable<Temperature> values )
        {
            return ToDifference( _celsiusCalculator.GetSigma( values.Select( x => x.Celsius ) ) );
        }

        /// <summary>
        /// A difference has no offset: one kelvin per degree Celsius and 9/5 degree Fahrenheit.
        /// </summary>
        private static TemperatureDifference ToDifference( double diffCelsius )
        {
            return new TemperatureDifference( diffCelsius, diffCelsius * 9.0 / 5.0, diffCelsius );
        }
    }
}
