using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using JALDATIX.Wpf.UI.Definitions.Enums;

namespace JALDATIX.Wpf.UI.Converters;

/// <summary>
/// Helper Value Converter for highlight comparison to a brush.
/// Returns the <see cref="LightBrush"/> if the object is <see cref="Highlight.Light"/>.
/// Returns the <see cref="DarkBrush"/> if the object is <see cref="Highlight.Dark"/>.
/// Returns the <see cref="PrimaryHueBrush"/> if the object is <see cref="Highlight.PrimaryHue"/>.
/// Returns a transparent brush for all other highlight values.
/// No brushes are frozed and if you change the properties, the illumination changes for all users of the brushes.
/// It does not test if MVVM is enabled.
/// </summary>
[Localizability( LocalizationCategory.NeverLocalize )]
public sealed class HighlightToBrushConverter : IValueConverter
{
    /// <summary>
    /// Private setter, so the None and unknown cases always use this brush.
    /// </summary>
    private Brush _transparentBrush = new SolidColorBrush( Colors.Transparent );
    /// <summary>
    /// Gets and Sets the transparent brush.
    /// </summary>
    private Brush TransparentBrush
    {
        get
        {
            return _transparentBrush;
        }
        set
        {
            _transparentBrush = value;
        }
    }

    /// <summary>
    /// These default brushes are not frozen and are shared by every binding using this converter
    /// instance; changing one changes all of them.
    /// </summary>
    private Brush _lightBrush = new SolidColorBrush( Colors.White );
    /// <summary>
    /// Gets and Sets the light brush.
    /// </summary>
    public Brush LightBrush
    {
        get
        {
            return _lightBrush;
        }
        set
        {
            _lightBrush = value;
        }
    }

    private Brush _darkBrush = new SolidColorBrush( Colors.Black );
    /// <summary>
    /// Gets and Sets the dark brush.
    /// </summary>
    public Brush DarkBrush
    {
        get
        {
            return _darkBrush;
        }
        set
        {
            _darkBrush = value;
        }
    }

    private Brush _primaryHueBrush = new SolidColorBrush( Colors.Blue );

    /// <summary>
    /// Gets and Sets the primary hue brush.
    /// </summary>
    public Brush PrimaryHueBrush
    {
        get
        {
            return _primaryHueBrush;
        }
        set
        {
            _primaryHueBrush = value;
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
        if( value is Highlight )
        {
            var intensity = ( Highlight )value;
            switch( intensity )
            {
                case Highlight.None:
                    return TransparentBrush;

                case Highlight.Light:
                    return LightBrush;

                case Highlight.Dark:
                    return DarkBrush;

                case Highlight.PrimaryHue:
                    return PrimaryHueBrush;

                // Values outside the named members, such as a cast integer, also get the
                // transparent brush.
                default:
                    return TransparentBrush;
            }
        }

        // Non-Highlight values leave the target unchanged instead of clearing it.
        return Binding.DoNothing;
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
