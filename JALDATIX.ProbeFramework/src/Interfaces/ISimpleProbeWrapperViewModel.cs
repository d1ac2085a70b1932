/*
 * Fixes the generic view model to SimpleProbeWrapperBase and ProbeErrorEventArgsBase, and adds
 * bindable start and stop commands plus a read-only MeasurementTrigger flag.
 */
using JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeMeasurementEventArgs;
using JALDATIX.ProbeFramework.Serializables.ProbeWrapper;
using System.Windows.Input;

namespace JALDATIX.ProbeFramework.Interfaces
{
    public interface ISimpleProbeWrapperViewModel : IProbeWrapperViewModel<SimpleProbeWrapperBase, ProbeErrorEventArgsBase>
    {
        #region Properties

        ICommand StartMeasurementCommand { get; }

        ICommand StopMeasurementCommand { get; }

        bool MeasurementTrigger { get; }

        #endregion Properties
    }
}
