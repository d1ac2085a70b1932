#region Using

using System;
using System.Globalization;
using System.Windows.Data;
using JALDATIX.Wpf.UI.Controls;
using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.Standard.Helpers;

#endregion

namespace CALLAREL.Wpf.Converters
{
    /// <summary>
    /// <c>FacialSkinTypeAnalysisTypeToWaveMode</c> 是 SkinAnalysisType 转换为分页检测画面水波组件的运行模式的转换器类.
    /// </summary>
    public sealed class FacialSkinTypeAnalysisTypeToWaveMode : IValueConverter
    {
        #region Public - Method

        /// <inheritdoc />
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is SkinAnalysisType type)
            {
                // Moisture and Barrier (TEWL) run right to left and Elasticity top to bottom. Sebum is
                // listed but matches the default arm, so it and every other type run left to
                // right.
                var mode = type switch
                {
                    SkinAnalysisType.Moisture => WaveProgressBarMode.RightToLeft,
                    SkinAnalysisType.Barrier => WaveProgressBarMode.RightToLeft,
                    SkinAnalysisType.Elasticity => WaveProgressBarMode.TopToBottom,
                    SkinAnalysisType.Sebum => WaveProgressBarMode.LeftToRight,
                    _ => WaveProgressBarMode.LeftToRight
                };

                return mode;
            }

            // A value that is not a SkinAnalysisType gives WaveProgressBarMode.Default, not null
            // as the other converters return.
            return WaveProgressBarMode.Default;
        }
        #endregion

        /// <inheritdoc />
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }


}
