using JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeCalibrationEventArgs;
using JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeMeasurementEventArgs;
using JALDATIX.ProbeFramework.Serializables.ProbeConfigurations;
using JALDATIX.ProbeFramework.Serializables.ProbeSamples;
using JALDATIX.ProbeFramework.Serializables.ProbeWrapper;
using System;

namespace JALDATIX.ProbeFramework.ViewModel.ProbeWrapper;

/// <summary>
/// Represents a view model of a probe wrapper for probes that inherit from <see cref="SimpleProbeWrapperBase;{TProbe, TProbeConfiguration, TProbeSample, TProbeCalibrationSample, TProbeCalibration}"/>.
/// </summary>
/// <typeparam name="TProbe">Generic type that inherits from <see cref="GenericProbe"/>.</typeparam>
/// <typeparam name="TProbeConfiguration">Generic type that inherits from <see cref="ProbeConfigurationBase"/>.</typeparam>
/// <typeparam name="TProbeSample">Generic type that inherits from <see cref="ProbeSampleBase"/>.</typeparam>
public abstract class SimpleProbeWrapperViewModelBase<TProbe, TProbeConfiguration, TProbeSample, TProbeWrapper, TProbeMeasurementEventArgs, TProbeCalibrationEventArgs> : SimpleProbeWrapperViewModelBase
    where TProbe : GenericSimpleProbe
    where TProbeConfiguration : ProbeConfigurationBase
    where TProbeSample : ProbeSampleBase
    where TProbeWrapper : SimpleProbeWrapperBase<TProbe, TProbeConfiguration, TProbeSample, TProbeMeasurementEventArgs, TProbeCalibrationEventArgs>
    where TProbeMeasurementEventArgs : SimpleProbeMeasurementEventArgsBase<TProbeSample>
    where TProbeCalibrationEventArgs : SimpleProbeCalibrationEventArgsBase
{

    #region Events

    /// <summary>
    /// Keeps attached handlers out of the serialized state. The new keyword hides the base event,
    /// so the typed and the base subscribers are held separately.
    /// </summary>
    [field: NonSerialized]
    public virtual new event EventHandler<TProbeMeasurementEventArgs>? MeasurementEvent;

    #endregion

    #region Public Properties

    /// <summary>
    /// Returns the probe wrapper which is wrapped by this <see cref="SimpleProbeWrapperViewModelBase;{TProbe, TProbeConfiguration, TProbeSample, TProbeCalibrationSample, TProbeCalibration}"/>.
    /// </summary>
    public new TProbeWrapper ProbeWrapper => base.ProbeWrapper as TProbeWrapper;
    #endregion

    #region Constructors
    /// <summary>
    /// Initializes a new instance of the <see cref="SimpleProbeWrapperViewModelBase;{TProbe, TProbeConfiguration, TProbeSample, TProbeCalibrationSample, TProbeCalibration}"/> class and wraps the given probe.
    /// </summary>
    /// <param name="probeWrapper">Probe to be wrapped.</param>
    public SimpleProbeWrapperViewModelBase(TProbeWrapper probeWrapper) : base(probeWrapper)
    {
    }
    #endregion    

    #region Event Handlers

    /// <summary>
    /// Measurement args of any other type are dropped, so neither event fires for them.
    /// </summary>
    protected override void GenericProbeWrapper_MeasurementEvent(object? sender, SimpleProbeMeasurementEventArgsBase e)
    {
        if (e is TProbeMeasurementEventArgs args)
            OnMeasurementEvent(args);
    }
    #endregion

    protected void OnMeasurementEvent(TProbeMeasurementEventArgs args)
    {
        // Base subscribers are notified first, then subscribers to the typed event. Both receive
        // the same args instance.
        base.OnMeasurementEvent(args);
        MeasurementEvent?.Invoke(this, args);
    }
}
