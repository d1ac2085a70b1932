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
    public class CL440SingleMeasurement : SingleProbeMeasurementBase<CL440Wrapper, CL440Sample, CL440SingleTake, CL440Configuration>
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
        /// A null value prints as an empty string, so cleared averages show as blank fields.
        /// </summary>
        public override string ParameterString => $"LAB => Last: {LABLast} - Average: {LABAverage}"
                                                 + $"\nRGB => Last: {RGBLast} - Average: {RGBAverage}"
                                                 + $"\nXYZ => Last: {XYZLast} - Average: {XYZAverage}";

        public CL440SingleMeasurement() : base() { }

        public CL440SingleMeasurement(ProbeType type) : base(type) { }

        public CL440SingleMeasurement(CL440Wrapper probeWrapper, ProbeType type) : base(probeWrapper, type) { }

        public CL440SingleMeasurement(CL440Wrapper probeWrapper, ProbeType type, CL440Configuration configuration) : base(probeWrapper, type, configuration) { }

        public override void RecalculateAllParameters()
        {
            RecalculateColoriParameters();
        }

        protected override void HandleProbeConfigurationChanged(IMeasurementConfigurationChangedEventArgs e)
        { }

        protected override void RecalculateAllParametersOnTakeFinished()
        {
            RecalculateColoriParameters();
        }

        private void RecalculateColoriParameters()
        {
            // If the last take has no LAB, RGB or XYZ value, the matching Last value becomes null
            // rather than throwing.
            LABLast = Takes?.LastOrDefault()?.LAB?.Value;

            RGBLast = Takes?.LastOrDefault()?.RGB?.Value;

            XYZLast = Takes?.LastOrDefault()?.XYZ?.Value;

            // Averages are only computed when the newest take and every counted take have all three
            // colour values; if any is missing, all three averages are cleared even when takes are counted.
            if (TakesForAverage.Any() && LABLast != null && RGBLast != null && XYZLast != null
                && TakesForAverage.All(x => x?.LAB?.Value != null && x.RGB?.Value != null && x.XYZ?.Value != null))
            {
                // Every counted take is read here without a null check, so each one must carry
                // LAB, RGB and XYZ; the guard above checked every counted take.
                IEnumerable<LABValues> labTakes = TakesForAverage.Select(x => x.LAB.Value);
                // The sum is passed with the same sequence to the LABValues division operator; the
                // guard above keeps the seedless Aggregate off an empty sequence.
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
