/*
 * Modules whose use is authenticated: evaluation, base and MDS device compatibility.
 */
namespace CALLAREL.Standard.Definitions.Enums
{
    public enum AuthenticatedModules
    {
        Evaluation,
        Base,
        DeviceCompatibilityMDS
    }
}
