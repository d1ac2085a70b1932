/*
 * Binds IDM800Wrapper to the generic simple-probe view model and exposes the wrapper's Diameter.
 */
using JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeMeasurementEventArgs;
using JALDATIX.ProbeFramework.Serializables.ProbeWrapper;
using JALDATIX;

namespace JALDATIX.ProbeFramework.ViewModel.ProbeWrapper;

public class IDM800WrapperViewModel : 
    SimpleProbeWrapperViewModelBase<Indentometer, 
    Serializables.ProbeConfigurations.IDM800Configuration, 
    Serializables.ProbeSamples.IDM800Sample, 
    IDM800Wrapper, 
    IDM800MeasurementEventArgs,
    Definitions.EventArgs.ProbeCalibrationEventArgs.SimpleProbeCalibrationEventArgsBase>
{
	/// <summary>
	/// Read through the typed ProbeWrapper on each get, so it always reflects the wrapper's current
	/// value.
	/// </summary>
	public IndentometerDiameter Diameter => ProbeWrapper.Diameter;

	public IDM800WrapperViewModel(IDM800Wrapper wrapper) : base(wrapper)
	{
	}
}
