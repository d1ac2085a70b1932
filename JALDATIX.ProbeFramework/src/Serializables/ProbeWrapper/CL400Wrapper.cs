/*
 * Adapts a Colormeter device to the simple-probe wrapper base. The constructor starts the wrapper
 * with a fresh CL400Configuration. Device error numbers are translated into ProbeErrorCode values.
 * Each raw measurement becomes a CL400Sample: the first three measurement values are read as X, Y
 * and Z, and Lab, RGB and ITA are derived from them through static Colormeter helpers.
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
    /// DescriptionAttribute supplies the human-readable label for this wrapper type, and
    /// Serializable lets the wrapper take part in runtime serialization.
    /// </summary>
    [Serializable]
    [System.ComponentModel.DescriptionAttribute("Skin-Colorimeter")]
    public class CL400Wrapper : SimpleProbeWrapperBase<Colormeter, CL400Configuration, CL400Sample, CL400MeasurementEventArgs, SimpleProbeCalibrationEventArgsBase>
    {
        #region Public properties

        public override ProbeModel ProbeModel => ProbeModel.Colorimeter;

        #endregion

        #region Constructors

        public CL400Wrapper(Colormeter colormeter, ProbeType type, MPA mpa) : base(colormeter, type, mpa)
        {
            // Runs after the base constructor, so CurrentConfiguration holds a CL400Configuration
            // from construction on.
            CurrentConfiguration = new CL400Configuration();
        }

        #endregion

        #region Protected methods

        protected override ProbeErrorCode? GetProbeErrorCode(ProbeErrorEventArgs e)
        {
            // Codes 10, 11, 12 and 13 all map to the same CL400_TooMuchLight value, and any other
            // number returns null.
            switch (e.Error.ErrorCode)
            {
                case 13:
                    // ERROR_CL400_LUX_BROOT
                    return ProbeErrorCode.CL400_TooMuchLight;
                case 12:
                    // ERROR_CL400_LUX_ZEROLIGHT
                    return ProbeErrorCode.CL400_TooMuchLight;
                case 10:
                    // ERROR_CL400_LUX_BHIGH
                    return ProbeErrorCode.CL400_TooMuchLight;
                case 11:
                    // ERROR_CL400_LUX_BLOW
                    return ProbeErrorCode.CL400_TooMuchLight;
                default:
                    return null;
            }
        }

        #endregion

        protected override void Init()
        {
            
        }

        protected override void UpdateSerializableSimpleProbeProperties()
        {
           
        }

        protected override CL400Sample AssembleProbeSample(SimpleProbeMeasureValueEventArgs e)
        {
            // Indices 0, 1 and 2 are read as X, Y and Z, so Value needs at least three entries or
            // the indexing fails.
            var x = e.MeasureValue.Value[0];
            var y = e.MeasureValue.Value[1];
            var z = e.MeasureValue.Value[2];

            Colormeter.XYZ2Lab(x, y, z, out var xLab, out var yLab, out var zLab);
            Colormeter.XYZ2RGB(x, y, z, out var r, out var g, out var b);
            // ITA takes only the first and third Lab components (xLab and zLab) as input; yLab
            // does not feed it.
            Colormeter.LAB2ITA(xLab, zLab, out var ita);

            // Lab, ITA and XYZ are narrowed to float, and R, G and B to byte; the byte cast does
            // no clamping to 0..255.
            return new CL400Sample((float)xLab, (float)yLab, (float)zLab, (float)ita, (byte)r, (byte)g, (byte)b, (float)x, (float)y, (float)z);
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
