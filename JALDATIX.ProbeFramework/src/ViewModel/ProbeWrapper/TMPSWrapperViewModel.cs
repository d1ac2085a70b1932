using JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeCalibrationEventArgs;
using JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeMeasurementEventArgs;
using JALDATIX.ProbeFramework.Serializables.ProbeWrapper;

namespace JALDATIX.ProbeFramework.ViewModel.ProbeWrapper;

/// <summary>
/// TMPSWrapper only narrows the probe type (TewameterProviskin); samples, configuration and events are the
/// shared TM base types, so it binds to those through the simple-probe view model.
/// </summary>
public class TMPSWrapperViewModel :
    SimpleProbeWrapperViewModelBase<GenericSimpleProbe,
    Serializables.ProbeConfigurations.TMBaseConfiguration,
    Serializables.ProbeSamples.TMBaseSample,
    TMPSWrapper,
    TMBaseMeasurementEventArgs,
    SimpleProbeCalibrationEventArgsBase>
{
    public TMPSWrapperViewModel(TMPSWrapper wrapper) : base(wrapper)
    {
    }
}
