/*
 * Binds CM825Wrapper to the generic simple-probe view model with its configuration, sample and
 * measurement-event types and the base calibration event args, adding no members.
 */
using JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeMeasurementEventArgs;
using JALDATIX.ProbeFramework.Serializables.ProbeWrapper;

namespace JALDATIX.ProbeFramework.ViewModel.ProbeWrapper;

public class CM825WrapperViewModel : 
    SimpleProbeWrapperViewModelBase<Corneometer, 
    Serializables.ProbeConfigurations.CM825Configuration, 
    Serializables.ProbeSamples.CM825Sample, 
    CM825Wrapper, 
    CM825MeasurementEventArgs,
    Definitions.EventArgs.ProbeCalibrationEventArgs.SimpleProbeCalibrationEventArgsBase>
{
	/// <summary>
	/// Passes the wrapper to the base, which stores it and subscribes to its events.
	/// </summary>
	public CM825WrapperViewModel(CM825Wrapper wrapper) : base(wrapper)
	{
	}
}
