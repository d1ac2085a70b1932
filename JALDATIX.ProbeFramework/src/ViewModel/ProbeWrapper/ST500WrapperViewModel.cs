/*
 * Binds ST500Wrapper to the generic simple-probe view model with its configuration, sample and
 * measurement-event types and the base calibration event args, adding no members.
 */
using JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeMeasurementEventArgs;
using JALDATIX.ProbeFramework.Serializables.ProbeWrapper;

namespace JALDATIX.ProbeFramework.ViewModel.ProbeWrapper;

public class ST500WrapperViewModel : 
    SimpleProbeWrapperViewModelBase<Thermometer, 
    Serializables.ProbeConfigurations.ST500Configuration, 
    Serializables.ProbeSamples.ST500Sample, 
    ST500Wrapper, 
    ST500MeasurementEventArgs,
    Definitions.EventArgs.ProbeCalibrationEventArgs.SimpleProbeCalibrationEventArgsBase>
{
	/// <summary>
	/// Passes the wrapper to the base, which stores it and subscribes to its events.
	/// </summary>
	public ST500WrapperViewModel(ST500Wrapper wrapper) : base(wrapper)
	{
	}
}
