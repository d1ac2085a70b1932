using System.Diagnostics;
using JALDATIX.Standard.Services;

namespace CALLAREL.Standard.Services
{
    /// <summary>
    /// Asks Windows for its version and for the drivers of the probe adapter (FTDI) and of the hand
    /// cameras (uEye), found by their libraries in the system folder; opens addresses with the
    /// program the system has for them.
    /// </summary>
    public class SystemInterfaceService : ISystemInterfaceService
    {
        private const string CKDriverLibrary = "ftd2xx.dll";
        private const string UEyeDriverLibrary = "ueye_api.dll";

        public string GetOSVersion() => Environment.OSVersion.VersionString;

        public bool IsCKDriverInstalled() => File.Exists(SystemLibrary(CKDriverLibrary));

        public string GetCKDriverVersion() => GetVersion(CKDriverLibrary);

        public bool IsUEyeDriverInstalled() => File.Exists(SystemLibrary(UEyeDriverLibrary));

        public string GetUEyeDriverVersion() => GetVersion(UEyeDriverLibrary);

        public void OpenUrl(string url)
        {
            Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
        }

        private static string SystemLibrary(string name) => Path.Combine(Environment.SystemDirectory, name);

        /// <summary>
        /// The file version of the library; null when it is not installed.
        /// </summary>
        private static string GetVersion(string name)
        {
            string path = SystemLibrary(name);
            return File.Exists(path) ? FileVersionInfo.GetVersionInfo(path).FileVersion : null;
        }
    }
}
