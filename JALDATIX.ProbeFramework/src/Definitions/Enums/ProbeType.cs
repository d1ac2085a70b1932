/*
 * Classifies probes; Undefined is zero, the default for an unset value.
 */
namespace JALDATIX.ProbeFramework.Definitions.Enums
{
    public enum ProbeType
    {
        Undefined,
        Marketing,
        Scientific,
        CutoDual,
        CutoMono
    }
}
