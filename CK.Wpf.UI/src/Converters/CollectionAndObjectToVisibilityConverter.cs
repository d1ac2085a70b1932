using System;
using System.Collections;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace JALDATIX.Wpf.UI.Converters;

/// <summary>
/// Helper Value Converter for Collections and Any Object.
/// Returns Visibility.Collapsed for a null, an empty string or an empty collection.
/// Returns Visibility.Visible for a not empty collection.
/// Returns Visibility.Visible for any other object.
/// It does not test if MVVM is enabled.
/// </summary>
[Localizability(LocalizationCategory.NeverLocalize)]
public sealed class CollectionAndObjectToVisibilityConverter : IValueConverter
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
        // UnsetValue comes from an unresolved source; treating it like null collapses the element
        // instead of showing it with no data.
        if( ( value == null ) ||
            value == DependencyProperty.UnsetValue )
        {
            return FalseReturnValue;
        }

        // Strings are checked before collections because a string is not an ICollection;
        // whitespace-only text counts as empty, so "  " collapses.
        var valueAsString = value as string;
        if( valueAsString != null )
        {
            return string.IsNullOrWhiteSpace( valueAsString ) ? FalseReturnValue : TrueReturnValue;
        }

        // Only ICollection is counted; a plain IEnumerable falls through to Visible even when it
        // yields nothing.
        var valueAsCollection = value as ICollection;
        if( valueAsCollection != null )
        {
            return valueAsCollection.Count > 0 ? TrueReturnValue : FalseReturnValue;
        }

        return TrueReturnValue;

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
        // DoNothing keeps the source unchanged on any write back.
        return Binding.DoNothing;
    }
}
