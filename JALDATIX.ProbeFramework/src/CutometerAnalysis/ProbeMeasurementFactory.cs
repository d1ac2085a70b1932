using JALDATIX.ProbeFramework.Definitions.Enums;
using JALDATIX.ProbeFramework.Interfaces;
using JALDATIX.ProbeFramework.Serializables.ProbeConfigurations;
using JALDATIX.ProbeFramework.Serializables.ProbeMeasurements;
using JALDATIX.ProbeFramework.Serializables.ProbeWrapper;

namespace CutometerAnalysis
{
    /// <summary>
    /// The single and continuous factories support different model sets. Corneometer, Frictiometer,
    /// Glossymeter, PHmeter and Thermometer appear in both. Colorimeter, ColorimeterFlex,
    /// Indentometer, Meibometer, Mexameter and Sebumeter appear only as single measurements.
    /// Cutometer and Tewameter models appear only as continuous ones.
    /// </summary>
    internal static class ProbeMeasurementFactory
    {
        /// <summary>
        /// Creates a measurement instance corresponding to the specified probe model type.
        /// </summary>
        /// <param name="modelType">The type of measurement model to create. Determines which concrete measurement class is
        /// instantiated. If an unsupported model type is specified, null is returned.</param>
        /// <param name="probeWrapper">The probe wrapper to associate with the measurement. Can be null, in which case the measurement is initialized
        /// without a specific probe context.</param>
        /// <param name="probeType">The probe type to use for the measurement. Specifies the probe's operational mode or capability. Defaults to
        /// ProbeType.Undefined.</param>
        /// <param name="probeConfiguration">The configuration settings for the probe. Can be null to use default configuration values for the selected
        /// probe type.</param>
        /// <returns>An instance of SingleProbeMeasurementBase corresponding to the specified model type, or null if the model
        /// type is not recognized.</returns>
        public static SingleProbeMeasurementBase CreateSingleMeasurement(
            ProbeModel modelType,
            IProbeWrapper probeWrapper = null,
            ProbeType probeType = ProbeType.Undefined,
            IProbeConfiguration probeConfiguration = null )
        {
            // Wrapper and configuration are narrowed with "as". A wrapper or configuration of the
            // wrong concrete type silently becomes null, which is the same as passing none, so a
            // mismatch cannot be told apart from an omitted argument.
            switch( modelType )
            {
                case ProbeModel.Colorimeter:
                    return new CL400SingleMeasurement( probeWrapper as CL400Wrapper, probeType, probeConfiguration as CL400Configuration );
                case ProbeModel.ColorimeterFlex:
                    return new CL440SingleMeasurement( probeWrapper as CL440Wrapper, probeType, probeConfiguration as CL440Configuration );
                case ProbeModel.Corneometer:
                    return new CM825SingleMeasurement( probeWrapper as CM825Wrapper, probeType, probeConfiguration as CM825Configuration );
                case ProbeModel.Frictiometer:
                    return new FR700SingleMeasurement( probeWrapper as FR700Wrapper, probeType, probeConfiguration as FR700Configuration );
                case ProbeModel.Glossymeter:
                    return new GL200SingleMeasurement( probeWrapper as GL200Wrapper, probeType, probeConfiguration as GL200Configuration );
                // All four indentometer sizes produce the same IDM800 measurement. The size itself
                // is not passed on, so anything size-specific must come from the wrapper, the
                // probe type or the configuration.
                case ProbeModel.Indentometer1mm:
                case ProbeModel.Indentometer2mm:
                case ProbeModel.Indentometer3mm:
                case ProbeModel.Indentometer5mm:
                    return new IDM800SingleMeasurement( probeWrapper as IDM800Wrapper, probeType, probeConfiguration as IDM800Configuration );
                case ProbeModel.Meibometer:
                    return new MB560SingleMeasurement( probeWrapper as MB560Wrapper, probeType, probeConfiguration as MB560Configuration );
                case ProbeModel.Mexameter:
                    return new MX18SingleMeasurement( probeWrapper as MX18Wrapper, probeType, probeConfiguration as MX18Configuration );
                case ProbeModel.PHmeter:
                    return new PH905SingleMeasurement( probeWrapper as PH905Wrapper, probeType, probeConfiguration as PH905Configuration );
                case ProbeModel.Sebumeter:
                    return new SM815SingleMeasurement( probeWrapper as SM815Wrapper, probeType, probeConfiguration as SM815Configuration );
                case ProbeModel.Thermometer:
                    return new ST500SingleMeasurement( probeWrapper as ST500Wrapper, probeType, probeConfiguration as ST500Configuration );
                // Unsupported models, including Unknown, return null rather than throwing, so
                // callers must check the result.
                default:
                    return null;
            }
        }

