// Stand-in for HandyControl: HandyControl.Controls, growl notifications as small windows and the search bar.
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Threading;
using HandyControl.Data;

[assembly: XmlnsDefinition("https://handyorg.github.io/handycontrol", "HandyControl.Controls")]

namespace HandyControl.Controls
{
    /// <summary>A text box to type a search in.</summary>
    public class SearchBar : TextBox
    {
    }

    /// <summary>
    /// Each notification is a small topmost window stacked in the lower right corner of the work
    /// area; it closes after WaitTime seconds unless StaysOpen, or by Clear with its token.
    /// </summary>
    public static class Growl
    {
        private static readonly List<(string Token, Window Window)> OpenWindows = new List<(string, Window)>();

        /// <summary>
        /// Info, Success, Warning and Error all show the same window here, whereas HandyControl
        /// gives each kind its own icon and colour.
        /// </summary>
        public static void Info(GrowlInfo growlInfo) => Show(growlInfo);

        public static void Success(GrowlInfo growlInfo) => Show(growlInfo);

        public static void Warning(GrowlInfo growlInfo) => Show(growlInfo);

        public static void Error(GrowlInfo growlInfo) => Show(growlInfo);

        /// <summary>
        /// Only windows shown with this exact token close, so growls whose Token was left null are
        /// never cleared; HandyControl's Clear() with no token empties its default panel.
        /// </summary>
        public static void Clear(string token = "")
        {
            foreach (var open in OpenWindows.Where(o => o.Token == token).ToList())
                open.Window.Close();
        }

        private static void Show(GrowlInfo growlInfo)
        {
            var window = new Window
            {
                Content = new TextBlock { Text = growlInfo.Message, Margin = new Thickness(12), TextWrapping = TextWrapping.Wrap },
                BorderBrush = Application.Current?.TryFindResource(growlInfo.IconBrushKey ?? string.Empty) as Brush,
                BorderThickness = new Thickness(2),
                MaxWidth = 400,
                SizeToContent = SizeToContent.WidthAndHeight,
                WindowStyle = growlInfo.ShowCloseButton ? WindowStyle.ToolWindow : WindowStyle.None,
                ResizeMode = ResizeMode.NoResize,
                Topmost = true,
                ShowActivated = false,
                ShowInTaskbar = false,
                WindowStartupLocation = WindowStartupLocation.Manual,
            };
            var entry = (growlInfo.Token, window);
            window.Loaded += (s, e) =>
            {
                var area = SystemParameters.WorkArea;
                window.Left = area.Right - window.ActualWidth - 8;
                window.Top = area.Bottom - OpenWindows.TakeWhile(o => o.Window != window).Sum(o => o.Window.ActualHeight + 8) - window.ActualHeight - 8;
            };
            window.Closed += (s, e) => OpenWindows.Remove(entry);
            OpenWindows.Add(entry);
            if (!growlInfo.StaysOpen)
            {
                var timer = new DispatcherTimer { Interval = System.TimeSpan.FromSeconds(growlInfo.WaitTime) };
                timer.Tick += (s, e) => { timer.Stop(); window.Close(); };
                timer.Start();
            }
            window.Show();
        }
    }
}
