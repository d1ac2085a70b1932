/*
 * Attached MinLines and MaxLines turn a line count into MinHeight or MaxHeight on a TextBlock,
 * using the line height in effect at that moment. Each height is worked out only when its count
 * changes, so later font or LineHeight changes do not update it.
 */
using Microsoft.Xaml.Behaviors;
using System;
using System.Windows;
using System.Windows.Controls;

namespace JALDATIX.Wpf.UI.Behaviours;

public class TextBlockLineBehaviour : Behavior<TextBlock>
{
    public static readonly DependencyProperty MaxLinesProperty = DependencyProperty.RegisterAttached( "MaxLines",
        typeof(int),
        typeof(TextBlockLineBehaviour),
        new PropertyMetadata( 0, MaxLinesChanged ) );

    public static void SetMaxLines( DependencyObject element,
        int value )
    {
        element.SetValue( MaxLinesProperty, value );
    }

    public static int GetMaxLines( DependencyObject element )
    {
        return (int)element.GetValue( MaxLinesProperty );
    }

    private static void MaxLinesChanged( DependencyObject d,
        DependencyPropertyChangedEventArgs e )
    {
        // Targets that are not TextBlocks are ignored.
        if( d is not TextBlock textblock )
        {
            return;
        }

        // Example: LineHeight NaN, FontSize 12, LineSpacing 1.33 gives ceil(15.96) = 16, so
        // MaxLines 3 sets MaxHeight 48. Setting the count back to 0 sets MaxHeight to 0.
        textblock.MaxHeight = GetLineHeight( textblock ) * GetMaxLines( textblock );
    }

    public static readonly DependencyProperty MinLinesProperty = DependencyProperty.RegisterAttached( "MinLines",
        typeof(int),
        typeof(TextBlockLineBehaviour),
        new PropertyMetadata( 0, MinLinesChanged ) );

    public static void SetMinLines( DependencyObject element,
        int value )
    {
        element.SetValue( MinLinesProperty, value );
    }

    public static int GetMinLines( DependencyObject element )
    {
        return (int)element.GetValue( MinLinesProperty );
    }

    private static void MinLinesChanged( DependencyObject d,
        DependencyPropertyChangedEventArgs e )
    {
        if( d is not TextBlock textblock )
        {
            return;
        }

        textblock.MinHeight = GetLineHeight( textblock ) * GetMinLines( textblock );
    }

    /// <summary>
    /// A LineHeight of NaN means no explicit value, so the height falls back to the font size times
    /// the font family's line spacing, rounded up to a whole unit.
    /// </summary>
    private static double GetLineHeight( TextBlock tb )
    {
        var ret = tb.LineHeight;
        if( double.IsNaN( ret ) )
        {
            ret = Math.Ceiling( tb.FontSize * tb.FontFamily.LineSpacing );
        }

        return ret;
    }
}