        /// <summary>
        /// Creates a new continuous probe measurement instance for the specified probe model, using optional
        /// configuration and type parameters.
        /// </summary>
        /// <remarks>If the specified probe model is not supported, the method returns null. The returned
        /// measurement instance is a subclass of ContinuousProbeMeasurementBase and corresponds to the hardware
        /// characteristics of the specified model.</remarks>
        /// <param name="modelType">The probe model for which to create a continuous measurement instance. Determines the appropriate measurement
        /// subclass to instantiate.</param>
        /// <param name="probeWrapper">The probe wrapper to associate with the measurement, or null if no wrapper is required.</param>
        /// <param name="probeType">The type of probe to use for the measurement. Specifies the operational mode or configuration of the probe.</param>
        /// <param name="probeConfiguration">The configuration settings to apply to the probe, or null to use default configuration for the specified model.</param>
        /// <returns>A ContinuousProbeMeasurementBase instance corresponding to the specified probe model, or null if the model is
        /// not supported.</returns>
        public static ContinuousProbeMeasurementBase CreateContinuousMeasurement(
            ProbeModel modelType,
            IProbeWrapper probeWrapper = null,
            ProbeType probeType = ProbeType.Undefined,
            IProbeConfiguration probeConfiguration = null )
        {
            switch( modelType )
            {
                case ProbeModel.Corneometer:
                    return new CM825ContinuousMeasurement( probeWrapper as CM825Wrapper, probeType, probeConfiguration as CM825Configuration );
                // All four Cutometer sizes share the MPA580 continuous measurement, and the size
                // is not passed on. CutometerMini has its own class further down.
                case ProbeModel.Cutometer2mm:
                case ProbeModel.Cutometer4mm:
                case ProbeModel.Cutometer6mm:
                case ProbeModel.Cutometer8mm:
                    return new MPA580ContinuousMeasurement( probeWrapper as MPA580Wrapper, probeType, probeConfiguration as MPA580Configuration );
                case ProbeModel.Frictiometer:
                    return new FR700ContinuousMeasurement( probeWrapper as FR700Wrapper, probeType, probeConfiguration as FR700Configuration );
                case ProbeModel.PHmeter:
                    return new PH905ContinuousMeasurement( probeWrapper as PH905Wrapper, probeType, probeConfiguration as PH905Configuration );
                case ProbeModel.Glossymeter:
                    return new GL200ContinuousMeasurement( probeWrapper as GL200Wrapper, probeType, probeConfiguration as GL200Configuration );
                // These four Tewameter models share TMBaseContinuousMeasurement and
                // TMBaseConfiguration, but each narrows the wrapper to its own wrapper type. For
                // example, a TM300Wrapper passed with TewameterNano reaches the measurement as
                // null. TewameterTriple and TewameterHex use their own measurement and
                // configuration types.
                case ProbeModel.Tewameter:
                    return new TMBaseContinuousMeasurement( probeWrapper as TM300Wrapper, probeType, probeConfiguration as TMBaseConfiguration );
                case ProbeModel.TewameterInvitro:
                    return new TMBaseContinuousMeasurement( probeWrapper as VT310Wrapper, probeType, probeConfiguration as TMBaseConfiguration );
                case ProbeModel.TewameterNano:
                    return new TMBaseContinuousMeasurement( probeWrapper as TMNanoWrapper, probeType, probeConfiguration as TMBaseConfiguration );
                case ProbeModel.TewameterPS:
                    return new TMBaseContinuousMeasurement( probeWrapper as TMPSWrapper, probeType, probeConfiguration as TMBaseConfiguration );
                case ProbeModel.TewameterTriple:
                    return new TM330TContinuousMeasurement( probeWrapper as TM330TWrapper, probeType, probeConfiguration as TM330TConfiguration );
                case ProbeModel.Thermometer:
                    return new ST500ContinuousMeasurement( probeWrapper as ST500Wrapper, probeType, probeConfiguration as ST500Configuration );
                case ProbeModel.TewameterHex:
                    return new TMHexContinuousMeasurement( probeWrapper as TMHexWrapper, probeType, probeConfiguration as TMHexConfiguration );
                case ProbeModel.CutometerMini:
                    return new CTMiniContinuousMeasurement( probeWrapper as CTMiniWrapper, probeType, probeConfiguration as CTMiniConfiguration );
                // Unsupported models return null, just as the single-measurement factory does.
                default:
                    return null;
            }
        }
    }
}
