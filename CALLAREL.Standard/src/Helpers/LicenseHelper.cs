using JALDATIX.Standard.Services;
using MvvmCross;
using CALLAREL.Standard.Definitions.Enums;

namespace CALLAREL.Standard.Helpers
{
    /// <summary>
    /// The licence state the screens show, read from the licensing service after its check.
    /// </summary>
    public static class LicenseHelper
    {
        /// <summary>
        /// True while the program runs without a licence, in the trial.
        /// </summary>
        public static bool IsEvaluation { get; private set; } = true;

        public static void InitializeLicense()
        {
            IsEvaluation = !Mvx.IoCProvider.Resolve<ILicensingService<AuthenticatedModules>>().IsModuleAuthenticated(AuthenticatedModules.Base);
        }
    }
}
