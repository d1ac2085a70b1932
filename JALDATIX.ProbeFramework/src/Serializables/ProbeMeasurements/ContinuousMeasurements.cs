/*
 * Holds continuous measurement results for several probe types and turns them into summary values
 * and report text. Each class plugs its own wrapper, event-args, sample, take and configuration
 * types into a generic continuous-measurement base. Two values are kept per measurement: a last
 * value, which is the final value in the newest take, and an average, which is the mean of the
 * per-take averages over TakesForAverage. Both are recomputed whenever RecalculateAllParameters is
 * called or a take finishes. ParameterString builds a text report from these values and each
 * take's robust average and sigma. The TM probes share TMBaseContinuousMeasurement, which computes
 * the TEWL values and exposes them to the base as CurrentAverage and CurrentSpread.
 */
using JALDATIX.ProbeFramework.Definitions.Enums;
using JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeMeasurementEventArgs;
using JALDATIX.ProbeFramework.Interfaces.EventArgs;
using JALDATIX.ProbeFramework.Serializables.ProbeConfigurations;
using JALDATIX.ProbeFramework.Serializables.ProbeSamples;
using JALDATIX.ProbeFramework.Serializables.ProbeTakes;
using JALDATIX.ProbeFramework.Serializables.ProbeWrapper;
using JALDATIX.ProbeFramework.Serializables.Structs;
using JALDATIX.ProbeFramework.Statistics.AverageCalculator;
using JALDATIX.Standard.Serializables;
using System;
using System.Linq;
using System.Text;
using static JALDATIX.ProbeFramework.Serializables.ProbeConfigurations.PH905Configuration;
using static JALDATIX.ProbeFramework.Serializables.ProbeConfigurations.ST500Configuration;
using static JALDATIX.ProbeFramework.Serializables.ProbeConfigurations.TMHexConfiguration;

namespace JALDATIX.ProbeFramework.Serializables.ProbeMeasurements
{
    /// <summary>
    /// Measurement for the PH905 probe, whose per-take values are read from each take's
    /// PHValueContainer.
    /// </summary>
    [Serializable]
    public class PH905ContinuousMeasurement : ContinuousProbeMeasurementBase
        <
            PH905Wrapper,
            PH905MeasurementEventArgs,
            PH905Sample,
            PH905ContinuousTake,
            PH905Configuration
        > 
    {
        /// <summary>
        /// Mean of the per-take averages over TakesForAverage. It is null when that set is empty or
        /// when no take in it has an average yet.
        /// </summary>
        public double? PHValueAverage { get; internal set; }

        /// <summary>
        /// Final value in the newest take's container, or null when there are no takes.
        /// </summary>
        public double? PHValueLast { get; internal set; }

        public override string ParameterString
        {
            get
            {
                // Takes are numbered from 1 in the report, in the order Takes yields them.
                int takeCounter = 1;

                var stringBuilder = new StringBuilder();
                // A value that is not set yet is shown as empty text.
                stringBuilder.Append
                    (
                    "Moisture => Last: " + PHValueLast?.ToString("N2") + ", Avg: " + PHValueAverage?.ToString("N2")
                    );

                // Adds one line per take with its sample count, robust average and sigma.
                foreach (var take in Takes)
                {
                    int valuesCount = take.Samples.Count;
                    // N2 formatting gives two decimals using the current culture, so a robust
                    // average of 6.8349 prints as 6.83.
                    double robustAverage = take.PHValueContainer.RobustAverageValue.Value;
                    double robustSigma = take.PHValueContainer.SigmaValue.Value;

                    stringBuilder.Append
                        (
                        "\n" + "Take " + (takeCounter++) 
                        + " => Values: " + valuesCount 
                        + " - R.Avg: " + robustAverage.ToString("N2")
                        + " - Sigma: " + robustSigma.ToString("N2")
                        );
                }

                return stringBuilder.ToString();
            }
        }

        public PH905ContinuousMeasurement() : base()
        { }

        public PH905ContinuousMeasurement(ProbeType type) : base(type)
        { }

        public PH905ContinuousMeasurement(PH905Wrapper probeWrapper, ProbeType type)
            : base(probeWrapper, type)
        { }

        public PH905ContinuousMeasurement(PH905Wrapper probeWrapper, ProbeType type, PH905Configuration configuration) 
            : base(probeWrapper, type, configuration)
        { }

        /// <summary>
        /// The public entry point and the take-finished hook below run the same recalculation, so
        /// the result does not depend on which path triggered it.
        /// </summary>
        public override void RecalculateAllParameters()
        {
            RecalculatePhParameters();            
        }
        
        protected override void RecalculateAllParametersOnTakeFinished()
        {
            RecalculatePhParameters();
        }

        protected override void HandleProbeConfigurationChanged(IMeasurementConfigurationChangedEventArgs e)
        {
            // Nothing to do for this probe
        }
        

        private void RecalculatePhParameters()
        {
            // The null-conditional operators make an empty or absent Takes yield null instead of
            // throwing.
            PHValueLast = Takes?.LastOrDefault()?.PHValueContainer.Values.LastOrDefault();

            // Average with a nullable selector skips nulls and returns null when nothing is left.
            // For example, take averages of 6.0, 7.0 and null give 6.5.
            if (TakesForAverage.Any())
                PHValueAverage = TakesForAverage
                    .Where(x => x.PHValueContainer.AverageValue.HasValue)
                    .Average(x => x.PHValueContainer.AverageValue);
            else
                PHValueAverage = null;
        }
    }

