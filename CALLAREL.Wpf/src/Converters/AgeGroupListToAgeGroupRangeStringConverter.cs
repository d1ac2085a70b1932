/*
 * Turns a sequence of AgeGroup values into one display string through
 * EnumHelper.AgeGroupListToString, then optionally changes its case when the binding's converter
 * parameter is a string. Conversion runs only one way.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;
using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.DataModel.Helpers;

namespace CALLAREL.Wpf.Converters;

public sealed class AgeGroupListToAgeGroupRangeStringConverter : System.Windows.Data.IValueConverter
{
    private bool _isShort;

    public bool IsShort
    {
        get { return _isShort; }
        set { _isShort = value; }
    }

    public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        var list = value as IEnumerable<AgeGroup>;

        if (list != null)
        {
            string? formated = EnumHelper.AgeGroupListToString(list, false);

            // The parameter is matched case-insensitively as a substring. If it holds both words,
            // "lower" runs last and wins, so "UpperLower" gives lowercase text. A non-string
            // parameter leaves the text as returned.
            if (parameter is string param)
            {
                if (param.Contains("upper", StringComparison.OrdinalIgnoreCase))
                {
                    formated = formated?.ToUpper();
                }

                if (param.Contains("lower", StringComparison.OrdinalIgnoreCase))
                {
                    formated = formated?.ToLower();
                }
            }

            return formated;
        }

        // Any value that is not an IEnumerable<AgeGroup>, null included, converts to null.
        return null;
    }

    public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        throw new System.NotImplementedException();
    }
}
