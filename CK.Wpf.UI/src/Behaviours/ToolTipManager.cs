/*
 * An attached IsImmediate flag switches an element's tooltip timing between showing at once and
 * staying up long, and fixed slower delays.
 */
using System.Windows;
using System.Windows.Controls;

namespace JALDATIX.Wpf.UI.Behaviours;

public class ToolTipManager : DependencyObject
{
    public static readonly DependencyProperty IsImmediateProperty = DependencyProperty.RegisterAttached("IsImmediate",
        typeof(bool),
        typeof(ToolTipManager),
        new FrameworkPropertyMetadata(false, OnIsImmediateChanged));

    public static bool GetIsImmediate(DependencyObject dObj)
    {
        return (bool)dObj.GetValue(IsImmediateProperty);
    }

    public static void SetIsImmediate(DependencyObject dObj, bool value)
    {
        dObj.SetValue(IsImmediateProperty, value);
    }

    private static void OnIsImmediateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        // When true, the tooltip opens with no delay, moves between tooltips with no delay, and
        // stays up for 360000 ms, which is six minutes.
        if (GetIsImmediate(d))
        {
            ToolTipService.SetInitialShowDelay(d, 0);
            ToolTipService.SetBetweenShowDelay(d, 0);
            ToolTipService.SetShowDuration(d, 360000);
        }
        else
        {
            // False writes explicit values of 1 s, 2 s and 7 s rather than clearing the
            // properties, so it also overwrites any delays set earlier on the element.
            ToolTipService.SetInitialShowDelay(d, 1000);
            ToolTipService.SetBetweenShowDelay(d, 2000);
            ToolTipService.SetShowDuration(d, 7000);
        }
    }
}
