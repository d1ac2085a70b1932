using JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeMeasurementEventArgs;
using JALDATIX.ProbeFramework.Serializables.ProbeWrapper;

namespace JALDATIX.ProbeFramework.ViewModel.ProbeWrapper;

/// <summary>
/// Same argument order as TM300: probe, wrapper, sample, configuration, event args, all bound to
/// the TMHex types.
/// </summary>
public class TMHexWrapperViewModel :
    TMProbeWrapperBaseViewModel<
        TewameterHex,
        TMHexWrapper,
        Serializables.ProbeSamples.TMHexSample,
        Serializables.ProbeConfigurations.TMHexConfiguration,
        TMHexMeasurementEventArgs>
{
    public TMHexWrapperViewModel(TMHexWrapper wrapper) : base(wrapper)
    {
    }
}
