using JALDATIX.Standard.Services;
using System.Windows;

namespace JALDATIX.Wpf.UI.Mvx.Services
{
    /// <summary>
    /// Shows the messages in WPF's message box; each call blocks until the box is closed.
    /// </summary>
    public class MessageBoxService : IMessageBoxService
    {
        public void ShowMessageBox(string message) => MessageBox.Show(message);

        public void ShowOkMessageBox(string message) => MessageBox.Show(message, string.Empty, MessageBoxButton.OK);
    }
}
