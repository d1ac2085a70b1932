/*
 * An attached FocusOnLoaded flag gives a TextBox keyboard focus whenever its Loaded event fires.
 * The property works through its callback alone, without attaching the behaviour to the TextBox.
 */
using Microsoft.Xaml.Behaviors;
using System.Windows;
using System.Windows.Controls;

namespace JALDATIX.Wpf.UI.Behaviours;

public class TextBoxLoadedFocusBehavior : Behavior<TextBox>
{
    public static readonly DependencyProperty FocusOnLoadedProperty = DependencyProperty.RegisterAttached( "FocusOnLoaded",
        typeof(bool),
        typeof(TextBoxLoadedFocusBehavior),
        new(false,
            FocusOnLoadedChanged) );
    public static void SetFocusOnLoaded( DependencyObject element, bool value )
    {
        element.SetValue( FocusOnLoadedProperty,
            value );
    }

    public static bool GetFocusOnLoaded( DependencyObject element )
    {
        return (bool)element.GetValue( FocusOnLoadedProperty );
    }

    private static void FocusOnLoadedChanged( DependencyObject d,
        DependencyPropertyChangedEventArgs e )
    {
        if( d is TextBox textBox )
        {
            // Always removing first means false leaves no handler and true leaves exactly one.
            textBox.Loaded -= OnTextBoxLoaded;
            if( (bool)e.NewValue )
            {
                textBox.Loaded += OnTextBoxLoaded;
            }
        }
    }

    private static void OnTextBoxLoaded( object sender,
        RoutedEventArgs e )
    {
        if( sender is TextBox textBox )
        {
            // Loaded can fire again when the box re-enters the visual tree, and focus is requested
            // each time.
            textBox.Focus();
        }
    }
}
