/*
 * Wires up the MvvmCross application: Initialize installs a process-wide crash handler, registers
 * the custom start type, prepares settings, and sets the language before any view appears.
 * Settings are read after UpgradeSettings runs, and on a first start a language can be taken from
 * a variant settings file. The chosen culture is given to both CultureHelper and the culture
 * service. Crash text comes from ExceptionUtils, which numbers each exception in the inner chain,
 * and is logged or written to a dump file.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading.Tasks;
using System.Windows;

using Microsoft.Extensions.Logging;

using JALDATIX.Standard.Helpers;
using JALDATIX.Standard.Services;

using CALLAREL.Standard.Definitions.Constants;
using CALLAREL.Standard.Definitions.Enums;
using CALLAREL.Standard.Helpers;
using CALLAREL.Standard.Services;

using MvvmCross;
using MvvmCross.ViewModels;
using System.Diagnostics;
using System.Text;
using System.IO;
using CALLAREL.DataModel.Serializables.Settings;
using System.Linq;
using System.Globalization;

namespace CALLAREL.Standard
{
    public class App : MvxApplication
    {
        public override Task Startup()
        {
            return base.Startup();
        }

        public override void Initialize()
        {
            // Logs first, then shows an error message that names the log folder, then ends the
            // process with Environment.Exit so execution does not continue after the crash.
            AppDomain.CurrentDomain.UnhandledException += (_, e) =>
            {
                LogException(e);
                IMessageBoxService messageBoxService = Mvx.IoCProvider.Resolve<IMessageBoxService>();
                string errorMessage = Texts.Application_Error + Environment.NewLine + FileStructureHelper.LogFolder + Texts.Solution_InfoMessage;
                messageBoxService.ShowMessageBox(errorMessage);
                Environment.Exit(0);
            };
            RegisterCustomAppStart<AppStart>();
            // UpgradeSettings is called before any setting is read, so the reads below see its
            // results.
            ISettingsService settingsService = MvvmCross.Base.MvxSingleton<MvvmCross.IoC.IMvxIoCProvider>.Instance.Resolve<ISettingsService>();

            settingsService.UpgradeSettings();

            // The pattern match only passes for a boxed bool that is true; null or a value of
            // another type skips the block.
            if ((settingsService.GetSetting(Setting.IsFirstStart) is bool bValue) && (bValue == true))
            {
                string fileSettingsPath = Path.Combine(FileStructureHelper.VariantSettingsFolder, Texts.Settings_File);
                // If the file yields null, or its language is not in COMPATIBLE_CULTURES, the
                // stored language is left unchanged. IsFirstStart is cleared in every case, so
                // this file is read on one start only.
                FirstStartSettings fss = SettingsHelper.LoadApplicationSettingFromFile<FirstStartSettings>(fileSettingsPath);
                if (fss != null)
                    if (ApplicationConstants.COMPATIBLE_CULTURES.Contains(fss.Language))
                        settingsService.SetSetting(Setting.Language, fss.Language);
                settingsService.SetSetting(Setting.IsFirstStart, false);
            }

            // The stored language is turned into a CultureInfo and applied both through
            // CultureHelper and as the UI culture. The CultureInfo constructor throws for a name
            // it does not recognise.
            CultureInfo ci = new CultureInfo(settingsService.GetSetting(Setting.Language).ToString());
            CultureHelper.ChangeCulture(ci);
            MvvmCross.Base.MvxSingleton<MvvmCross.IoC.IMvxIoCProvider>.Instance
                .Resolve<ICultureService>().ChangeUICulture(ci);
        }

        /// <summary>
        /// Handles exceptions that occurred outside of the un-handled exception events that we can handle from the main dispatcher.
        /// i.e. exceptions that happen on background threads
        /// </summary>
        internal static void HandleExceptionOutsideOfCurrentDispatcher(UnhandledExceptionEventArgs e)
        {
            // Unlike the crash handler in Initialize, this method only shows the message; it
            // neither logs nor exits.
            var exception = (Exception)e.ExceptionObject;
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(Texts.Application_Error);
            sb.Append(ExceptionUtils.getExceptionMessages(exception, 1));

            IMessageBoxService messageBoxService = Mvx.IoCProvider.Resolve<IMessageBoxService>();

            string error = sb.ToString();
            messageBoxService.ShowMessageBox(error);
        }

        internal static void LogException(UnhandledExceptionEventArgs e)
        {
            Exception exception = (Exception)e.ExceptionObject;
            string error = ExceptionUtils.getExceptionMessages(exception, 1);
            // With no ILogger registered, the text goes to a file in LogFolder whose name carries
            // the current time, so each dump gets its own file.
            if (Mvx.IoCProvider.TryResolve(out ILogger logger))
            {
                logger.LogCritical(error);
            }
            else
            {
                File.WriteAllText(Path.Combine(FileStructureHelper.LogFolder, $"ExceptionDump_{DateTime.Now.ToString(Texts.DateTimeFileFormat)}.txt"), error);
            }
        }

        public static class ExceptionUtils
        {
            /// <summary>
            /// Builds one block per exception and recurses into InnerException with level + 1. For
            /// example, an exception with one inner exception, called with level 1, yields a "#1"
            /// block followed by a "#2" block. A null exception yields only the no-info text.
            /// </summary>
            public static string getExceptionMessages(Exception ex, int level)
            {
                if (ex == null)
                    return Texts.Exception_Messages_No_Info_Available;

                StringBuilder sb = new StringBuilder();
                sb.Append($"{Texts.Exception_Messages_Exception} #{level}{Texts.Exception_Messages_Info}");
                sb.Append($"{Texts.Exception_Messages_Type}'{ex.GetType().FullName}'.{Environment.NewLine}");
                if (!string.IsNullOrEmpty(ex.Message))
                    sb.Append($"{Texts.Exception_Messages_Message}{ex.Message}.{Environment.NewLine}");
                if (ex.TargetSite != null)
                    sb.Append($"{Texts.Exception_Messages_Method}{ex.TargetSite}.{Environment.NewLine}");
                if (!string.IsNullOrEmpty(ex.Source))
                    sb.Append($"{Texts.Exception_Messages_Source}{ex.Source}.{Environment.NewLine}");
                if (!string.IsNullOrEmpty(ex.StackTrace))
                    sb.Append($"{Texts.Exception_Messages_Stack_Trace}{ex.StackTrace}.{Environment.NewLine}");
                // Each Data entry is written on its own tab-indented "key = value" line.
                if (ex.Data != null && ex.Data.Count > 0)
                {
                    sb.Append($"{Texts.Exception_Messages_Exception_Data}{Environment.NewLine}");
                    foreach (var key in ex.Data.Keys)
                    {
                        sb.Append($"\t{key} = {ex.Data[key]}{Environment.NewLine}");
                    }
                }
                if (ex.InnerException != null)
                    sb.Append(getExceptionMessages(ex.InnerException, level + 1));

                return sb.ToString();
            }
        }

    }
}
