using JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeMeasurementEventArgs;

namespace JALDATIX.ProbeFramework.ViewModel.ProbeWrapper;

public class TM300WrapperViewModel : 
    TMProbeWrapperBaseViewModel<
        Tewameter, 
        Serializables.ProbeWrapper.TM300Wrapper, 
        Serializables.ProbeSamples.TM300Sample, 
        Serializables.ProbeConfigurations.TM300Configuration, 
        TM300MeasurementEventArgs>
{
    /// <summary>
    /// Binds TM300Wrapper to TMProbeWrapperBaseViewModel. The type arguments are ordered wrapper,
    /// sample, configuration, and the class adds no members.
    /// </summary>
    public TM300WrapperViewModel(Serializables.ProbeWrapper.TM300Wrapper wrapper) : base(wrapper)
    {
    }
}
