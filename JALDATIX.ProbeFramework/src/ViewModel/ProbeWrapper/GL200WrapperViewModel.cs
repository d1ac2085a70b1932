/*
 * Binds GL200Wrapper to the generic simple-probe view model with its configuration, sample and
 * measurement-event types and the base calibration event args, adding no members.
 */
using JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeMeasurementEventArgs;
using JALDATIX.ProbeFramework.Serializables.ProbeWrapper;

namespace JALDATIX.ProbeFramework.ViewModel.ProbeWrapper;

public class GL200WrapperViewModel : 
    SimpleProbeWrapperViewModelBase<Glossymeter, 
    Serializables.ProbeConfigurations.GL200Configuration, 
    Serializables.ProbeSamples.GL200Sample, 
    GL200Wrapper, 
    GL200MeasurementEventArgs,
    Definitions.EventArgs.ProbeCalibrationEventArgs.SimpleProbeCalibrationEventArgsBase>
{
	/// <summary>
	/// Passes the wrapper to the base, which stores it and subscribes to its events.
	/// </summary>
	public GL200WrapperViewModel(GL200Wrapper wrapper) : base(wrapper)
	{
	}
}