    /// <summary>
    /// Measurement for the ST500 probe. Its values are Temperature structs rather than doubles, so
    /// averaging goes through TemperatureAverageCalculator.
    /// </summary>
    [Serializable]
    public class ST500ContinuousMeasurement : ContinuousProbeMeasurementBase
        <
            ST500Wrapper,
            ST500MeasurementEventArgs,
            ST500Sample,
            ST500ContinuousTake,
            ST500Configuration
        >
    {
        /// <summary>
        /// Average of the per-take temperature averages, or null when no take in TakesForAverage
        /// has one.
        /// </summary>
        public Temperature? TemperatureAverage { get; internal set; }

        /// <summary>
        /// Final temperature of the newest take, or null when there are no takes.
        /// </summary>
        public Temperature? TemperatureLast { get; internal set; }

        public override string ParameterString
        {
            get
            {
                int takeCounter = 1;

                var stringBuilder = new StringBuilder();
                // A null Temperature? interpolates as empty text, so an unset last or average
                // value shows nothing after the label.
                stringBuilder.Append
                    (
                    $"Temperature => Last: {TemperatureLast}, Avg: {TemperatureAverage}"
                    );

                foreach (var take in Takes)
                {
                    int valuesCount = take.Samples.Count;
                    // The sigma is typed as TemperatureDifference rather than Temperature. Both
                    // are printed through their own ToString in the interpolated line below.
                    Temperature robustAverage = take.TemperatureValueContainer.RobustAverageValue.Value;
                    TemperatureDifference robustSigma = take.TemperatureValueContainer.SigmaValue.Value;

                    stringBuilder.Append
                        (
                        $"\n" +
                        $"Take {takeCounter++} => Values: {valuesCount} - R.Avg: {robustAverage} - Sigma: {robustSigma}"
                        );
                }

                return stringBuilder.ToString();
            }
        }

        public ST500ContinuousMeasurement() : base()
        { }

        public ST500ContinuousMeasurement(ProbeType type) : base(type)
        { }

        public ST500ContinuousMeasurement(ST500Wrapper probeWrapper, ProbeType type)
            : base(probeWrapper, type)
        { }

        public ST500ContinuousMeasurement(ST500Wrapper probeWrapper, ProbeType type, ST500Configuration configuration) 
            : base(probeWrapper, type, configuration)
        { }

        /// <summary>
        /// Runs the same recalculation as the take-finished hook.
        /// </summary>
        public override void RecalculateAllParameters()
        {
            RecalculateTemperatureParameters();            
        }

        protected override void RecalculateAllParametersOnTakeFinished()
        {
            RecalculateTemperatureParameters();
        }

        protected override void HandleProbeConfigurationChanged(IMeasurementConfigurationChangedEventArgs e)
        {
            // Nothing to do for this probe
        }
        

        /// <summary>
        /// Refreshes TemperatureLast and TemperatureAverage from the current takes.
        /// </summary>
        private void RecalculateTemperatureParameters()
        {
            // Last values
            TemperatureLast = Takes?.LastOrDefault()?.TemperatureValueContainer.Values.LastOrDefault();

            // Continue averaging
            if (TakesForAverage.Any(x => x.TemperatureValueContainer.AverageValue.HasValue))
            {
                // The guard above makes sure at least one take has an average, so the calculator
                // never receives an empty sequence. The query is deferred and is only enumerated
                // inside GetAverage.
                var filteredTemperatures = TakesForAverage
                    .Where(x => x.TemperatureValueContainer.AverageValue.HasValue)
                    .Select(x => x.TemperatureValueContainer.AverageValue.Value);

                // A new calculator is created on each recalculation; no calculator state carries
                // over between calls.
                TemperatureAverageCalculator averageCalculator = new TemperatureAverageCalculator();
                TemperatureAverage = averageCalculator.GetAverage(filteredTemperatures);
            }
            else
                TemperatureAverage = null;
        }
    }

