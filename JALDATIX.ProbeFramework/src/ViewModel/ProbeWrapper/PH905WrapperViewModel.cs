/*
 * Binds PH905Wrapper to the generic simple-probe view model and, unlike most siblings, uses
 * PH905CalibrationEventArgs as its calibration event type.
 */
using JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeCalibrationEventArgs;
using JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeMeasurementEventArgs;
using JALDATIX.ProbeFramework.Serializables.ProbeWrapper;

namespace JALDATIX.ProbeFramework.ViewModel.ProbeWrapper;

public class PH905WrapperViewModel : 
    SimpleProbeWrapperViewModelBase<Phmeter, 
    Serializables.ProbeConfigurations.PH905Configuration, 
    Serializables.ProbeSamples.PH905Sample, 
    PH905Wrapper, 
    PH905MeasurementEventArgs, 
    PH905CalibrationEventArgs>
{
	/// <summary>
	/// Passes the wrapper to the base, which stores it and subscribes to its events.
	/// </summary>
	public PH905WrapperViewModel(PH905Wrapper wrapper) : base(wrapper)
	{
	}
}
