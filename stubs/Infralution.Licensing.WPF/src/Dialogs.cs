// Stand-in for Infralution.Licensing.WPF: the evaluation and licence install dialogs as plain windows.
using System;
using System.Windows;
using System.Windows.Controls;

namespace Infralution.Licensing.WPF
{
    public enum EvaluationDialogResult { Canceled, ValidLicense, LicenseSelected }

    public class EvaluationDialog
    {
        public int TrialDays { get; set; }

        /// <summary> Never granted: it needs an extension key, and every key is refused. </summary>
        public int ExtendedTrialDays { get; set; }

        public string ProductName { get; set; }

        public EvaluationDialogResult ShowDialog(RegistryEvaluationMonitor monitor)
        {
            var result = EvaluationDialogResult.Canceled;
            bool expired = monitor.IsExpired(TrialDays);
            var panel = Dialog.Panel(ProductName, out Window window);
            panel.Children.Add(new TextBlock { Text = expired ? "The trial has expired." : $"Trial: {TrialDays - monitor.DaysInUse} of {TrialDays} days left." });
            Dialog.AddButton(panel, window, "Continue trial", () => result = EvaluationDialogResult.ValidLicense).IsEnabled = !expired;
            Dialog.AddButton(panel, window, "Install licence", () => result = EvaluationDialogResult.LicenseSelected);
            Dialog.AddButton(panel, window, "Exit", () => { });
            window.ShowDialog();
            return result;
        }
    }

    public class AuthenticatedLicenseInstallForm
    {
        /// <summary> Asks for a key; every key is refused, so the licence given comes back. </summary>
        public AuthenticatedLicense ShowDialog(AuthenticatedLicenseProvider provider, AuthenticatedLicense license)
        {
            var panel = Dialog.Panel("Install licence", out Window window);
            panel.Children.Add(new TextBlock { Text = "Licence key:" });
            panel.Children.Add(new TextBox { MinWidth = 300 });
            Dialog.AddButton(panel, window, "Install", () => MessageBox.Show("The licence key is not valid."));
            window.ShowDialog();
            return license;
        }
    }

    internal static class Dialog
    {
        public static StackPanel Panel(string title, out Window window)
        {
            var panel = new StackPanel { Margin = new Thickness(10) };
            window = new Window { Title = title, Content = panel, SizeToContent = SizeToContent.WidthAndHeight, WindowStartupLocation = WindowStartupLocation.CenterScreen };
            return panel;
        }

        /// <summary> A button that runs the action and closes the window. </summary>
        public static Button AddButton(StackPanel panel, Window window, string text, Action action)
        {
            var button = new Button { Content = text, Margin = new Thickness(0, 6, 0, 0) };
            button.Click += (s, e) => { action(); window.Close(); };
            panel.Children.Add(button);
            return button;
        }
    }
}