    /// <summary>
    /// Measurement for the TM300 probe. All TEWL handling, including the report text, comes from
    /// TMBaseContinuousMeasurement.
    /// </summary>
    [Serializable]
    public class TM300ContinuousMeasurement : TMBaseContinuousMeasurement
        <
            TM300Wrapper,
            TM300MeasurementEventArgs,
            TM300Sample,
            TM300ContinuousTake,
            TM300Configuration
        >
    {
        public TM300ContinuousMeasurement() : base()
        { }

        public TM300ContinuousMeasurement(TM300Wrapper probeWrapper, ProbeType type)
            : base(probeWrapper, type)
        { }

        public TM300ContinuousMeasurement(TM300Wrapper probeWrapper, ProbeType type, TM300Configuration configuration) 
            : base(probeWrapper, type, configuration)
        { }

        /// <summary>
        /// Defers entirely to the inherited TEWL recalculation, so the behaviour is the same as not
        /// overriding.
        /// </summary>
        protected override void RecalculateAllParametersOnTakeFinished()
        {
            base.RecalculateAllParametersOnTakeFinished();
        }
    }

    /// <summary>
    /// Measurement for the TM330T probe. It redeclares the TEWL properties and recalculates them
    /// itself, then mirrors them into the inherited ones.
    /// </summary>
    [Serializable]
    public class TM330TContinuousMeasurement : TMBaseContinuousMeasurement
        <
            TM330TWrapper,
            TM330TMeasurementEventArgs,
            TM330TSample,
            TM330TContinuousTake,
            TM330TConfiguration
        > 
    {
        /// <summary>
        /// These hide the inherited TEWLAverage and TEWLLast. A reference typed as the base class
        /// reads the inherited properties, which the recalculation in this class keeps equal to these.
        /// </summary>
        public new double? TEWLAverage { get; internal set; }

        /// <summary>
        /// Final TEWL value of the newest take, or null when there are no takes.
        /// </summary>
        public new double? TEWLLast { get; internal set; }

        public override string ParameterString
        {
            get
            {
                int takeCounter = 1;

                var stringBuilder = new StringBuilder();
                // A value that is not set yet is shown as empty text.
                stringBuilder.Append
                    (
                    "Moisture => Last: " + TEWLLast?.ToString("N2") + ", Avg: " + TEWLAverage?.ToString("N2")
                    );

                // One line per take, built from each take's TEWLCurve.
                foreach (var take in Takes)
                {
                    int valuesCount = take.Samples.Count;
                    double robustAverage = take.TEWLCurve.RobustAverageValue.Value;
                    double robustSigma = take.TEWLCurve.SigmaValue.Value;

                    stringBuilder.Append
                        (
                        "\n" + "Take " + (takeCounter++) 
                        + " => Values: " + valuesCount 
                        + " - R.Avg: " + robustAverage.ToString("N2")
                        + " - Sigma: " + robustSigma.ToString("N2")
                        );
                }

                return stringBuilder.ToString();
            }
        }

        public TM330TContinuousMeasurement() : base()
        { }

        public TM330TContinuousMeasurement(ProbeType type) : base(type)
        { }

        public TM330TContinuousMeasurement(TM330TWrapper probeWrapper, ProbeType type)
            : base(probeWrapper, type)
        { }

        public TM330TContinuousMeasurement(TM330TWrapper probeWrapper, ProbeType type, TM330TConfiguration configuration) 
            : base(probeWrapper, type, configuration)
        { }

        /// <summary>
        /// Both recalculation entry points run RecalculateTEWLParameters, which also updates the
        /// inherited properties.
        /// </summary>
        public override void RecalculateAllParameters()
        {
            RecalculateTEWLParameters();            
        }
        
        protected override void RecalculateAllParametersOnTakeFinished()
        {
            RecalculateTEWLParameters();
        }

        protected override void HandleProbeConfigurationChanged(IMeasurementConfigurationChangedEventArgs e)
        {
            // Nothing to do for this probe
        }
        
        private void RecalculateTEWLParameters()
        {
            // The null-conditional operators return null when Takes is absent or empty.
            TEWLLast = Takes?.LastOrDefault()?.TEWLCurve.Values.LastOrDefault();

            // The nullable Average ignores takes without a TEWL average and yields null if none
            // remain. For example, 10.0 and 14.0 average to 12.0.
            if (TakesForAverage.Any())
                TEWLAverage = TakesForAverage
                    .Where(x => x.TEWLCurve.AverageValue.HasValue)
                    .Average(x => x.TEWLCurve.AverageValue);
            else
                TEWLAverage = null;

            // The base class's CurrentAverage reads the inherited TEWLAverage, so these
            // assignments are what make it see the values computed here.
            base.TEWLLast = TEWLLast;
            base.TEWLAverage = TEWLAverage;
        }
    }

