using JALDATIX.ProbeFramework.Definitions.Enums;
using JALDATIX.ProbeFramework.Interfaces.EventArgs;
using JALDATIX.ProbeFramework.Serializables.ProbeConfigurations;
using JALDATIX.ProbeFramework.Serializables.ProbeSamples;
using JALDATIX.ProbeFramework.Serializables.ProbeTakes;
using JALDATIX.ProbeFramework.Serializables.ProbeWrapper;
using JALDATIX.ProbeFramework.Serializables.Structs;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Text.Json.Serialization;

namespace JALDATIX.ProbeFramework.Serializables.ProbeMeasurements
{
    [Serializable()]
    public class CL400SingleMeasurement : SingleProbeMeasurementBase<CL400Wrapper, CL400Sample, CL400SingleTake, CL400Configuration>
    {
        /// <summary>
        /// Lab value of the last take.
        /// </summary>
        public LABValues? LABLast { get; internal set; }
        /// <summary>
        /// Average Lab value of the measurement.
        /// </summary>
        public LABValues? LABAverage { get; internal set; }

        /// <summary>
        /// RGB value of the last take.
        /// </summary>
        public RGBValues? RGBLast { get; internal set; }
        /// <summary>
        /// Average Rgb value of the measurement.
        /// </summary>
        public RGBValues? RGBAverage { get; internal set; }

        /// <summary>
        /// XYZ value of the last take.
        /// </summary>
        public XYZValues? XYZLast { get; internal set; }
        /// <summary>
        /// Average XYZ value of the measurement.
        /// </summary>
        public XYZValues? XYZAverage { get; internal set; }

        /// <summary>
        /// A null value prints as an empty string, so before any take this reads "LAB =&gt; Last:
        /// - Average: " with blank fields.
        /// </summary>
        public override string ParameterString => $"LAB => Last: {LABLast} - Average: {LABAverage}"
                                                 + $"\nRGB => Last: {RGBLast} - Average: {RGBAverage}"
                                                 + $"\nXYZ => Last: {XYZLast} - Average: {XYZAverage}";

        public CL400SingleMeasurement() : base() { }

        public CL400SingleMeasurement(ProbeType type) : base(type) { }

        public CL400SingleMeasurement(CL400Wrapper probeWrapper, ProbeType type) : base(probeWrapper, type) { }

        public CL400SingleMeasurement(CL400Wrapper probeWrapper, ProbeType type, CL400Configuration configuration) : base(probeWrapper, type, configuration) { }

        public override void RecalculateAllParameters()
        {
            RecalculateColoriParameters();
        }

        protected override void RecalculateAllParametersOnTakeFinished()
        {
            RecalculateColoriParameters();
        }

        /// <summary>
        /// A configuration change starts no recalculation here; stored values stay until a take
        /// finishes or RecalculateAllParameters runs.
        /// </summary>
        protected override void HandleProbeConfigurationChanged(IMeasurementConfigurationChangedEventArgs e)
        { }

        /// <summary>
        /// Last values come from every take, averages only from TakesForAverage, so the last value
        /// may belong to a take that the averages leave out.
        /// </summary>
        private void RecalculateColoriParameters()
        {
            LABLast = Takes?.LastOrDefault()?.LAB.Value;

            RGBLast = Takes?.LastOrDefault()?.RGB.Value;

            XYZLast = Takes?.LastOrDefault()?.XYZ.Value;

            // This guard is required because a seedless Aggregate throws InvalidOperationException
            // on an empty sequence; with no counted takes, or one without all three values, the
            // averages are cleared instead.
            if (TakesForAverage.Any() && TakesForAverage.All(x => x.LAB != null && x.RGB != null && x.XYZ != null))
            {
                IEnumerable<LABValues> labTakes = TakesForAverage.Select(x => x.LAB.Value);
                // The Lab values are summed pairwise, and the sum is then passed with the same
                // sequence to the LABValues division operator.
                LABAverage = labTakes.Aggregate((a, b) => a + b) / labTakes;

                IEnumerable<RGBValues> rgbTakes = TakesForAverage.Select(x => x.RGB.Value);
                RGBAverage = rgbTakes.Aggregate((a, b) => a + b) / rgbTakes;

                IEnumerable<XYZValues> xyzTakes = TakesForAverage.Select(x => x.XYZ.Value);
                XYZAverage = xyzTakes.Aggregate((a, b) => a + b) / xyzTakes;
            }
            else
            {
                LABAverage = null;
                RGBAverage = null;
                XYZAverage = null;
            }
        }
    }
}
