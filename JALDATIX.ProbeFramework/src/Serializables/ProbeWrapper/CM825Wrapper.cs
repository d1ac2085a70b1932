/*
 * Adapts a Corneometer device to the simple-probe wrapper base. Construction sets a default
 * CM825Configuration, device error numbers are translated into ProbeErrorCode values, and each
 * measurement becomes a CM825Sample built from its first value alone.
 */
#region Using directives

using JALDATIX.ProbeFramework.Definitions.Enums;
using JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeCalibrationEventArgs;
using JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeMeasurementEventArgs;
using JALDATIX.ProbeFramework.Serializables.ProbeConfigurations;
using JALDATIX.ProbeFramework.Serializables.ProbeSamples;

using System;

#endregion

namespace JALDATIX.ProbeFramework.Serializables.ProbeWrapper
{
    /// <summary>
    /// DescriptionAttribute supplies the display label for this wrapper type, and Serializable lets
    /// it take part in runtime serialization.
    /// </summary>
    [Serializable]
    [System.ComponentModel.DescriptionAttribute("Corneometer")]
    public class CM825Wrapper : SimpleProbeWrapperBase<Corneometer, CM825Configuration, CM825Sample, CM825MeasurementEventArgs, SimpleProbeCalibrationEventArgsBase>
    {
        #region Public properties

        public override ProbeModel ProbeModel => ProbeModel.Corneometer;

        #endregion

        #region Constructors

        public CM825Wrapper(Corneometer corneometer, ProbeType type, MPA mpa) : base(corneometer, type, mpa)
        {
            // Runs after the base constructor, so CurrentConfiguration is a CM825Configuration
            // from construction on.
            CurrentConfiguration = new CM825Configuration();
        }

        #endregion

        #region Protected methods

        protected override ProbeErrorCode? GetProbeErrorCode(ProbeErrorEventArgs e)
        {
            // Codes 10 through 14 each map to their own CM825 code; any other number returns null.
            switch (e.Error.ErrorCode)
            {
                case 14:
                    // ERROR_CM825_TOO_QUICK
                    return ProbeErrorCode.CM825_PressedTooQuickly;
                case 13:
                    // ERROR_CM825_FREQ_TOO_HIGH
                    return ProbeErrorCode.CM825_FrequencyTooHigh;
                case 12:
                    // ERROR_CM825_FREQ_NEGVAL
                    return ProbeErrorCode.CM825_FrequencyTooLow;
                case 10:
                    // ERROR_CM825_SCALE_OVERFLOW
                    return ProbeErrorCode.CM825_HardwareOverflow;
                case 11:
                    // ERROR_CM825_SCALE_ZERO
                    return ProbeErrorCode.CM825_HardwareZero;
                default:
                    return null;
            }
        }

        #endregion

        protected override CM825Sample AssembleProbeSample(SimpleProbeMeasureValueEventArgs e)
        {
            // Only index 0 is read, so any further measurement values are ignored, and an empty
            // Value fails on the index.
            return new CM825Sample(e.MeasureValue.Value[0]);
        }

        protected override SimpleProbeCalibrationEventArgsBase AssembleCalibrationMeasurementArgs(CalibrationMeasurementEventArgs e)
        {
            throw new NotImplementedException();
        }

        protected override SimpleProbeCalibrationEventArgsBase AssembleCalibrationResultArgs(CalibrationResultEventArgs e)
        {
            throw new NotImplementedException();
        }
    }
}
