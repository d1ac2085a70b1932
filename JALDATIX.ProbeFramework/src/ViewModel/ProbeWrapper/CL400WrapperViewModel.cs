/*
 * Binds CL400Wrapper to the generic simple-probe view model with its own configuration, sample and
 * measurement-event types and the base calibration event args, adding no members.
 */
using JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeMeasurementEventArgs;
using JALDATIX.ProbeFramework.Serializables.ProbeWrapper;

namespace JALDATIX.ProbeFramework.ViewModel.ProbeWrapper;

public class CL400WrapperViewModel : 
    SimpleProbeWrapperViewModelBase<Colormeter, 
    Serializables.ProbeConfigurations.CL400Configuration, 
    Serializables.ProbeSamples.CL400Sample, 
    CL400Wrapper, 
    CL400MeasurementEventArgs,
    Definitions.EventArgs.ProbeCalibrationEventArgs.SimpleProbeCalibrationEventArgsBase>
{
	/// <summary>
	/// Passes the wrapper to the base, which stores it and subscribes to its events.
	/// </summary>
	public CL400WrapperViewModel(CL400Wrapper wrapper) : base(wrapper)
	{
	}
}
