using System;
using System.Windows;
using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.DataModel.Serializables.Settings;
using CALLAREL.Standard.Helpers;

namespace CALLAREL.Wpf.Converters;

/// <summary>
/// Converts <see cref="SkinAnalysisType"/> and the view settings for explanations to <see cref="Visibility"/>.
/// </summary>
public sealed class SkinAnalysisTypeWithShowExplanationSettingsToVisibilityConverter : System.Windows.Data.IValueConverter
{
    #region Interface Implementations

    /// <summary>
    /// Converts a <see cref="SkinAnalysisType"/> value to <see cref="Visibility"/>.
    /// </summary>
    /// <param name="value">The <see cref="SkinAnalysisType"/> value to convert.</param>
    /// <param name="targetType">The target type to convert to.</param>
    /// <param name="parameter">The parameter to use during the conversion.</param>
    /// <param name="culture">The culture to use during the conversion.</param>
    /// <returns>The converted value.</returns>
    public object? Convert(object? value, Type targetType, object? parameter, System.Globalization.CultureInfo culture)
    {
        // Input that is not a SkinAnalysisType is always collapsed.
        if (value is SkinAnalysisType skinAnalysisType)
        {
            // Without advanced settings, explanations are always shown and the stored settings are
            // not read.
            if (SettingsHelper.IsAdvancedSettingsActive)
            {
                // Settings are read on every conversion, so a change shows only when the binding
                // re-evaluates.
                AnalysisSettings viewSettings = SettingsHelper.LoadApplicationSetting<AnalysisSettings>();

                // The master switch and the per-type list must both allow the explanation for it
                // to be visible.
                return viewSettings.ShowAnalysisExplanation
                    ? (viewSettings.ShownAnalysisExplanations.Contains(skinAnalysisType) ? Visibility.Visible : Visibility.Collapsed)
                    : Visibility.Collapsed;
            }

            return Visibility.Visible;
        }

        return Visibility.Collapsed;
    }

    /// <summary>
    /// Converts a <see cref="Visibility"/> value back to a <see cref="SkinAnalysisType"/> value. (Not supported)
    /// </summary>
    /// <param name="value">The value to convert back.</param>
    /// <param name="targetType">The target type to convert back to.</param>
    /// <param name="parameter">The parameter to use during the conversion back.</param>
    /// <param name="culture">The culture to use during the conversion back.</param>
    /// <returns>The value converted back.</returns>
    /// <exception cref="System.NotImplementedException">Always thrown (not implemented).</exception>
    public object? ConvertBack(object? value, Type targetType, object? parameter, System.Globalization.CultureInfo culture)
    {
        throw new NotImplementedException();
    }

    #endregion
}
