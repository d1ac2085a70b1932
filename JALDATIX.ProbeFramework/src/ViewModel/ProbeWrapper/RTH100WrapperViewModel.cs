/*
 * Binds RTH100Wrapper to the generic simple-probe view model with its configuration, sample and
 * measurement-event types and the base calibration event args, adding nothing else.
 */
using JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeMeasurementEventArgs;
using JALDATIX.ProbeFramework.Serializables.ProbeWrapper;

namespace JALDATIX.ProbeFramework.ViewModel.ProbeWrapper;

public class RTH100WrapperViewModel :
    SimpleProbeWrapperViewModelBase<ThermoHygrometer,
    Serializables.ProbeConfigurations.RTH100Configuration,
    Serializables.ProbeSamples.RTH100Sample,
    RTH100Wrapper,
    RTH100MeasurementEventArgs,
    Definitions.EventArgs.ProbeCalibrationEventArgs.SimpleProbeCalibrationEventArgsBase>
{
	/// <summary>
	/// Passes the wrapper to the base, which stores it and subscribes to its events.
	/// </summary>
	public RTH100WrapperViewModel(RTH100Wrapper wrapper) : base(wrapper)
	{
		
	}
}
