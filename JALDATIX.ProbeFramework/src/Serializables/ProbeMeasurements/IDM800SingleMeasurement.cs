/*
 * Turns the takes of a single indentometer measurement into a last and an average IdmValue, and
 * shows them as the moisture line in ParameterString. It also copies the probe's diameter from the
 * wrapper it is built with. The base class calls the two recalculation overrides, for a full
 * refresh and when a take finishes. Both use one routine, so the two numbers always come from the
 * same take lists. Configuration changes do nothing here.
 */
using JALDATIX.ProbeFramework.Definitions.Enums;
using JALDATIX.ProbeFramework.Interfaces.EventArgs;
using JALDATIX.ProbeFramework.Serializables.ProbeConfigurations;
using JALDATIX.ProbeFramework.Serializables.ProbeSamples;
using JALDATIX.ProbeFramework.Serializables.ProbeTakes;
using JALDATIX.ProbeFramework.Serializables.ProbeWrapper;
using JALDATIX;
using System;
using System.Linq;

namespace JALDATIX.ProbeFramework.Serializables.ProbeMeasurements
{
    [Serializable]
    public class IDM800SingleMeasurement:
        SingleProbeMeasurementBase<IDM800Wrapper,IDM800Sample,IDM800SingleTake,IDM800Configuration>
    {
        /// <summary>
        /// Only the constructors that take a wrapper set this; the parameterless and type-only ones
        /// leave it at its default.
        /// </summary>
        public IndentometerDiameter Diameter { get; private set; }
        public double? IdmValueAverage { get; internal set; }

        public double? IdmValueLast { get; internal set; }

        /// <summary>
        /// Shows an empty value for any parameter that has not been calculated from a take yet.
        /// </summary>
        public override string ParameterString =>
            $"Moisture => Last: {IdmValueLast?.ToString("N2")} - Average: {IdmValueAverage?.ToString("N2")}";

        public IDM800SingleMeasurement()
        {
        }

        public IDM800SingleMeasurement(ProbeType type) : base(type)
        {
        }

        public IDM800SingleMeasurement(IDM800Wrapper probeWrapper, ProbeType type) : base(probeWrapper, type)
        {
            Diameter = probeWrapper.Diameter;
        }

        public IDM800SingleMeasurement(IDM800Wrapper probeWrapper, ProbeType type, IDM800Configuration configuration) :
            base(probeWrapper, type, configuration)
        {
            Diameter = probeWrapper.Diameter;
        }

        public override void RecalculateAllParameters()
        {
            RecalculateIdmParameters();
        }

        protected override void RecalculateAllParametersOnTakeFinished()
        {
            RecalculateIdmParameters();
        }

        protected override void HandleProbeConfigurationChanged(IMeasurementConfigurationChangedEventArgs e)
        {
        }
        private void RecalculateIdmParameters()
        {
            // Null when Takes is null or empty; otherwise the newest take's reading.
            IdmValueLast = Takes?.LastOrDefault()?.IdmValue.Value;

            // Enumerable.Average throws on an empty sequence, so the empty case is checked first
            // and maps to null. Example: readings of 40.0 and 42.5 average to 41.25, which
            // ParameterString shows as "41.25".
            if (TakesForAverage.Any())
            {
                IdmValueAverage = TakesForAverage.Average(x => x.IdmValue!.Value);
            }
            else
            {
                IdmValueAverage = null;
            }
        }
    }
}
