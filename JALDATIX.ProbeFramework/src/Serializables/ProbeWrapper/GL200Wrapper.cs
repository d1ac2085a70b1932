/*
 * Adapts a Glossymeter device to the simple-probe wrapper base. Construction sets a default
 * GL200Configuration, two device error numbers are translated into dark-value codes, and each
 * measurement becomes a GL200Sample from its first three values in order.
 */
#region Using directives

using JALDATIX.ProbeFramework.Definitions.Enums;
using JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeCalibrationEventArgs;
using JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeMeasurementEventArgs;
using JALDATIX.ProbeFramework.Serializables.ProbeConfigurations;
using JALDATIX.ProbeFramework.Serializables.ProbeSamples;

using System;
using System.ComponentModel;

#endregion

namespace JALDATIX.ProbeFramework.Serializables.ProbeWrapper
{
    [Serializable]
    [System.ComponentModel.DescriptionAttribute("Glossymeter")]
    public class GL200Wrapper : SimpleProbeWrapperBase<Glossymeter, GL200Configuration, GL200Sample, GL200MeasurementEventArgs, SimpleProbeCalibrationEventArgsBase>
    {
        #region Public properties

        public override ProbeModel ProbeModel => ProbeModel.Glossymeter;

        #endregion

        #region Constructors

        public GL200Wrapper(Glossymeter probe, ProbeType type, MPA mpa) : base(probe, type, mpa)
        {
            // Runs after the base constructor, so CurrentConfiguration holds a GL200Configuration
            // from construction on.
            CurrentConfiguration = new GL200Configuration();
        }

        #endregion

        #region Protected methods

        protected override ProbeErrorCode? GetProbeErrorCode(ProbeErrorEventArgs e)
        {
            // Code 10 maps to the R dark-value error and code 11 to the D dark-value error; any
            // other number returns null.
            switch (e.Error.ErrorCode)
            {
                case 10:
                    // ERROR_GL200_ADC_R_DARK_HIGH
                    return ProbeErrorCode.GL200_RDarkValueTooHigh;
                case 11:
                    // ERROR_GL200_ADC_D_DARK_HIGH
                    return ProbeErrorCode.GL200_DDarkValueTooHigh;
                default:
                    return null;
            }
        }

        protected override GL200Sample AssembleProbeSample(SimpleProbeMeasureValueEventArgs e)
        {
            // Value[0], [1] and [2] are passed by position, so Value needs at least three entries
            // and their order must match the GL200Sample constructor.
            return new GL200Sample(e.MeasureValue.Value[0], e.MeasureValue.Value[1], e.MeasureValue.Value[2]);
        }

        protected override SimpleProbeCalibrationEventArgsBase AssembleCalibrationMeasurementArgs(CalibrationMeasurementEventArgs e)
        {
            throw new NotImplementedException();
        }

        protected override SimpleProbeCalibrationEventArgsBase AssembleCalibrationResultArgs(CalibrationResultEventArgs e)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
