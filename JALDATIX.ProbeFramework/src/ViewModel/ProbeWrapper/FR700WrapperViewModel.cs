/*
 * Binds FR700Wrapper to the generic simple-probe view model with its configuration, sample and
 * measurement-event types and the base calibration event args, adding no members.
 */
using JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeMeasurementEventArgs;
using JALDATIX.ProbeFramework.Serializables.ProbeWrapper;

namespace JALDATIX.ProbeFramework.ViewModel.ProbeWrapper;

public class FR700WrapperViewModel : 
    SimpleProbeWrapperViewModelBase<Frictiometer, 
    Serializables.ProbeConfigurations.FR700Configuration, 
    Serializables.ProbeSamples.FR700Sample, 
    FR700Wrapper, 
    FR700MeasurementEventArgs,
    Definitions.EventArgs.ProbeCalibrationEventArgs.SimpleProbeCalibrationEventArgsBase>
{
	/// <summary>
	/// Passes the wrapper to the base, which stores it and subscribes to its events.
	/// </summary>
	public FR700WrapperViewModel(FR700Wrapper wrapper) : base(wrapper)
	{
	}
}
