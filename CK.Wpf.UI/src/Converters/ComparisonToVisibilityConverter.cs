using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace JALDATIX.Wpf.UI.Converters;

/// <summary>
/// Helper Value Converter for object comparison to a visibility.
/// Returns Visibility.Visible if the object equals the parameter.
/// Returns Visibility.Collapsed if the object is not equal to the parameter.
/// Returns Visibility.Collapsed if the object is not set.
/// It does not test if MVVM is enabled.
/// </summary>
[Localizability(LocalizationCategory.NeverLocalize)]
public class ComparisonToVisibilityConverter : IValueConverter
{
    private Visibility _trueReturnValue = Visibility.Visible;

    /// <summary>
    /// Gets and Sets the true return value.
    /// </summary>
    public Visibility TrueReturnValue
    {
        get
        {
            return _trueReturnValue;
        }
        set
        {
            _trueReturnValue = value;
        }
    }

    private Visibility _falseReturnValue = Visibility.Collapsed;
    /// <summary>
    /// Gets and Sets the false return value.
    /// </summary>
    public Visibility FalseReturnValue
    {
        get
        {
            return _falseReturnValue;
        }
        set
        {
            _falseReturnValue = value;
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
        // A null value is never visible, even when the parameter is also null.
        if( value == null )
        {
            return FalseReturnValue;
        }

        // Since null returned above, the result always has a value here; the comparison is
        // type-sensitive Equals.
        bool? isEqual = value == null ? default( bool? ) : value.Equals( parameter );
        if( isEqual.HasValue == false )
        {
            return FalseReturnValue;
        }

        return isEqual.Value ? TrueReturnValue : FalseReturnValue;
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
