using JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeMeasurementEventArgs;
using JALDATIX.ProbeFramework.Serializables.ProbeWrapper;

namespace JALDATIX.ProbeFramework.ViewModel.ProbeWrapper;

/// <summary>
/// Binds TM330TWrapper to TMProbeWrapperBaseViewModel with its sample, configuration and
/// measurement-event types, taking the wrapper before sample and configuration, and adds no
/// members.
/// </summary>
public class TM330TWrapperViewModel : 
    TMProbeWrapperBaseViewModel<
        TewameterTriple,
        Serializables.ProbeWrapper.TM330TWrapper,       
        Serializables.ProbeSamples.TM330TSample,
        Serializables.ProbeConfigurations.TM330TConfiguration,
        TM330TMeasurementEventArgs>
{
    public TM330TWrapperViewModel(TM330TWrapper wrapper) : base(wrapper)
    {
    }
}
