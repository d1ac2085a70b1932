using CALLAREL.DataModel.Definitions.Enums;

namespace CALLAREL.Wpf
{
    /// <summary>
    /// Number and date formats and the labels of the history chart's tooltips.
    /// </summary>
    public static class LocalizationStrings
    {
        public const string doubleStringFormat = "0.0";
        public const string doubleStringFormat4 = "0.0000";
        public const string dateTimeStringFormat = "g";
        public const string measurementDate = "Measurement date";
        public const string remark = "Remark";
    }

    public static class ValueUnitHelper
    {
        /// <summary>
        /// Temperatures (and their differences) are shown with four decimals, whole percentages
        /// without any, the rest with one.
        /// </summary>
        public static string ToStringFormat(ValueUnit? unit) => unit switch
        {
            ValueUnit.Degrees => LocalizationStrings.doubleStringFormat4,
            ValueUnit.PercentNoDecimal => "0",
            _ => LocalizationStrings.doubleStringFormat
        };
    }
}
