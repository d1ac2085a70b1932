/*
 * Runs as a licensing gatekeeper process: it parses command-line switches into a
 * LicenseConfiguration, loads the license file from the configured directory, and then either
 * opens the install form directly or loops through the evaluation dialog until the provider
 * accepts the license. The result is reported as a console line and as the process exit code.
 * Negative codes mean failure or cancel, 0 means evaluating, and 1 means an authenticated license;
 * the code can also be a number taken from the license's product info. Exceptions are written to a
 * timestamped log file, whose directory is known only after the configuration is parsed.
 */
namespace JALDATIX.Licensing
{
    using JALDATIX.Licensing.DataModel;
    using JALDATIX.Licensing.Helpers;
    using Infralution.Licensing.WPF;
    using System;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Threading;
    using System.Windows;

    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// The timestamp is fixed when the App object is built, so every write in one run targets
        /// the same file, and the milliseconds keep runs started within the same second apart.
        /// </summary>
        private String logFilename = $"licensing_error_{DateTime.Now.ToString("yyyyMMdd_HHmmssfff")}.log";
        private String logFilepath
        {
            get
            {
                // Until the arguments are parsed, or when parsing returned null, the bare file
                // name is used, which places the log relative to the current working directory.
                if (_licenseConfig == null)
                {
                    return logFilename;
                }
                return Path.Combine(_licenseConfig.LogDirectory, logFilename);
            }
        }

        private AuthenticatedLicenseProvider _licenseProvider;
        private AuthenticatedLicense _license;
        private LicenseConfiguration _licenseConfig;

        protected override void OnStartup(StartupEventArgs e)
        {
            // Both handlers only append a line to the log; neither marks the exception as handled.
            AppDomain.CurrentDomain.UnhandledException += (sender, ex) =>
            {
                File.AppendAllText(logFilepath, $"Unhandled exception: {ex.ExceptionObject}\n");
            };

            Current.DispatcherUnhandledException += (sender, ex) =>
            {
                File.AppendAllText(logFilepath, $"UI thread exception: {ex.Exception}\n");
            };

            ShutdownMode = System.Windows.ShutdownMode.OnMainWindowClose; //Stops the app from halting before the dialog is shown

            try
            {
                // As the first Window created, it becomes Application.MainWindow, which the
                // shutdown mode above ties the application's lifetime to.
                MainWindow licenseWindow = new MainWindow();
                licenseWindow.Show();
                
                _licenseConfig = ArgumentHelper.AppArgumentsToLicenseConfig(e.Args);

                // Null means fewer than two arguments were passed. A negative code makes
                // ExitWithMessage end the process at once.
                if (_licenseConfig == null)
                {
                    ExitWithMessage(-1, "FAIL arguments");
                }

                //This gets only executed if the neccessary arguments were specified
                Thread.CurrentThread.CurrentCulture = _licenseConfig.Culture;
                Thread.CurrentThread.CurrentUICulture = _licenseConfig.Culture;
                // The default cultures apply to threads created later; the two lines above only
                // change the current thread.
                CultureInfo.DefaultThreadCurrentCulture = _licenseConfig.Culture;
                CultureInfo.DefaultThreadCurrentUICulture = _licenseConfig.Culture;

                // Only the license directory and the two authentication values are checked here,
                // because the app name and culture always receive defaults.
                if (!_licenseConfig.ContainsCriticalInfo)
                {
                    ExitWithMessage(-1, "FAIL invalid parameters");
                }

                if (!Directory.Exists(_licenseConfig.LicenseDirectory))
                {
                    Directory.CreateDirectory(_licenseConfig.LicenseDirectory);
                }

                String licensefilePath = Path.Combine(_licenseConfig.LicenseDirectory, Definitions.Constants.LicenseFileName);
                // GetLicense loads whatever the file at this path holds. Its validity is tested
                // only in the loop below, so with ForceDialog the install form opens even when the
                // stored license is already valid.
                _licenseProvider = new AuthenticatedLicenseProvider(_licenseConfig.AuthenticationParameterString, licensefilePath);
                _license = _licenseProvider.GetLicense();

                if (_licenseConfig.ForceDialog == true)
                {
                    InstallLicense();
                }
                else
                {
                    // Every pass ends in an exit except LicenseSelected, or any result not tested
                    // below. Those passes re-check the license that the install form returned and
                    // show the dialog again if it is still invalid.
                    while (!_licenseProvider.IsValid(_license))
                    {
                        // A fresh monitor, keyed by the authentication password, is built on every
                        // pass.
                        var licenseMonitor = new RegistryEvaluationMonitor(_licenseConfig.AuthenticationPassword);

                        EvaluationDialogResult? licenseResult = null;

                        if (_licenseConfig.ResetEvaluation == true)
                        {
                            // While the flag is set, the reset runs on every pass, before the
                            // dialog reads the monitor.
                            licenseMonitor.Reset(false);
                        }

                        var licenseDialog = new EvaluationDialog
                        {
                            TrialDays = Definitions.Constants.TrialDays,
                            ExtendedTrialDays = Definitions.Constants.ExtendedTrialDays,
                            ProductName = _licenseConfig.ApplicationName
                        };

                        licenseResult = licenseDialog.ShowDialog(licenseMonitor);


                        if (licenseResult != null)
                        {
                            if (licenseResult == EvaluationDialogResult.Canceled)
                            {
                                ExitWithMessage(-1, "FAIL canceled");
                            }
                            else if (licenseResult == EvaluationDialogResult.ValidLicense)
                            {
                                // Code 0 is below 1, so this success path also ends the process
                                // through Environment.Exit.
                                ExitWithMessage(0, "OK evaluating");
                            }
                            else if (licenseResult == EvaluationDialogResult.LicenseSelected)
                            {
                                InstallLicense();
                            }
                        }
                        else
                        {
                            ExitWithMessage(-1, "FAIL canceled");
                        }
                    }
                }

                // Reached once the license is valid or the forced install form has returned. If
                // the last dash-separated part of ProductInfo is an integer, it becomes the exit
                // code. For example, "Pro-3" exits with 3 and prints "OK Pro-3", while "7" with no
                // dash parses whole to 7.
                if (!string.IsNullOrWhiteSpace(_license.ProductInfo) && int.TryParse(_license.ProductInfo.Split('-').Last(), out int additionalExitCode))
                {
                    ExitWithMessage(additionalExitCode, $"OK {_license.ProductInfo}");
                }

                ExitWithMessage(1, "OK authenticated");
            }

            catch (Exception ex)
            {
                // WriteAllText replaces the file, so lines the unhandled-exception handlers
                // appended earlier in this run are overwritten by the full exception chain.
                LogException(ex);

                // The message box is shown first, because the negative code then ends the process
                // immediately.
                MessageBox.Show(ex.Message);
                ExitWithMessage(-1, ex.Message);
            }
        }

