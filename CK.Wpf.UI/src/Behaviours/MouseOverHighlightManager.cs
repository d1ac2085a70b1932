/*
 * Swaps an element's background, foreground and border brushes for attached highlight brushes
 * while the mouse is over it, and puts the earlier brushes back when the mouse leaves. Setting any
 * of the three highlight brushes hooks MouseEnter, MouseLeave and Unloaded, and applies the
 * background at once if the pointer is already inside. MouseEnter saves each replaced brush in one
 * of three static dictionaries keyed by the element's hash code, and MouseLeave takes it back out,
 * so a brush is restored only after an enter has saved it. The element type decides which brushes
 * are touched: a Control gets all three, a Border gets background and border, a TextBlock gets
 * background and foreground, and a Panel gets background only.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Controls;
using System.Collections.Generic;

namespace JALDATIX.Wpf.UI.Behaviours;

public class MouseOverHighlightManager : DependencyObject
{
    /// <summary>
    /// Shared by every element in the process. Each key holds the background that was showing
    /// before the highlight; it is added on enter and removed on leave or when a Control unloads.
    /// </summary>
    private static Dictionary<int, Brush> _previousBackgrounds = new Dictionary<int, Brush>();
    /// <summary>
    /// Same scheme as the background map, applied to Foreground on Control and TextBlock.
    /// </summary>
    private static Dictionary<int, Brush> _previousForegrounds = new Dictionary<int, Brush>();
    /// <summary>
    /// Same scheme, applied to BorderBrush on Control and Border.
    /// </summary>
    private static Dictionary<int, Brush> _previousBorders = new Dictionary<int, Brush>();

    /// <summary>
    /// Null by default; while it is null, MouseOver returns the current brush and stores nothing.
    /// </summary>
    public static readonly DependencyProperty BackgroundHighlightBrushProperty =
    DependencyProperty.RegisterAttached("BackgroundHighlightBrush",
        typeof(Brush),
        typeof(MouseOverHighlightManager),
        new FrameworkPropertyMetadata(null, OnHighlight));
    public static Brush GetBackgroundHighlightBrush(DependencyObject dObj)
    {
        return (Brush)dObj.GetValue(BackgroundHighlightBrushProperty);
    }

    public static void SetBackgroundHighlightBrush(DependencyObject dObj, Brush value)
    {
        dObj.SetValue(BackgroundHighlightBrushProperty, value);
    }


    public static readonly DependencyProperty ForegroundHighlightBrushProperty =
    DependencyProperty.RegisterAttached("ForegroundHighlightBrush",
        typeof(Brush),
        typeof(MouseOverHighlightManager),
        new FrameworkPropertyMetadata(null, OnHighlight));
    public static Brush GetForegroundHighlightBrush(DependencyObject dObj)
    {
        return (Brush)dObj.GetValue(ForegroundHighlightBrushProperty);
    }

    public static void SetForegroundHighlightBrush(DependencyObject dObj, Brush value)
    {
        dObj.SetValue(ForegroundHighlightBrushProperty, value);
    }


    public static readonly DependencyProperty BorderHighlightBrushProperty =
    DependencyProperty.RegisterAttached("BorderHighlightBrush",
        typeof(Brush),
        typeof(MouseOverHighlightManager),
        new FrameworkPropertyMetadata(null, OnHighlight));
    public static Brush GetBorderHighlightBrush(DependencyObject dObj)
    {
        return (Brush)dObj.GetValue(BorderHighlightBrushProperty);
    }

    public static void SetBorderHighlightBrush(DependencyObject dObj, Brush value)
    {
        dObj.SetValue(BorderHighlightBrushProperty, value);
    }


    // Subscribes to Unloaded, MouseEnter and MouseLeave whenever one of the highlight brushes changes
    private static void OnHighlight(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is FrameworkElement frameworkElement)
        {
            // Uninstall
            frameworkElement.Unloaded -= Control_Unloaded;
            // All three brush properties share this callback and each may be set, so removing
            // before adding keeps a single subscription of each handler per element.
            frameworkElement.MouseEnter -= OnMouseEnter;
            frameworkElement.MouseLeave -= OnMouseLeave;
            // Install
            frameworkElement.Unloaded += Control_Unloaded;
            frameworkElement.MouseEnter += OnMouseEnter;
            frameworkElement.MouseLeave += OnMouseLeave;

            //Check if the mouse is already on the control
            if (frameworkElement.IsMouseOver)
            {
                //so then we highlight it
                if (d is Control control)
                {
                    // Only the background is applied here; foreground and border wait for the next
                    // MouseEnter. Because MouseOver saves the earlier brush only once, a
                    // MouseEnter that follows keeps the original brush in the map rather than the
                    // highlight.
                    control.Background = MouseOver(d, control.Background);
                }
                else if (d is Panel panel)
                {
                    panel.Background = MouseOver(d, panel.Background);
                }
                else if (d is Border border)
                {
                    border.Background = MouseOver(d, border.Background);
                }
                else if (d is TextBlock textBlock)
                {
                    textBlock.Background = MouseOver(d, textBlock.Background);
                }
            }
        }
    }

    // Record the previous brushes and apply the highlight brushes
    static void OnMouseEnter(object d, MouseEventArgs e)
    {
        // Example: a Control with Background Red and BackgroundHighlightBrush Yellow turns Yellow,
        // and Red is stored under its hash code. With no ForegroundHighlightBrush set, Foreground
        // is assigned its own current value and nothing is stored.
        if (d is DependencyObject dObj)
        {
            if (dObj is Control control)
            {
                control.Background = MouseOver(dObj, control.Background);
                control.Foreground = MouseOverForeground(dObj, control.Foreground);
                control.BorderBrush = MouseOverBorder(dObj, control.BorderBrush);
            }
            else if (dObj is Panel panel)
                panel.Background = MouseOver(dObj, panel.Background);
            else if (dObj is Border border)
            {
                border.Background = MouseOver(dObj, border.Background);
                border.BorderBrush = MouseOverBorder(dObj, border.BorderBrush);
            }
            else if (dObj is TextBlock textBlock)
            {
                textBlock.Background = MouseOver(dObj, textBlock.Background);
                textBlock.Foreground = MouseOverForeground(dObj, textBlock.Foreground);
            }
        }
    }

    // Restore the previous brushes
    static void OnMouseLeave(object d, MouseEventArgs e)
    {
        if (d is DependencyObject dObj)
        {
            // Continuing the example, the stored Red is found, removed from the map and set back
            // as the Background.
            if (dObj is Control control)
            {
                control.Background = MouseOut(dObj, control.Background);
                control.Foreground = MouseOutForeground(dObj, control.Foreground);
                control.BorderBrush = MouseOutBorder(dObj, control.BorderBrush);
            }
            else if (dObj is Panel panel)
                panel.Background = MouseOut(dObj, panel.Background);
            else if (dObj is Border border)
            {
                border.Background = MouseOut(dObj, border.Background);
                border.BorderBrush = MouseOutBorder(dObj, border.BorderBrush);
            }
            else if (dObj is TextBlock textBlock)
            {
                textBlock.Background = MouseOut(dObj, textBlock.Background);
                textBlock.Foreground = MouseOutForeground(dObj, textBlock.Foreground);
            }
        }
    }

    // Returns the highlight brush or current brush while storing the previous brush
    static Brush MouseOver(DependencyObject d, Brush current)
    {
        if (GetBackgroundHighlightBrush(d) is Brush brush)
        {
            // The ContainsKey check keeps the first saved brush when an enter repeats without a
            // leave in between, such as the already-over path in OnHighlight followed by
            // MouseEnter; without it, Add would throw on the duplicate key.
            if (!_previousBackgrounds.ContainsKey(d.GetHashCode())) _previousBackgrounds.Add(d.GetHashCode(), current);
            return brush;
        }

        return current;
    }

    static Brush MouseOverForeground(DependencyObject d, Brush current)
    {
        if (GetForegroundHighlightBrush(d) is Brush brush)
        {
            if (!_previousForegrounds.ContainsKey(d.GetHashCode())) _previousForegrounds.Add(d.GetHashCode(), current);
            return brush;
        }

        return current;
    }

    static Brush MouseOverBorder(DependencyObject d, Brush current)
    {
        if (GetBorderHighlightBrush(d) is Brush brush)
        {
            if (!_previousBorders.ContainsKey(d.GetHashCode())) _previousBorders.Add(d.GetHashCode(), current);
            return brush;
        }

        return current;
    }

    static Brush MouseOut(DependencyObject d, Brush current)
    {
        // When nothing was saved, as happens when no highlight brush is set, the current brush
        // comes back unchanged.
        if (_previousBackgrounds.TryGetValue(d.GetHashCode(), out var stored) && stored is Brush previous)
        {
            // Removing the entry lets the next MouseEnter save whatever brush is current at that
            // time.
            _previousBackgrounds.Remove(d.GetHashCode());
            return previous;
        }

        return current;
    }

    static Brush MouseOutForeground(DependencyObject d, Brush current)
    {
        // Same pattern as MouseOut, applied to the foreground map.
        if (_previousForegrounds.TryGetValue(d.GetHashCode(), out var stored) && stored is Brush previous)
        {
            _previousForegrounds.Remove(d.GetHashCode());
            return previous;
        }

        return current;
    }

    static Brush MouseOutBorder(DependencyObject d, Brush current)
    {
        // Same pattern as MouseOut, applied to the border map.
        if (_previousBorders.TryGetValue(d.GetHashCode(), out var stored) && stored is Brush previous)
        {
            _previousBorders.Remove(d.GetHashCode());
            return previous;
        }

        return current;
    }

    // The control unloaded so we remove its stored brushes to avoid a memory leak
    static void Control_Unloaded(object d, RoutedEventArgs e)
    {
        // Only Control senders are cleared here; entries for a Panel, Border or TextBlock are
        // removed when the mouse leaves that element.
        if (d is Control control)
        {
            // This is the same key the three maps use, so all of this element's saved brushes are
            // dropped together.
            int hash = control.GetHashCode();
            _previousBackgrounds.Remove(hash);
            _previousForegrounds.Remove(hash);
            _previousBorders.Remove(hash);
        }
    }
}
