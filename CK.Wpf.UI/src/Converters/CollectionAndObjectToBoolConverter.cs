using System;
using System.Collections;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using MahApps.Metro.IconPacks;

namespace JALDATIX.Wpf.UI.Converters;

/// <summary>
/// Helper Value Converter for Collections and Any Object.
/// Returns false for a null or an empty collection.
/// Returns true for a not empty collection.
/// Returns false for objects that are a PackIconMaterialKind.None.
/// Returns true for non-PackIconMaterialKind.None objects.
/// It does not test if MVVM is enabled.
/// </summary>
[Localizability(LocalizationCategory.NeverLocalize)]
public sealed class CollectionAndObjectToBoolConverter : IValueConverter
{
    private bool _trueReturnValue = true;

    /// <summary>
    /// Gets and Sets the true return value.
    /// </summary>
    public bool TrueReturnValue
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

    private bool _falseReturnValue;

    /// <summary>
    /// Gets and Sets the false return value.
    /// </summary>
    public bool FalseReturnValue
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
        // An unresolved binding source arrives as UnsetValue rather than null; both count as "no
        // data" so the element reads false instead of failing.
        if( ( value == null ) ||
            value == DependencyProperty.UnsetValue )
        {
            return FalseReturnValue;
        }

        // The icon kind is tested before the collection check because an enum is never an
        // ICollection; None is the only kind treated as empty.
        if( value is PackIconMaterialKind )
        {
            if( ( PackIconMaterialKind )value == PackIconMaterialKind.None )
            {
                return FalseReturnValue;
            }

            return TrueReturnValue;
        }

        // Only ICollection exposes Count without enumerating, so a lazy IEnumerable that is not a
        // collection falls through and counts as true even when empty.
        var valueAsCollection = value as ICollection;
        if( valueAsCollection != null )
        {
            if( valueAsCollection.Count > 0 )
            {
                return TrueReturnValue;
            }

            return FalseReturnValue;
        }

        // Any other non-null object, including zero or false, counts as present.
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
        // DoNothing leaves the source untouched, so a two-way binding through this converter never
        // writes back.
        return Binding.DoNothing;
    }
}