        /// <summary>
        /// The form receives the provider and the current license and returns the license to keep.
        /// That result replaces _license, which both the validity loop and the exit-code logic
        /// read.
        /// </summary>
        void InstallLicense()
        {
            var installFrm = new AuthenticatedLicenseInstallForm();
            
            _license = installFrm.ShowDialog(_licenseProvider, _license);
        }

        void ExitWithMessage(int code, String message)
        {
            Console.WriteLine(message);

            // Shutdown stops the application only once control returns to the dispatcher, and the
            // calling method keeps running. Environment.Exit, used for 0 and negative codes, ends
            // the process immediately.
            if (code >= 1)
            {
                Shutdown(code);
            }
            else
            {
                Environment.Exit(code);
            }
        }

        void LogException(Exception ex)
        {
            String exString = GetExceptionMessages(ex, 1);

            File.WriteAllText(logFilepath, exString);
        }

        /// <summary>
        /// Formats an exception and, recursively, each inner exception under a "Level n" heading
        /// that starts at 1. For example, an exception with one inner exception yields a Level 1
        /// block followed by a Level 2 block.
        /// </summary>
        String GetExceptionMessages(Exception ex, int level)
        {
            if (ex == null)
            {
                return "";
            }

            StringBuilder exMessageBuilder = new StringBuilder();

            exMessageBuilder.Append($"\n\n------------Level {level}------------\n\n");

            exMessageBuilder.Append("->Exception Type: " + ex.GetType().FullName + "\n\n");

            if (!String.IsNullOrEmpty(ex.Message))
            {
                exMessageBuilder.Append("->Message: " + ex.Message + "\n\n");
            }

            if (ex.TargetSite != null)
            {
                exMessageBuilder.Append($"->TargetSite: {ex.TargetSite}\n\n");
            }

            if (!String.IsNullOrEmpty(ex.Source))
            {
                exMessageBuilder.Append("->Source: " + ex.Source + "\n\n");
            }

            if (!String.IsNullOrEmpty(ex.StackTrace))
            {
                exMessageBuilder.Append("->StackTrace: \n" + ex.StackTrace + "\n\n");
            }
            // Each Data entry is written as one key/value line.
            if (ex.Data != null && ex.Data.Count > 0)
            {
                exMessageBuilder.Append("->Data:\n");
                foreach (var key in ex.Data.Keys)
                {
                    exMessageBuilder.Append($"Key {key}, Value {ex.Data[key]}\n");
                }
            }

            if (ex.InnerException != null)
            {
                exMessageBuilder.Append(GetExceptionMessages(ex.InnerException, level + 1));
            }

            return exMessageBuilder.ToString();
        }
    }
}
