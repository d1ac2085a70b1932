using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace JALDATIX.Wpf.UI.Converters;

/// <summary>
/// Helper Value Converter for object comparison to a boolean.
/// Returns EqualValue (true by default) if the object equals the parameter.
/// Returns UnequalValue (false by default) if the object is not equal to the parameter.
/// To convert back, if the object equals EqualValue (true by default), return parameter.
/// If the object does not equal EqualValue, return ConvertBackUnequalValue.
/// Uses parameter for comparison
/// It does not test if MVVM is enabled.
/// </summary>
/// <example>
/// <code XAML>
/// &lt;CheckBox
///     Content="{JALDATIX.Wpf.UI:I18n Key=Settings.UpdateCheck.Never}"
///     Grid.Column="0"
///     Grid.Row="0"
///     IsChecked="{Binding Path=SettingsViewModel.Settings.UpdateSettings.CheckForUpdates, Mode=TwoWay, Converter={ui:ComparisonToBoolConverter}, ConverterParameter={x:Static ui:UpdateCheckFrequency.Never}}"
///     IsEnabled="False"/&gt;
/// &lt;CheckBox
///     Content="{JALDATIX.Wpf.UI:I18n Key=Settings.UpdateCheck.Daily}"
///     Grid.Column="2"
///     Grid.Row="0"
///     IsChecked="{Binding Path=SettingsViewModel.Settings.UpdateSettings.CheckForUpdates, Mode=TwoWay, Converter={ui:ComparisonToBoolConverter}, ConverterParameter={x:Static ui:UpdateCheckFrequency.Daily}}"/&gt;
/// &lt;CheckBox
///     Content="{JALDATIX.Wpf.UI:I18n Key=Settings.UpdateCheck.BiDaily}"
///     Grid.Column="4"
///     Grid.Row="0"
///     IsChecked="{Binding Path=SettingsViewModel.Settings.UpdateSettings.CheckForUpdates, Mode=TwoWay, Converter={ui:ComparisonToBoolConverter}, ConverterParameter={x:Static ui:UpdateCheckFrequency.BiDaily}}"/&gt;
/// &lt;CheckBox
///     Content="{JALDATIX.Wpf.UI:I18n Key=Settings.UpdateCheck.Weekly}"
///     Grid.Column="6"
///     Grid.Row="0"
///     IsChecked="{Binding Path=SettingsViewModel.Settings.UpdateSettings.CheckForUpdates, Mode=TwoWay, Converter={ui:ComparisonToBoolConverter}, ConverterParameter={x:Static ui:UpdateCheckFrequency.Weekly}}"/&gt;
/// &lt;CheckBox
///     Content="{JALDATIX.Wpf.UI:I18n Key=Settings.UpdateCheck.BiWeekly}"
///     Grid.Column="8"
///     Grid.Row="0"
///     IsChecked="{Binding Path=SettingsViewModel.Settings.UpdateSettings.CheckForUpdates, Mode=TwoWay, Converter={ui:ComparisonToBoolConverter}, ConverterParameter={x:Static ui:UpdateCheckFrequency.BiWeekly}}"
///     IsEnabled="False"/&gt;
/// </code>
/// </example>
[Localizability(LocalizationCategory.NeverLocalize)]
public class ComparisonToBoolConverter : IValueConverter
{
    private bool _equalValue = true;

    /// <summary>
    /// Gets and Sets the equal value.
    /// </summary>
    public bool EqualValue
    {
        get
        {
            return _equalValue;
        }
        set
        {
            _equalValue = value;
        }
    }

    private bool _unequalValue;

    /// <summary>
    /// Gets and Sets the unequal value.
    /// </summary>
    public bool UnequalValue
    {
        get
        {
            return _unequalValue;
        }
        set
        {
            _unequalValue = value;
        }
    }

    /// <summary>
    /// DoNothing as the default means unchecking a box leaves the source as it is; only the box
    /// whose parameter matches writes a value.
    /// </summary>
    private object _convertBackUnequalValue = Binding.DoNothing;
    /// <summary>
    /// Gets and Sets the convert back unequal value.
    /// </summary>
    public object ConvertBackUnequalValue
    {
        get
        {
            return _convertBackUnequalValue;
        }
        set
        {
            _convertBackUnequalValue = value;
        }
    }

    /// <summary>
    /// Method to convert from source to target.
    /// </summary>
    /// <param name="value">Source.</param>
    /// <param name="targetType">Target Type.</param>
    /// <param name="parameter">Parameter</param>
    /// <param name="culture">Culture</param>
    /// <returns>Conversion result.</returns>
    public object Convert( object value,
                           Type targetType,
                           object parameter,
                           CultureInfo culture )
    {
        // Both null counts as equal, so a null parameter matches a null source.
        if( ( value == null ) && ( parameter == null ) )
        {
            return EqualValue;
        }

        // A null source with a non-null parameter is unequal; this guard also keeps Equals from
        // being called on null.
        if( ( value == null ) )
        {
            return UnequalValue;
        }

        // Equals is type-sensitive: a boxed enum never equals the string of its name, so the
        // parameter must be the same type, as with x:Static.
        if( value.Equals( parameter ) )
        {
            return EqualValue;
        }

        return UnequalValue;
    }

    /// <summary>
    /// Convert back from target to source. This overload does not use the targetType or the culture.
    /// </summary>
    /// <param name="value">Target.</param>
    /// <param name="targetType">Target Type.</param>
    /// <param name="parameter">Parameter.</param>
    /// <param name="culture">Culture.</param>
    /// <returns>Conversion result.</returns>
    public object ConvertBack( object value,
                               Type targetType,
                               object parameter,
                               CultureInfo culture )
    {
        // Only a value equal to EqualValue writes the parameter back; with the default true,
        // checking a box stores its parameter, and unchecking returns ConvertBackUnequalValue.
        if( ( value == null ) || ( !value.Equals( EqualValue ) ) )
        {
            return ConvertBackUnequalValue;
        }

        // The parameter object itself becomes the source value, so its type must match the bound
        // property.
        return parameter;
    }
}