    /// <summary>
    /// Shared base for TM probes. It computes TEWL last and average values from each take's
    /// TEWLCurve. The constraints tie every type argument to its TM base type, and the take type
    /// must have a public parameterless constructor.
    /// </summary>
    [Serializable]
    public class TMBaseContinuousMeasurement
        <
            TProbeWrapper,
            TProbeMeasurementEventArgs,
            TProbeSample,
            TProbeTake,
            TProbeConfiguration
        >
        : ContinuousProbeMeasurementBase
            <
                TProbeWrapper,
                TProbeMeasurementEventArgs,
                TProbeSample,
                TProbeTake,
                TProbeConfiguration
            > 

        where TProbeWrapper : TMProbeWrapperBase
        where TProbeMeasurementEventArgs : TMBaseMeasurementEventArgs
        where TProbeSample : TMBaseSample
        where TProbeTake : TMBaseContinuousTake<TProbeSample, TProbeConfiguration>, new()
        where TProbeConfiguration : TMBaseConfiguration
    {
        /// <summary>
        /// Mean of the TEWL averages of the takes in TakesForAverage that have one, otherwise null.
        /// </summary>
        public double? TEWLAverage { get; internal set; }

        /// <summary>
        /// Final TEWL value of the newest take, or null when there are no takes.
        /// </summary>
        public double? TEWLLast { get; internal set; }

        /// <summary>
        /// Supplies the TEWL average to the generic base as its current average.
        /// </summary>
        protected override double? CurrentAverage => TEWLAverage;

        /// <summary>
        /// The spread of the current take's TEWL curve. It is null when CurrentTake is null or not
        /// a TM take, because the type pattern fails in those cases, or when the take has no
        /// TEWLCurve.
        /// </summary>
        protected override double? CurrentSpread => CurrentTake
            is TMBaseContinuousTake<TProbeSample, TProbeConfiguration> currentTake 
                ? currentTake.TEWLCurve?.SpreadValue
                : null;

        /// <summary>
        /// Default TM report: a TEWL header, then one line per take with its sample count and TEWL
        /// robust average and sigma.
        /// </summary>
        public override string ParameterString
        {
            get
            {
                int takeCounter = 1;

                var stringBuilder = new StringBuilder();
                // A value that is not set yet is shown as empty text.
                stringBuilder.Append
                    (
                    "TEWL => Last: " + TEWLLast?.ToString("N2") + ", Avg: " + TEWLAverage?.ToString("N2")
                    );

                foreach (var take in Takes)
                {
                    int valuesCount = take.Samples.Count;
                    double robustAverage = take.TEWLCurve.RobustAverageValue.Value;
                    double robustSigma = take.TEWLCurve.SigmaValue.Value;

                    stringBuilder.Append
                        (
                        "\n" + "Take " + (takeCounter++)
                        + " => Values: " + valuesCount
                        + " - R.Avg: " + robustAverage.ToString("N2")
                        + " - Sigma: " + robustSigma.ToString("N2")
                        );
                }

                return stringBuilder.ToString();
            }
        }

        public TMBaseContinuousMeasurement() : base()
        { }

        public TMBaseContinuousMeasurement(ProbeType type) : base(type)
        { }

        public TMBaseContinuousMeasurement(TProbeWrapper probeWrapper, ProbeType type)
            : base(probeWrapper, type)
        { }

        public TMBaseContinuousMeasurement(TProbeWrapper probeWrapper, ProbeType type, TProbeConfiguration configuration) 
            : base(probeWrapper, type, configuration)
        { }

        /// <summary>
        /// Runs the same recalculation as the take-finished hook.
        /// </summary>
        public override void RecalculateAllParameters()
        {
            RecalculateTEWLParameters();            
        }

        protected override void RecalculateAllParametersOnTakeFinished()
        {
            RecalculateTEWLParameters();
        }

        protected override void HandleProbeConfigurationChanged(IMeasurementConfigurationChangedEventArgs e)
        {
            // Nothing to do for this probe
        }

        /// <summary>
        /// Refreshes TEWLLast and TEWLAverage from the current takes.
        /// </summary>
        private void RecalculateTEWLParameters()
        {
            // LastOrDefault gives null for an empty Takes, and the null-conditional operator then
            // leaves TEWLLast null.
            TEWLLast = Takes.LastOrDefault()?.TEWLCurve.Values.LastOrDefault();

            if (TakesForAverage.Any())
            {
                var filteredTEWLValues = TakesForAverage
                    .Where(x => x.TEWLCurve.AverageValue.HasValue);

                // The non-nullable Average throws on an empty sequence, so this second check sets
                // null when no take has a TEWL average. For example, with three takes of which two
                // have averages 8.0 and 12.0, the result is 10.0.
                if (filteredTEWLValues.Any())
                {
                    TEWLAverage = filteredTEWLValues
                        .Average(x => x.TEWLCurve.AverageValue.Value);
                }
                else
                    TEWLAverage = null;
            }
            else
                TEWLAverage = null;
        }
    }

