/*
 * Binds CL440Wrapper to the generic simple-probe view model and, unlike most siblings, uses its
 * own CL440CalibrationEventArgs as the calibration event type.
 */
using JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeMeasurementEventArgs;
using JALDATIX.ProbeFramework.Serializables.ProbeWrapper;

namespace JALDATIX.ProbeFramework.ViewModel.ProbeWrapper;

public class CL440WrapperViewModel : 
    SimpleProbeWrapperViewModelBase<ColorimeterFlex,
    Serializables.ProbeConfigurations.CL440Configuration,
    Serializables.ProbeSamples.CL440Sample,
    CL440Wrapper,
    CL440MeasurementEventArgs,
    Definitions.EventArgs.ProbeCalibrationEventArgs.CL440CalibrationEventArgs>
{
	/// <summary>
	/// Hands the wrapper to the base, which keeps and subscribes to it.
	/// </summary>
	public CL440WrapperViewModel(CL440Wrapper wrapper) : base(wrapper)
	{
	}
}
