/*
 * Opens the main window, prefilling its two path boxes and choosing semi-automatic mode when
 * exactly two command-line arguments are given, otherwise manual mode.
 */
using System;
using System.Windows;

namespace ImportData
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        private void App_Startup(object sender, StartupEventArgs e)
        {
            // The exit code is set before any window exists, so it stands unless later code
            // changes it.
            Environment.ExitCode = Constants.EXITCODE_NODATASERIALIZED;

            // Create the startup window
            MainWindow wnd = new MainWindow();

            // One, three or zero arguments all fall through to manual mode with the text boxes
            // left empty.
            if (e.Args.Length == 2)
            {
                wnd.textBox_FileNamePath_VanillaDB.Text = e.Args[0]; // 0 элемент - VanillaDBPath
                wnd.textBox_FileNamePath_SerializedFile.Text = e.Args[1]; // 1 элемент - пусть сериализованного файла

                wnd.UsedAutomationMode = ImportData.MainWindow.AutomationMode.SemiAutomatic;
            }
            else
                wnd.UsedAutomationMode = ImportData.MainWindow.AutomationMode.Manual;


            wnd.Show();

        }
    }
}
