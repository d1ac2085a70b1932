using JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeCalibrationEventArgs;
using JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeMeasurementEventArgs;
using JALDATIX.ProbeFramework.Serializables.ProbeWrapper;

namespace JALDATIX.ProbeFramework.ViewModel.ProbeWrapper;

/// <summary>
/// VT310Wrapper only narrows the probe type (InvitroTewameter); samples, configuration and events are the
/// shared TM base types, so it binds to those through the simple-probe view model.
/// </summary>
public class VT310WrapperViewModel :
    SimpleProbeWrapperViewModelBase<GenericSimpleProbe,
    Serializables.ProbeConfigurations.TMBaseConfiguration,
    Serializables.ProbeSamples.TMBaseSample,
    VT310Wrapper,
    TMBaseMeasurementEventArgs,
    SimpleProbeCalibrationEventArgsBase>
{
    public VT310WrapperViewModel(VT310Wrapper wrapper) : base(wrapper)
    {
    }
}
