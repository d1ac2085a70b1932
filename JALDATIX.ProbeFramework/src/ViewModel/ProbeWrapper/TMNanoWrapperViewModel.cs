using JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeMeasurementEventArgs;
using JALDATIX.ProbeFramework.Serializables.ProbeWrapper;

namespace JALDATIX.ProbeFramework.ViewModel.ProbeWrapper;

/// <summary>
/// Same argument order as TM300: probe, wrapper, sample, configuration, event args, all bound to
/// the TMNano types.
/// </summary>
public class TMNanoWrapperViewModel :
    TMProbeWrapperBaseViewModel<
        TewameterNano,
        TMNanoWrapper,
        Serializables.ProbeSamples.TMNanoSample,
        Serializables.ProbeConfigurations.TMNanoConfiguration,
        TMNanoMeasurementEventArgs>
{
    public TMNanoWrapperViewModel(TMNanoWrapper wrapper) : base(wrapper)
    {
    }
}
