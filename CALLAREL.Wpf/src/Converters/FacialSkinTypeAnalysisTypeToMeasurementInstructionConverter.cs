/*
 * Gets the localized measurement instruction for a SkinAnalysisType through LocalizationHelper,
 * and the binding parameter can request a change of case. A value of any other type gives null,
 * and converting back throws.
 */
#region Using

using System;
using System.Globalization;
using System.Windows.Data;
using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.Standard.Helpers;

#endregion

namespace CALLAREL.Wpf.Converters
{
    /// <summary>
    /// <c>FacialSkinTypeAnalysisTypeToMeasurementInstructionConverter</c> 是 SkinAnalysisType 转换为对应皮肤分析检测说明的转换器类.
    /// </summary>
    public sealed class FacialSkinTypeAnalysisTypeToMeasurementInstructionConverter : IValueConverter
    {
        #region Public - Method

        /// <inheritdoc />
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is SkinAnalysisType type)
            {
                var text = LocalizationHelper.FacialSkinTypeAnalysisTypeToMeasurementInstructionLocalization(type);

                // The case changes only when the parameter equals "u" or "l", ignoring case.
                // Longer strings such as "upper" return the text as LocalizationHelper gave it.
                if (parameter is string p)
                {
                    if (p.ToLower().Equals("u")) return text.ToUpper();
                    if (p.ToLower().Equals("l")) return text.ToLower();
                }

                return text;
            }

            // Null is returned rather than an empty string.
            return null;
        }

        /// <inheritdoc />
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
        #endregion
    }
}
