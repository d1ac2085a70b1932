using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace JALDATIX.Wpf.UI.Converters;

/// <summary>
/// Helper Value Converter for object comparison to an object.
/// Returns EqualValue if the object equals the parameter.
/// Returns NotEqualValue if the object is not set or not equal to the parameter.
/// A string parameter is compared with the string representation of the object.
/// </summary>
/// <example>
/// <code XAML>
/// &lt;Grid
///     Background="{DynamicResource MaterialDesignDarkBackground}"
///     Height="{Binding RelativeSource={RelativeSource FindAncestor, AncestorLevel=1, AncestorType={x:Type Window}}, Path=Height, Converter={local:ComparisonToObjectConverter EqualValue={Binding RelativeSource={RelativeSource FindAncestor, AncestorLevel=1, AncestorType={x:Type Window}}, Path=Height}, NotEqualValue={Binding Source={x:Static SystemParameters.FlowDirection}}}, Mode=OneTime}"
///     Width="{Binding RelativeSource={RelativeSource FindAncestor, AncestorLevel=1, AncestorType={x:Type Window}}, Path=Width, Converter={local:ComparisonToObjectConverter EqualValue={Binding RelativeSource={RelativeSource FindAncestor, AncestorLevel=1, AncestorType={x:Type Window}}, Path=Width}, NotEqualValue={Binding Source={x:Static SystemParameters.FlowDirection}}}, Mode=OneTime}"&gt;
/// </code>
/// </example>
[Localizability(LocalizationCategory.NeverLocalize)]
public class ComparisonToObjectConverter : IValueConverter
{
    private object _equalValue;

    /// <summary>
    /// Gets and Sets the equal value.
    /// </summary>
    public object EqualValue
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

    private object _notEqualValue;

    /// <summary>
    /// Gets and Sets the not equal value.
    /// </summary>
    public object NotEqualValue
    {
        get
        {
            return _notEqualValue;
        }
        set
        {
            _notEqualValue = value;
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
        // A string parameter from XAML cannot equal a typed value with Equals, so the value's
        // ToString() is compared instead, ordinal and case-sensitive.
        var parameterString = parameter as string;
        if( parameterString != null )
        {
            // A null value always yields NotEqualValue, even if the parameter is an empty string.
            return value == null || value.ToString().Equals( parameterString ) == false ? NotEqualValue : EqualValue;
        }

        // A null parameter never matches here, unlike the bool comparison converter where null
        // equals null.
        return value == null || value.Equals( parameter ) == false ? NotEqualValue : EqualValue;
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
        // DoNothing keeps the source unchanged on any write back.
        return Binding.DoNothing;
    }
}
