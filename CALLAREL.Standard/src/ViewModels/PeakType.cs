/*
 * Whether a peak is light or dark; Light is the default value.
 */
namespace CALLAREL.Standard.ViewModels
{
    public enum PeakType
    {
        Light,
        Dark
    }
}
