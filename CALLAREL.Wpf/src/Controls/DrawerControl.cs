using System.Windows;
using System.Windows.Controls;

namespace CALLAREL.Wpf.Controls
{
    /// <summary>
    /// A panel that slides in over the view: its content is shown while IsOpen is true.
    /// </summary>
    public class DrawerControl : ContentControl
    {
        public static readonly DependencyProperty IsOpenProperty = DependencyProperty.Register(nameof(IsOpen), typeof(bool), typeof(DrawerControl),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((DrawerControl)d).Visibility = (bool)e.NewValue ? Visibility.Visible : Visibility.Collapsed));

        public DrawerControl()
        {
            Visibility = Visibility.Collapsed;
        }

        public bool IsOpen
        {
            get => (bool)GetValue(IsOpenProperty);
            set => SetValue(IsOpenProperty, value);
        }
    }
}