    /// <summary>
    /// Fixes every type argument to its TM base type, so the class can be created and referenced
    /// without naming type arguments.
    /// </summary>
    public class TMBaseContinuousMeasurement
        : TMBaseContinuousMeasurement
            <
                TMProbeWrapperBase,
                TMBaseMeasurementEventArgs,
                TMBaseSample,
                TMBaseContinuousTake<TMBaseSample, TMBaseConfiguration>,
                TMBaseConfiguration
            >
    {
        public TMBaseContinuousMeasurement() : base()
        { }

        public TMBaseContinuousMeasurement(ProbeType type) : base(type)
        { }

        public TMBaseContinuousMeasurement(TMProbeWrapperBase probeWrapper, ProbeType type)
            : base(probeWrapper, type)
        { }

        public TMBaseContinuousMeasurement(TMProbeWrapperBase probeWrapper, ProbeType type, TMBaseConfiguration configuration)
            : base(probeWrapper, type, configuration)
        { }
    }

    /// <summary>
    /// Measurement for the TMHex probe. It keeps the inherited TEWL calculation but replaces the
    /// report with a multi-curve summary per take.
    /// </summary>
    [Serializable]
    public class TMHexContinuousMeasurement
        : TMBaseContinuousMeasurement
            <
                TMHexWrapper, 
                TMHexMeasurementEventArgs, 
                TMHexSample, 
                TMHexContinuousTake, 
                TMHexConfiguration
            >
   {
       /// <summary>
       /// Parameterless construction goes through the implicit base() call.
       /// </summary>
       public TMHexContinuousMeasurement(){}

       public TMHexContinuousMeasurement(ProbeType type): base(type){}

       public TMHexContinuousMeasurement(TMHexWrapper probeWrapper, ProbeType type) : base(probeWrapper, type) { }

       public TMHexContinuousMeasurement(TMHexWrapper probeWrapper, ProbeType type, TMHexConfiguration configuration) : base(probeWrapper, type, configuration) { }

       public override string ParameterString
       {
           get
           {
               int takeCounter = 1;

               var stringBuilder = new StringBuilder();
               // The header appears only when both the last and the average TEWL are set;
               // otherwise the report starts directly with the takes.
               if (TEWLLast != null)
               {
                   if (TEWLAverage != null)
                   {
                       stringBuilder.Append
                       (
                           "TEWL => Last: " + TEWLLast.Value.ToString("N2") + " g/m²/h , TEWL Avg: " + TEWLAverage.Value.ToString("N2") + " g/m²/h"
                       );
                   }
               }

               foreach (var take in Takes)
               {
                   // A take is summarised only if it has at least the configured
                   // NumberValuesForAverage samples.
                   int takeValuesCount = take.SampleCount;
                   int requiredNumberOfValues = MeasurementConfiguration.NumberValuesForAverage;
                   // For example, with NumberValuesForAverage at 10, a take of 12 samples gets the
                   // full summary, while a take of 7 gets the notice in the else branch.
                   if (takeValuesCount >= requiredNumberOfValues)
                   {
                       double robustAverage_TEWL = take.TEWLCurve.RobustAverageValue.Value;
                       double robustSigma_TEWL = take.TEWLCurve.SigmaValue.Value;

                       stringBuilder.Append
                           (
                               "\n" + "Take " + (takeCounter++)
                               + " => Values: " + takeValuesCount
                               + " \n" + "TEWL Robust Average: " + robustAverage_TEWL.ToString("N2") + " g/m²/h"
                                   + " - TEWL Sigma: " + robustSigma_TEWL.ToString("N2"));

                       // Each following block reports one more curve of the take as its robust
                       // average and sigma, with the unit in the text.
                       stringBuilder.Append
                           (
                               "\n" + "TEHL Robust Average: " + take.TEHLCurve.RobustAverageValue.Value.ToString("N2") + " g/m²/h"
                                   + " - TEHL Sigma: " + take.TEHLCurve.SigmaValue.Value.ToString("N2")
                           );

                       stringBuilder.Append
                           (
                               "\n" + "TEHLWL Robust Average: " + take.TEHLWLCurve.RobustAverageValue.Value.ToString("N2") + " g/m²/h"
                                   + " - TEHLWL Sigma: " + take.TEHLWLCurve.SigmaValue.Value.ToString("N2")
                           );

                       stringBuilder.Append
                           (
                               "\n" + "Skin H2O concentration Robust Average: " + take.CH2OSkinCurve.RobustAverageValue.Value.ToString("N2") + " g/m²"
                                    + " - CH2OSkin Sigma: " + take.CH2OSkinCurve.SigmaValue.Value.ToString("N2")
                           );

                       stringBuilder.Append
                           (
                               "\n" + "Ambient H2O concentration Robust Average: " + take.CH2OAmbientCurve.RobustAverageValue.Value.ToString("N2") + " g/m²"
                                   + " - CH2O Ambient Sigma: " + take.CH2OAmbientCurve.SigmaValue.Value.ToString("N2")
                           );

                       stringBuilder.Append
                           (
                               "\n" + "Skin Relative Humidity Robust Average: " + take.RHSkinCurve.RobustAverageValue.Value.ToString("N2") + " %"
                                   + " - RHSkin Sigma: " + take.RHSkinCurve.SigmaValue.Value.ToString("N2")
                           );

                       stringBuilder.Append
                           (
                               "\n" + "Ambient Relative Humidity Robust Average: " + take.RHAmbienceCurve.RobustAverageValue.Value.ToString("N2") + " %"
                                   + " - RHAmbient Sigma: " + take.RHAmbienceCurve.SigmaValue.Value.ToString("N2")
                           );

                       // The skin temperature line is written only when that curve has a robust
                       // average; if it does not, that line is left out of the take's summary.
                       if (take.TemperatureSkinCurve.RobustAverageValue.HasValue)
                       {
                           stringBuilder.Append
                                 (
                                     "\n" + "Temperature Skin Robust Average: " + take.TemperatureSkinCurve.RobustAverageValue.Value.ToString("N2") + " °C"
                                         + " - Temperature Skin Sigma: " + take.TemperatureSkinCurve.SigmaValue.Value.ToString("N2")
                                 );
                       }

                       // The trailing newline adds an empty line between take summaries.
                       stringBuilder.Append
                           (
                               "\n" + "Temperature Ambient Robust Average: " + take.TemperatureAmbienceCurve.RobustAverageValue.Value.ToString("N2") + " °C"
                                   + " - Temperature Ambient Sigma: " + take.TemperatureAmbienceCurve.SigmaValue.Value.ToString("N2") + "\n"
                           );
                   }
                   else
                   {
                       // The counter advances here too, so take numbers still match each take's
                       // position even when a take is too short to summarise.
                       stringBuilder.Append($"\n" +
                            $"Take {takeCounter++} => Does not contain the configured required number of samples ({requiredNumberOfValues}) to provide a summary!");
                   }
               }

               return stringBuilder.ToString();
           }
       }
   }

    /// <summary>
    /// Measurement for the TMNano probe, using the inherited TEWL calculation and report unchanged.
    /// </summary>
    [Serializable]
    public class TMNanoContinuousMeasurement
        : TMBaseContinuousMeasurement
            <
                TMNanoWrapper,
                TMNanoMeasurementEventArgs,
                TMNanoSample,
                TMNanoContinuousTake,
                TMNanoConfiguration
            >
    {
        public TMNanoContinuousMeasurement() : base()
        { }

        /// <summary>
        /// Builds a measurement with only the probe type set.
        /// </summary>
        public TMNanoContinuousMeasurement(ProbeType type) : base(type)
        { }

        public TMNanoContinuousMeasurement(TMNanoWrapper probeWrapper, ProbeType type) : base(probeWrapper, type)
        { }

        public TMNanoContinuousMeasurement(TMNanoWrapper probeWrapper, ProbeType type, TMNanoConfiguration configuration) : base(probeWrapper, type, configuration)
        { }
    }
}
