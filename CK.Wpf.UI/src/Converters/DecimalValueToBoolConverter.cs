using System;
using System.Globalization;
using System.Windows.Data;

namespace JALDATIX.Wpf.UI.Converters;

/// <summary>
/// Helper Value Converter for numeric comparison to a boolean.
/// Returns EqualHigherThanMinValueReturnValue (true by default) if the value is equal or higher than the <see cref="MinValue"/>.
/// Returns SmallerThanMinValueReturnValue (false by default) if the value is smaller than the <see cref="MinValue"/>.
/// It does not test if MVVM is enabled.
/// </summary>
public sealed class DecimalValueToBoolConverter : IValueConverter
{
    /// <summary>
    /// The default threshold is 1, so zero and negatives give SmallerThanMinValueReturnValue: 0 is
    /// false, 1 is true.
    /// </summary>
    private double _minValue = 1d;

    /// <summary>
    /// Gets and Sets the min value.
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

    private bool _equalHigherThanMinValueReturnValue = true;

    /// <summary>
    /// Gets and Sets the equal higher than min value return value.
    /// </summary>
    public bool EqualHigherThanMinValueReturnValue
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

    private bool _smallerThanMinValueReturnValue;

    /// <summary>
    /// Gets and Sets the smaller than min value return value.
    /// </summary>
    public bool SmallerThanMinValueReturnValue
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

        // Only boxed int and double are tested; long, decimal, float or numeric strings fall to
        // the smaller result.
        if( value is int )
        {
            // The int is widened to double before comparing with MinValue.
            return ( int )value < MinValue ? SmallerThanMinValueReturnValue : EqualHigherThanMinValueReturnValue;
        }

        if( value is double )
        {
            // NaN compares false with MinValue, so NaN gives EqualHigherThanMinValueReturnValue.
            return ( double )value < MinValue ? SmallerThanMinValueReturnValue : EqualHigherThanMinValueReturnValue;
        }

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
