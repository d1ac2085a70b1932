/*
 * Works out the last and the average Temperature over the takes of a single ST500 measurement.
 * Temperature is its own value type, not a double, so averaging goes through a
 * TemperatureAverageCalculator instead of Enumerable.Average. One routine serves both
 * recalculation hooks of the base class, and configuration changes are ignored. ParameterString
 * leaves the formatting of each value to Temperature itself.
 */
using JALDATIX.ProbeFramework.Definitions.Enums;
using JALDATIX.ProbeFramework.Interfaces.EventArgs;
using JALDATIX.ProbeFramework.Serializables.ProbeConfigurations;
using JALDATIX.ProbeFramework.Serializables.ProbeSamples;
using JALDATIX.ProbeFramework.Serializables.ProbeTakes;
using JALDATIX.ProbeFramework.Serializables.ProbeWrapper;
using JALDATIX.ProbeFramework.Statistics.AverageCalculator;
using JALDATIX.Standard.Serializables;
using System;
using System.Collections.Generic;
using System.Linq;

namespace JALDATIX.ProbeFramework.Serializables.ProbeMeasurements
{
    [Serializable]
    public class ST500SingleMeasurement :
        SingleProbeMeasurementBase<ST500Wrapper, ST500Sample, ST500SingleTake, ST500Configuration>
    {
        public Temperature? TemperatureAverage { get; internal set; }
        public Temperature? TemperatureLast { get; internal set; }

        /// <summary>
        /// With no format string, the Temperature's own ToString decides the text. A null value is
        /// shown as empty text.
        /// </summary>
        public override string ParameterString =>
            $"Temperature => Last: {TemperatureLast} - Average: {TemperatureAverage}";


        public ST500SingleMeasurement() : base()
        {
        }

        public ST500SingleMeasurement(ProbeType type)
            : base(type)
        {
        }

        public ST500SingleMeasurement(ST500Wrapper probeWrapper, ProbeType type)
            : base(probeWrapper, type)
        {
        }

        public ST500SingleMeasurement(ST500Wrapper probeWrapper, ProbeType type, ST500Configuration configuration) :
            base(probeWrapper, type, configuration)
        {
        }

        public override void RecalculateAllParameters()
        {
            RecalculateTemperatureParameters();
        }

        protected override void RecalculateAllParametersOnTakeFinished()
        {
            RecalculateTemperatureParameters();
        }

        /// <summary>
        /// Does nothing, so a changed configuration leaves both temperatures as they are.
        /// </summary>
        protected override void HandleProbeConfigurationChanged(IMeasurementConfigurationChangedEventArgs e)
        {
        }

        private void RecalculateTemperatureParameters()
        {
            // Null when there are no takes; otherwise the newest take's Temperature, unwrapped
            // from its nullable.
            TemperatureLast = Takes?.LastOrDefault()?.Temperature.Value;

            // With no takes to average, the average is cleared rather than left at an old value.
            if (TakesForAverage.Any())
            {
                // Select is deferred, so the readings are enumerated only when GetAverage walks
                // them.
                IEnumerable<Temperature> temps =TakesForAverage.Select(x => x.Temperature!.Value);
                var temperatureAverageCalculator = new TemperatureAverageCalculator();
                // A new calculator is made on each call, so no state carries over from one
                // recalculation to the next.
                TemperatureAverage = temperatureAverageCalculator.GetAverage(temps);
            }
            else
            {
                TemperatureAverage = null;
            }
        }
    }
}
