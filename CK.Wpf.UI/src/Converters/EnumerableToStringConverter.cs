using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;
using JALDATIX.Standard.Helpers;

namespace JALDATIX.Wpf.UI.Converters;

/// <summary>
/// Helper Value Converter for enumerables displayed as a string.
/// It does not test if MVVM is enabled. 
/// </summary>
public sealed class EnumerableToStringConverter : IValueConverter
{
    /// <summary>
    /// The default separator puts each item on its own line.
    /// </summary>
    private string _separator = Environment.NewLine;

    /// <summary>
    /// Gets and Sets the separator.
    /// </summary>
    public string Separator
    {
        get
        {
            return _separator;
        }
        set
        {
            _separator = value;
        }
    }

    private string _emptyString = string.Empty;

    /// <summary>
    /// Gets and Sets the empty string return value.
    /// </summary>
    public string EmptyString
    {
        get
        {
            return _emptyString;
        }
        set
        {
            _emptyString = value;
        }
    }

    private string _leadingEmptyString;

    /// <summary>
    /// Gets and Sets the leading empty string part of the return value.
    /// </summary>
    public string LeadingEmptyString
    {
        get
        {
            return _leadingEmptyString;
        }
        set
        {
            _leadingEmptyString = value;
        }
    }

    private string _trailingEmptyString;

    /// <summary>
    /// Gets and Sets the trailing empty string part of the return value.
    /// </summary>
    public string TrailingEmptyString
    {
        get
        {
            return _trailingEmptyString;
        }
        set
        {
            _trailingEmptyString = value;
        }
    }

    private StringCasing _casing;

    /// <summary>
    /// Gets and Sets the string casing.
    /// </summary>
    public StringCasing Casing
    {
        get
        {
            return _casing;
        }
        set
        {
            _casing = value;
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
        // Null, non-enumerable and empty inputs all produce the same text: leading, empty and
        // trailing parts joined.
        if( value == null )
        {
            return EmptyStringWhole();
        }

        // A string is IEnumerable, so a string value is split into its characters joined by the
        // separator.
        var valueAsEnumerable = value as IEnumerable;
        if( valueAsEnumerable == null )
        {
            return EmptyStringWhole();
        }

        var valueStrings = new List<string>();
        foreach( var item in valueAsEnumerable )
        {
            // Enum items show their display attribute text; other items use ToString, and a null
            // item shows as empty text.
            var enumItem = item as Enum;
            if( enumItem != null )
            {
                valueStrings.Add( enumItem.GetDisplayAttributeStringFromEnum() );
            }
            else
            {
                valueStrings.Add( item?.ToString() ?? string.Empty );
            }
        }
        if( valueStrings.Count == 0 )
        {
            return EmptyStringWhole();
        }

        // Casing applies to the joined text, separator included, using the current culture.
        var convertValue = string.Join( Separator, valueStrings );
        switch( Casing )
        {
            case StringCasing.Upper:
                return convertValue.ToUpper();

            case StringCasing.Lower:
                return convertValue.ToLower();

            default:
                return convertValue;
        }
    }

    /// <summary>
    /// Null leading or trailing parts concatenate as nothing, so only EmptyString shows when they
    /// are unset.
    /// </summary>
    private string EmptyStringWhole()
    {
        return LeadingEmptyString + EmptyString + TrailingEmptyString;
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
