/*
 * Adapts an Indentometer device to the simple-probe wrapper base and records which tip diameter
 * the attached device has. The constructor derives Diameter from the device's TypeId. ProbeModel
 * and Name are both recomputed from Diameter on each read. Device error numbers are translated
 * into IDM800 codes, and each measurement becomes an IDM800Sample from its first value.
 */
#region Using directives

using JALDATIX.ProbeFramework.Definitions.Enums;
using JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeCalibrationEventArgs;
using JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeMeasurementEventArgs;
using JALDATIX.ProbeFramework.Serializables.ProbeConfigurations;
using JALDATIX.ProbeFramework.Serializables.ProbeSamples;
using JALDATIX.Standard.Helpers;
using JALDATIX;
using System;
using System.ComponentModel;

#endregion

namespace JALDATIX.ProbeFramework.Serializables.ProbeWrapper
{
    [Serializable]
    [System.ComponentModel.DescriptionAttribute("Indentometer (all diameters)")]
    public class IDM800Wrapper : SimpleProbeWrapperBase<Indentometer, IDM800Configuration, IDM800Sample, IDM800MeasurementEventArgs, SimpleProbeCalibrationEventArgsBase>
    {
        #region Public properties

        /// <summary>
        /// Set in the constructor from TypeId. The internal setter lets code in the same assembly
        /// change it, and such a change also changes ProbeModel and Name.
        /// </summary>
        public IndentometerDiameter Diameter { get; internal set; }

        /// <summary>
        /// UNKNOWN and any other unmatched diameter fall back to Indentometer2mm, so ProbeModel
        /// never reports an unrecognised model.
        /// </summary>
        public override ProbeModel ProbeModel =>
            Diameter switch
            {
                IndentometerDiameter.ONE_MM => ProbeModel.Indentometer1mm,
                IndentometerDiameter.TWO_MM => ProbeModel.Indentometer2mm,
                IndentometerDiameter.THREE_MM => ProbeModel.Indentometer3mm,
                IndentometerDiameter.FIVE_MM => ProbeModel.Indentometer5mm,
                _ => ProbeModel.Indentometer2mm,
            };

        /// <summary>
        /// Rebuilt on every read by appending the display text that AttributeHelper returns for the
        /// current Diameter.
        /// </summary>
        public override string Name => "Indentometer " + AttributeHelper.GetDisplayAttributeStringFromEnum(Diameter);

        #endregion

        #region Constructors

        public IDM800Wrapper(Indentometer indentometer, ProbeType type, MPA mpa) : base(indentometer, type, mpa)
        {
            // Type ids 52, 65, 66 and 67 select 1, 2, 3 and 5 mm. Any other id gives UNKNOWN,
            // which ProbeModel then reports as the 2 mm model; for example, id 53 yields
            // Indentometer2mm.
            Diameter = indentometer.TypeId switch
            {
                52 => IndentometerDiameter.ONE_MM,
                65 => IndentometerDiameter.TWO_MM,
                66 => IndentometerDiameter.THREE_MM,
                67 => IndentometerDiameter.FIVE_MM,
                _ => IndentometerDiameter.UNKNOWN,
            };

            // Runs after Diameter is set, so the wrapper is fully initialised before any caller
            // reads ProbeModel or Name.
            CurrentConfiguration = new IDM800Configuration();
        }

        #endregion

        #region Protected methods

        protected override ProbeErrorCode? GetProbeErrorCode(ProbeErrorEventArgs e)
        {
            // Codes 10, 11, 14, 20 and 25 are translated; any other number returns null.
            switch (e.Error.ErrorCode)
            {
                case 10:
                    // ERROR_IDM800_ADC_LOW
                    return ProbeErrorCode.IDM800_ADC_low;
                case 11:
                    // ERROR_IDM800_ADC_HIGH
                    return ProbeErrorCode.IDM800_ADC_high;
                case 14:
                    // ERROR_IDM800_TOO_QUICK
                    return ProbeErrorCode.IDM800_PressedTooQuickly;
                case 20:
                    // ERROR_IDM800_AVR_INIT_ERROR
                    return ProbeErrorCode.IDM800_AVR_ADC_initError;
                case 25:
                    // ERROR_IDM800_I2C_ERROR
                    return ProbeErrorCode.IDM800_I2C_error;
                default:
                    return null;
            }
        }

        protected override IDM800Sample AssembleProbeSample(SimpleProbeMeasureValueEventArgs e)
        {
            // Only Value[0] is read, so further measurement values are ignored.
            return new IDM800Sample(e.MeasureValue.Value[0]);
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
