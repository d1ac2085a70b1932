/*
 * Lets a left click open an element's context menu. Setting the attached flag to true wires the
 * element's Click event (for buttons) or its MouseLeftButtonUp event (for other elements) to one
 * shared handler, and setting it to false unwires that same event. The handler gives the menu the
 * element's DataContext when the menu has none, then opens it.
 */
using System.Windows;
using System.Windows.Data;
using System.Windows.Controls;

namespace JALDATIX.Wpf.UI.Behaviours;
public static class ContextMenuBehavior
{
    public static readonly DependencyProperty IsLeftClickEnabledProperty =
        DependencyProperty.RegisterAttached("IsLeftClickEnabled",
                                            typeof(bool),
                                            typeof(ContextMenuBehavior),
                                            new UIPropertyMetadata(false, OnIsLeftClickEnabledChanged));

    public static bool GetIsLeftClickEnabled(DependencyObject obj)
    {
        return (bool)obj.GetValue(IsLeftClickEnabledProperty);
    }

    public static void SetIsLeftClickEnabled(DependencyObject obj, bool value)
    {
        obj.SetValue(IsLeftClickEnabledProperty, value);
    }

    private static void OnIsLeftClickEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        if (sender is UIElement uielement)
        {
            if (e.NewValue is bool v && v)
            {
                // Buttons use Click, so a key press that raises Click also opens the menu; every
                // other element uses the raw left mouse-up.
                if (uielement is System.Windows.Controls.Primitives.ButtonBase button)
                    button.Click += OnButtonClick;
                else
                    uielement.MouseLeftButtonUp += OnButtonClick;
            }
            else
            {
                // Removal uses the same type test as adding, so the handler comes off the event it
                // was added to.
                if (uielement is System.Windows.Controls.Primitives.ButtonBase button)
                    button.Click -= OnButtonClick;
                else
                    uielement.MouseLeftButtonUp -= OnButtonClick;
            }
        }
    }

    private static void OnButtonClick(object sender, RoutedEventArgs e)
    {
        if (sender is FrameworkElement frameworkElement)
        {
            // The binding is set only when the menu's DataContext is empty, so a context set on
            // the menu directly is kept; once set, it follows later changes to the element's
            // DataContext.
            if (frameworkElement.ContextMenu.DataContext == null)
            {
                //ContextMenu is in a different visual tree, so we need to forward the binding
                frameworkElement.ContextMenu.SetBinding(FrameworkElement.DataContextProperty, new Binding(nameof(FrameworkElement.DataContext)) { Source = frameworkElement });
            }
            frameworkElement.ContextMenu.IsOpen = true;
        }
    }
}
