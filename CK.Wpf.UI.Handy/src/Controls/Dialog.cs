/*
 * Shows any content in a new owned, borderless window that sizes to its content, and disables the
 * chosen host until that window closes. Show picks the host among the visible windows, and the
 * Closed handler enables the host again and sets IsClosed. Close acts on the window Show created,
 * so a Dialog must come from Show rather than from its constructor.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace JALDATIX.Wpf.UI.Handy.Controls
{
    /// <summary>
    /// Content shown in a borderless window over a host window: the one whose Dialog.Token is the
    /// token given, else the active window, else the main window. The host cannot be used until
    /// the dialog is closed.
    /// </summary>
    public class Dialog : ContentControl
    {
        public static readonly DependencyProperty TokenProperty = DependencyProperty.RegisterAttached("Token", typeof(string), typeof(Dialog), new PropertyMetadata(null));

        private Window _window;

        public static string GetToken(DependencyObject element) => (string)element.GetValue(TokenProperty);

        public static void SetToken(DependencyObject element, string value) => element.SetValue(TokenProperty, value);

        public bool IsClosed { get; private set; }

        public static Dialog Show(object content, string token = null)
        {
            // Only visible windows are candidates, so a hidden window with a matching token is
            // passed over.
            var windows = Application.Current.Windows.OfType<Window>().Where(w => w.IsVisible).ToList();
            // The order is a token match, then the active window, then the main window if it is
            // visible; a null token skips the first step. When none is found, host stays null and
            // the dialog centres on the screen with no owner.
            var host = windows.FirstOrDefault(w => token != null && GetToken(w) == token)
                       ?? windows.FirstOrDefault(w => w.IsActive)
                       ?? (Application.Current.MainWindow?.IsVisible == true ? Application.Current.MainWindow : null);
            var dialog = new Dialog { Content = content };
            dialog._window = new Window
            {
                Content = dialog,
                Owner = host,
                WindowStyle = WindowStyle.None,
                ResizeMode = ResizeMode.NoResize,
                SizeToContent = SizeToContent.WidthAndHeight,
                ShowInTaskbar = false,
                WindowStartupLocation = host == null ? WindowStartupLocation.CenterScreen : WindowStartupLocation.CenterOwner,
            };
            // Show is called rather than ShowDialog, so this method returns at once; disabling the
            // host is what keeps input away from it.
            if (host != null) host.IsEnabled = false;
            dialog._window.Closed += (s, e) =>
            {
                dialog.IsClosed = true;
                // The handler captured host, so the same window is enabled again even if another
                // window became active in the meantime.
                if (host != null) host.IsEnabled = true;
            };
            dialog._window.Show();
            return dialog;
        }

        public void Close() => _window.Close();
    }
}
