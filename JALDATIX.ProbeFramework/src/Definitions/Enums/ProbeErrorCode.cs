/*
 * Lists the error codes a probe operation can report, grouped by a prefix that marks either the
 * generic case or one probe family. IProbeErrorEventArgs carries one of these values as ErrorCode,
 * next to the raw source code and message. No member has an explicit value, so each member's
 * number comes from its position starting at zero. Adding or reordering members therefore changes
 * the numbers of every member after it.
 */
namespace JALDATIX.ProbeFramework.Definitions.Enums
{
    public enum ProbeErrorCode
    {
        /// <summary>
        /// Unknown is zero, so it is the value of a default or uninitialized ProbeErrorCode.
        /// </summary>
        Unknown,

        // generic erros

        Generic_NoProbeDetected,
        Generic_Communication,
        Generic_I2cError,
        Generic_EepromChecksum,
        Generic_EepromI2cChecksum,
        Generic_DaConverterLow,
        Generic_DaConverterHigh,
        Generic_DivisionByZero,
        Generic_ArithmeticOverflow,

        CM825_PressedTooQuickly,
        CM825_HardwareOverflow,
        CM825_HardwareZero,
        CM825_FrequencyTooHigh,
        CM825_FrequencyTooLow,

        TM_ValueNegative,
        TM_ValueOverflow,
        TM_TemperatureDifferenceTooHigh,
        TM_HumidityDifferenceTooHigh,
        TM_MeasurementFailed,
        TM330T_SensorCommunication,
        TM330T_SensorDataCRC,
        TM330T_SensorDataMismatch,
        TM330T_TempOutOfRange,
        TM330T_TEWLOutOfRange,

        CL400_TooMuchLight,
        CL440_PressedTooQuickly,
        CL440_BeyondThreshold,
        CL440_BeyondBrightness,
        CL440_CalibrationFlagNotSet,
        CL440_WrongAmountOfBytes,
        CL440_Overrun,

        PH905_HardwareOverflow,
        PH905_HardwareZero,
        PH905_pHOverflow,
        PH905_CalibrationPHDifferenceEqualsZero,
        PH905_CalibrationMeasurementDifferenceEqualsZero,
        PH905_CalibrationWrongPHValues,
        PH905_CalibrationOverrun,

        SM815_CasetteUsed,
        SM815_Timeout,

        MB560_CasetteUsed,
        MB560_UnusedValueHigherUsedValue,
        MX18_DarkValueTooHigh,
        MX18_DarkValueOverMeasurementValue,

        GL200_RDarkValueTooHigh,
        GL200_DDarkValueTooHigh,

        MPA580_TooMuchAmbientLight,
        MPA580_MeasurementFailed,

        IDM800_ADC_low,
        IDM800_ADC_high,
        IDM800_PressedTooQuickly,
        IDM800_AVR_ADC_initError,
        IDM800_I2C_error,

        /// <summary>
        /// The number inside these names is not the enum value: TMHex_11_CRC_Check, like every
        /// other member, gets its value from its position in the list.
        /// </summary>
        TMHex_11_CRC_Check,
        TMHex_14_ZeroOffsetFWVersionMisMatch,
        TMHex_15_CalibrationFWVersionMisMatch,
        TMHex_17_EEPROMWriteFailed,
        TMHex_38_EEPROMoverflow,

        FR700_MotorBlocked,
        FR700_UnderCurrent,
        FR700_OverCurrent,

        CTMini_TooMuchAmbientLight,
        CTMini_DarkValueGreaterThanMeasurementValue,
        CTMini_OffsetOverflow,
        CTMini_MeasurementCalculationOverflow,
        CTMini_MeasurementValueAboveRange,
        CTMini_CalibrationMeasurementValueTooLow,
        CTMini_CalibrationMeasurementValueTooHigh,
        CTMini_CalibrationOutOfUpperLimit,
        CTMini_CalibrationOutOfLowerLimit,
        CTMini_MeasurementFailed
    }
}
