/*
 * Lifts a hovered element above its siblings in the parent Panel by setting its ZIndex to
 * int.MaxValue when its attached BringToFront flag is true. Changing the flag hooks MouseEnter
 * once per element. The flag is read again on every entry, so setting it to false stops the effect
 * without unhooking the handler.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Resources;
using static JALDATIX.Wpf.UI.Behaviours.MouseOverZIndexManager;

namespace JALDATIX.Wpf.UI.Behaviours;

public class MouseOverZIndexManager : DependencyObject
{
    public static readonly DependencyProperty BringToFrontProperty =
    DependencyProperty.RegisterAttached("BringToFront",
        typeof(bool),
        typeof(MouseOverZIndexManager),
        new FrameworkPropertyMetadata(false, OnBringToFrontChanged));
    public static bool GetBringToFront(DependencyObject dObj)
    {
        return (bool)dObj.GetValue(BringToFrontProperty);
    }
    public static void SetBringToFront(DependencyObject dObj, bool value)
    {
        dObj.SetValue(BringToFrontProperty, value);
    }

    /// <summary>
    /// Removing before adding keeps a single MouseEnter subscription, however often the flag
    /// changes.
    /// </summary>
    static void OnBringToFrontChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is FrameworkElement frameworkElement)
        {
            // Uninstall
            frameworkElement.MouseEnter -= OnMouseEnter;
            // Install
            frameworkElement.MouseEnter += OnMouseEnter;
        }
    }

    static void OnMouseEnter(object d, System.Windows.Input.MouseEventArgs e)
    {
        if (d is UIElement uiElement)
        {
            // The ZIndex stays at int.MaxValue after the mouse leaves; a sibling brought to front
            // earlier is reset when another sibling is hovered.
            if (GetBringToFront(uiElement))
            {
                // Only a direct Panel parent in the visual tree is searched; with any other parent
                // the element still gets int.MaxValue, but no sibling is reset.
                if (VisualTreeHelper.GetParent(uiElement) is Panel panel)
                {
                    foreach (UIElement sibling in panel.Children)
                    {
                        // Example: hover A, then hover B. A has the flag and int.MaxValue, so its
                        // ZIndex is cleared back to its default or styled value, and B takes
                        // int.MaxValue. Siblings without the flag, or with any other ZIndex, are
                        // left alone.
                        if (sibling != null && sibling != uiElement && GetBringToFront(sibling)
                            && Panel.GetZIndex(sibling) == int.MaxValue)
                            sibling.ClearValue(Panel.ZIndexProperty);
                    }
                }
                Panel.SetZIndex(uiElement, int.MaxValue);
            }
        }
    }
}
