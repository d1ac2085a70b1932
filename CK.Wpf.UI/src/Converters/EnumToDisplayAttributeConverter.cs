using System;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Data;
using JALDATIX.Standard.Helpers;

namespace JALDATIX.Wpf.UI.Converters;

/// <summary>
/// Helper Value Converter for enums displayed as a string.
/// It does not test if MVVM is enabled.
/// </summary>
[Localizability( LocalizationCategory.NeverLocalize )]
public sealed class EnumToDisplayAttributeConverter : IValueConverter
{
    private StringCasing _casing;

    /// <summary>
    /// Gets or Sets the casing.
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
        var valueAsEnum = value as Enum;
        if( valueAsEnum != null )
        {
            var splitEnum = false;
            // Any parameter string containing "Split", in any case, turns splitting on.
            var parameterAsString = parameter as string;
            if( ( parameterAsString != null ) && ( parameterAsString.Contains( "Split", StringComparison.OrdinalIgnoreCase ) ) )
            {
                splitEnum = true;
            }

            var valueAsString = valueAsEnum.GetDisplayAttributeStringFromEnum();
            if( splitEnum )
            {
                // Splits before each capital except the first character; "DailyCheck" becomes
                // "Daily Check".
                var splitPattern = @"(?<!^)(?=[A-Z])";
                var splitValues = Regex.Split( valueAsString, splitPattern );
                valueAsString = string.Join( " ", splitValues );
            }

            // Casing runs after splitting, so the original capitals decide the split points.
            switch( Casing )
            {
                case StringCasing.Upper:
                    valueAsString = valueAsString.ToUpper();
                    break;

                case StringCasing.Lower:
                    valueAsString = valueAsString.ToLower();
                    break;

                default:
                    break;
            }

            return valueAsString;
        }
        // Non-enum values pass through as their ToString, and null stays null.
        return value != null
                   ? value.ToString()
                   : null;

    }

    /// <summary>
    /// Convert back not supported.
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
