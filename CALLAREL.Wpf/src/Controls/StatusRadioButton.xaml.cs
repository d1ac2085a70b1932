/*
 * Extends the basic radio button with two dependency properties, a flag and a Material icon kind,
 * so that styles, templates or bindings can set and read them; the class adds no logic of its own.
 */
using JALDATIX.Wpf.UI.Controls;
using MahApps.Metro.IconPacks;
using System.Windows;

namespace CALLAREL.Wpf.Controls
{
    public class StatusRadioButton : BasicRadioButton
    {

        public bool IsStatusVisible
        {
            get { return (bool)GetValue(IsStatusVisibleProperty); }
            set { SetValue(IsStatusVisibleProperty, value); }
        }
        /// <summary>
        /// Defaults to false and registers no change callback, so setting it only matters to
        /// whatever binds to it.
        /// </summary>
        public static readonly DependencyProperty IsStatusVisibleProperty =
            DependencyProperty.Register(nameof(IsStatusVisible), typeof(bool), typeof(StatusRadioButton), new FrameworkPropertyMetadata(default(bool)));


        public PackIconMaterialKind StatusPackIcon
        {
            get { return (PackIconMaterialKind)GetValue(StatusPackIconProperty); }
            set { SetValue(StatusPackIconProperty, value); }
        }
        /// <summary>
        /// Defaults to the enum's default value.
        /// </summary>
        public static readonly DependencyProperty StatusPackIconProperty =
            DependencyProperty.Register(nameof(StatusPackIcon), typeof(PackIconMaterialKind), typeof(StatusRadioButton), new FrameworkPropertyMetadata(default(PackIconMaterialKind)));
    }
}
