using JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeCalibrationEventArgs;
using JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeMeasurementEventArgs;
using JALDATIX.ProbeFramework.Serializables.ProbeConfigurations;
using JALDATIX.ProbeFramework.Serializables.ProbeSamples;
using JALDATIX.ProbeFramework.Serializables.ProbeWrapper;
using System;

namespace JALDATIX.ProbeFramework.ViewModel.ProbeWrapper;

/// <summary>
/// View model of the typed Tewameter wrappers (<see cref="TMProbeWrapperBase{TTMProbe, TTMConfiguration, TTMSample, TTMMeasurementEventArgs}"/>).
/// Type arguments go in the order probe, wrapper, sample, configuration, event args. The simple-probe
/// layer below works on the shared TM base types; this layer adds the wrapper's typed event.
/// </summary>
public abstract class TMProbeWrapperBaseViewModel<TProbe, TProbeWrapper, TProbeSample, TProbeConfiguration, TProbeMeasurementEventArgs> :
    SimpleProbeWrapperViewModelBase<GenericSimpleProbe,
    TMBaseConfiguration,
    TMBaseSample,
    TProbeWrapper,
    TMBaseMeasurementEventArgs,
    SimpleProbeCalibrationEventArgsBase>
    where TProbe : GenericSimpleProbe
    where TProbeWrapper : TMProbeWrapperBase<TProbe, TProbeConfiguration, TProbeSample, TProbeMeasurementEventArgs>
    where TProbeSample : TMBaseSample
    where TProbeConfiguration : TMBaseConfiguration
    where TProbeMeasurementEventArgs : TMBaseMeasurementEventArgs<TProbeSample>, new()
{
    /// <summary>
    /// Relays the wrapper's typed event. It hides the event of the base, which still fires (with
    /// the untyped TM args) before this one.
    /// </summary>
    public virtual new event EventHandler<TProbeMeasurementEventArgs> MeasurementEvent;

    public TMProbeWrapperBaseViewModel(TProbeWrapper probeWrapper) : base(probeWrapper)
    {
    }

    protected override void SubscribeProbeWrapperEvents()
    {
        base.SubscribeProbeWrapperEvents();
        ProbeWrapper.MeasurementEvent += TMProbeWrapper_MeasurementEvent;
    }

    protected override void UnsubscribeProbeWrapperEvents()
    {
        base.UnsubscribeProbeWrapperEvents();
        ProbeWrapper.MeasurementEvent -= TMProbeWrapper_MeasurementEvent;
    }

    private void TMProbeWrapper_MeasurementEvent(object sender, TProbeMeasurementEventArgs e) => MeasurementEvent?.Invoke(this, e);
}
