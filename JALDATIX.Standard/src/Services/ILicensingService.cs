using System.Globalization;

namespace JALDATIX.Standard.Services
{
  /// <summary>
  /// Checks the licence of the program and tells which modules of <typeparamref name="T"/> it
  /// unlocks.
  /// </summary>
  public interface ILicensingService<T>
  {
    /// <summary>
    /// What the last check reported.
    /// </summary>
    string Output { get; }

    /// <param name="forceDialog">Shows the licence dialog even when a licence is valid.</param>
    /// <param name="authParameters">The licence's authentication parameters.</param>
    /// <param name="appName">The product name shown in the dialog.</param>
    /// <param name="authPassword">The password of the trial counter.</param>
    /// <param name="isRetry">Restarts the trial evaluation.</param>
    void CheckLicense(bool forceDialog, string licenseDirectory, string logDirectory, string authParameters, string appName, string authPassword, CultureInfo culture = null, bool isRetry = false);

    bool IsModuleAuthenticated(T module);
  }
}
