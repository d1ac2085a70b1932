using System;
using System.Globalization;
using System.IO;
using System.Windows;
using System.Windows.Data;
using JALDATIX.Wpf.UI.Helpers;

namespace JALDATIX.Wpf.UI.Converters;

/// <summary>
/// Helper Value Converter for image file paths loaded as a bitmap image.
/// It does not test if MVVM is enabled.
/// </summary>
[Localizability( LocalizationCategory.NeverLocalize )]
public sealed class ImagePathToBitmapImageConverter : IValueConverter
{
    private bool _ignoreImageCache;

    /// <summary>
    /// Gets and Sets if the ignore image cache policy chould be applied.
    /// </summary>
    public bool IgnoreImageCache
    {
        get
        {
            return _ignoreImageCache;
        }
        set
        {
            _ignoreImageCache = value;
        }
    }
    /// <summary>
    /// Convert.
    /// </summary>
    /// <param name="value">Value.</param>
    /// <param name="targetType">Target Type.</param>
    /// <param name="parameter">Parameter. Used as DecodePixelWidth value.</param>
    /// <param name="culture">Culture.</param>
    /// <returns></returns>
    public object Convert( object value,
                           Type targetType,
                           object parameter,
                           CultureInfo culture )
    {
        if( value == null )
        {
            return null;
        }

        var valueAsString = value as string;
        if( valueAsString != null )
        {
            // A missing file returns null so the image shows nothing rather than throwing.
            if( File.Exists( valueAsString ) == false )
            {
                return null;
            }

            int? decodeWidth = null;
            var parameterAsString = parameter as string;
            int parameterAsInt;
            // The parameter counts only as a positive integer string; "0", "-5" or a boxed int
            // leave the decode width unset.
            if( ( parameterAsString != null ) && ( int.TryParse( parameterAsString, out parameterAsInt ) ) && ( parameterAsInt > 0 ) )
            {
                decodeWidth = parameterAsInt;
            }

            // The path is made absolute so a relative path that File.Exists accepts also loads.
            return BitmapImageHelper.BitmapImageFromUri( new Uri( Path.GetFullPath( valueAsString ), UriKind.Absolute ),
                                                         decodeWidth,
                                                         IgnoreImageCache );
        }
        // Non-string values such as a Uri return null.
        return null;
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
