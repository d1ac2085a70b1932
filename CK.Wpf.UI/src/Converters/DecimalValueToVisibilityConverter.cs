using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace JALDATIX.Wpf.UI.Converters;

/// <summary>
/// Helper Value Converter for numeric comparison to a visibility.
/// Returns EqualHigherThanMinValueReturnValue (Visibility.Visible by default) if the value is equal or higher than the <see cref="MinValue"/>.
/// Returns SmallerThanMinValueReturnValue (Visibility.Collapsed by default) if the value is smaller than the <see cref="MinValue"/>.
/// It does not test if MVVM is enabled.
/// </summary>
public sealed class DecimalValueToVisibilityConverter : IValueConverter
{
    /// <summary>
    /// The default threshold is 1, so a count of 0 collapses and 1 shows.
    /// </summary>
    private double _minValue = 1d;

    /// <summary>
    /// Gets and Sets the minimum value.
    /// </summary>
    public double MinValue
    {
        get
        {
            return _minValue;
        }
        set
        {
            _minValue = value;
        }
    }

    private Visibility _equalHigherThanMinValueReturnValue = Visibility.Visible;

    /// <summary>
    /// Gets and Sets the equal or higher than MinValue return value.
    /// </summary>
    public Visibility EqualHigherThanMinValueReturnValue
    {
        get
        {
            return _equalHigherThanMinValueReturnValue;
        }
        set
        {
            _equalHigherThanMinValueReturnValue = value;
        }
    }

    private Visibility _smallerThanMinValueReturnValue = Visibility.Collapsed;

    /// <summary>
    /// Gets and Sets the smaller than MinValue return value.
    /// </summary>
    public Visibility SmallerThanMinValueReturnValue
    {
        get
        {
            return _smallerThanMinValueReturnValue;
        }
        set
        {
            _smallerThanMinValueReturnValue = value;
        }
    }

    /// <summary>
    /// Convert.
    /// </summary>
    /// <param name="value">Value.</param>
    /// <param name="targetType">Target Type.</param>
    /// <param name="parameter">Parameter.</param>
    /// <param name="culture">Culture.</param>
    /// <returns></returns>
    public object Convert( object value,
                           Type targetType,
                           object parameter,
                           CultureInfo culture )
    {
        if( value == null )
        {
            return SmallerThanMinValueReturnValue;
        }

        // Boxed int, long, float, double and decimal are tested; strings or other types collapse through
        // the last return.
        if( value is int )
        {
            return ( int )value < MinValue ? SmallerThanMinValueReturnValue : EqualHigherThanMinValueReturnValue;
        }

        if( value is double )
        {
            // NaN compares false with MinValue, so NaN gives the visible result.
            return ( double )value < MinValue ? SmallerThanMinValueReturnValue : EqualHigherThanMinValueReturnValue;
        }

        if( value is long )
        {
            return ( long )value < MinValue ? SmallerThanMinValueReturnValue : EqualHigherThanMinValueReturnValue;
        }

        if( value is float )
        {
            return ( float )value < MinValue ? SmallerThanMinValueReturnValue : EqualHigherThanMinValueReturnValue;
        }

        if( value is decimal )
        {
            return ( double )( decimal )value < MinValue ? SmallerThanMinValueReturnValue : EqualHigherThanMinValueReturnValue;
        }

        // Any unhandled type is treated as below the minimum.
        return SmallerThanMinValueReturnValue;
    }

    /// <summary>
    /// Convert back not implemented.
    /// </summary>
    /// <param name="value">Value.</param>
    /// <param name="targetType">Target Type.</param>
    /// <param name="parameter">Parameter.</param>
    /// <param name="culture">Culture.</param>
    /// <returns></returns>
    public object ConvertBack( object value,
                               Type targetType,
                               object parameter,
                               CultureInfo culture )
    {
        return Binding.DoNothing;
    }
}
