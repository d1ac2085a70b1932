using System.Diagnostics;
using System.Globalization;
using JALDATIX.Standard.Services;

namespace CALLAREL.Standard.Services
{
    /// <summary>
    /// Runs the licence program JALDATIX.Licensing.exe beside the program and turns its answer into
    /// the modules of <typeparamref name="T"/>: exit code 0 with "OK evaluating" is the trial
    /// (module 0), 1 with "OK authenticated" the licence (module 1), N with "OK &lt;info&gt;" a
    /// licence that also unlocks module N; anything else ("FAIL ...", a crash, a missing program)
    /// unlocks nothing.
    /// </summary>
    public class LicensingService<T> : ILicensingService<T> where T : struct, Enum
    {
        public const string LicensingProgram = "JALDATIX.Licensing.exe";
        private const int EvaluationModule = 0;
        private const int BaseModule = 1;

        private readonly HashSet<int> _modules = new HashSet<int>();

        public string Output { get; private set; }

        public void CheckLicense(bool forceDialog, string licenseDirectory, string logDirectory, string authParameters, string appName, string authPassword, CultureInfo culture = null, bool isRetry = false)
        {
            _modules.Clear();
            string arguments = $"/forceDialog {forceDialog} /resetEvaluation {isRetry} /appName \"{appName}\" /licenseDirectory \"{licenseDirectory}\" /logDirectory \"{logDirectory}\" /authParameters \"{authParameters}\" /authPassword \"{authPassword}\""
                + (culture == null ? string.Empty : $" /culture {culture.Name}");
            var start = new ProcessStartInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, LicensingProgram), arguments)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            };
            int exitCode;
            try
            {
                using (var process = Process.Start(start))
                {
                    Output = process.StandardOutput.ReadToEnd().Trim();
                    process.WaitForExit();
                    exitCode = process.ExitCode;
                }
            }
            catch (Exception e)
            {
                Output = "FAIL " + e.Message;
                return;
            }

            // Only the program's own answer counts: a program that could not run prints no "OK".
            if (!Output.StartsWith("OK") || exitCode < EvaluationModule)
            {
                Output = $"FAIL ({exitCode}) {Output}";
                return;
            }
            _modules.Add(Math.Min(exitCode, BaseModule));
            _modules.Add(exitCode);
        }

        public bool IsModuleAuthenticated(T module) => _modules.Contains(Convert.ToInt32(module));
    }
}
