/*
 * Binds MX18Wrapper to the generic simple-probe view model with its configuration, sample and
 * measurement-event types and the base calibration event args, adding no members.
 */
using JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeMeasurementEventArgs;
using JALDATIX.ProbeFramework.Serializables.ProbeWrapper;

namespace JALDATIX.ProbeFramework.ViewModel.ProbeWrapper;

public class MX18WrapperViewModel : 
    SimpleProbeWrapperViewModelBase<Mexameter, 
    Serializables.ProbeConfigurations.MX18Configuration, 
    Serializables.ProbeSamples.MX18Sample, 
    MX18Wrapper, 
    MX18MeasurementEventArgs,
    Definitions.EventArgs.ProbeCalibrationEventArgs.SimpleProbeCalibrationEventArgsBase>
{
	/// <summary>
	/// Passes the wrapper to the base, which stores it and subscribes to its events.
	/// </summary>
	public MX18WrapperViewModel(MX18Wrapper wrapper) : base(wrapper)
	{
	}
}
