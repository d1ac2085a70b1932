/*
 * Two abstract measurement layers for continuous takes. The non-generic layer fixes the base
 * generic arguments to the framework's base types. It reports no current average or spread, and
 * does nothing when a sample is appended. The generic layer re-exposes the wrapper, configuration,
 * takes and current take as its type parameters by casting the base values. It also builds each
 * new take: it first asks the overridable CreateNewContinuousTake hook for one, and if that gives
 * null it creates a TProbeTake and stamps the measurement configuration onto it.
 */
using JALDATIX.ProbeFramework.Definitions.Enums;
using JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeMeasurementEventArgs;
using JALDATIX.ProbeFramework.Serializables.ProbeConfigurations;
using JALDATIX.ProbeFramework.Serializables.ProbeSamples;
using JALDATIX.ProbeFramework.Serializables.ProbeTakes;
using JALDATIX.ProbeFramework.Serializables.ProbeWrapper;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace JALDATIX.ProbeFramework.Serializables.ProbeMeasurements;

[Serializable]
public abstract class ContinuousProbeMeasurementBase : ProbeMeasurementBase<ProbeWrapperBase, ProbeMeasurementEventArgsBase, ProbeSampleBase, ContinuousProbeTakeBase, ProbeConfigurationBase>
{
    #region Properties

    /// <summary>
    /// Both statistics are null at this level, so continuous measurements report no running average
    /// or spread unless a subclass overrides them.
    /// </summary>
    protected override double? CurrentAverage => null;
    protected override double? CurrentSpread => null;

    #endregion

    #region Contructors

    public ContinuousProbeMeasurementBase() { }

    public ContinuousProbeMeasurementBase(ProbeType type) : base(type) { }

    public ContinuousProbeMeasurementBase(ProbeWrapperBase probeWrapper, ProbeType type) : base(probeWrapper, type)
    {

    }

    public ContinuousProbeMeasurementBase(ProbeWrapperBase probeWrapper, ProbeType type, ProbeConfigurationBase configuration) : base(probeWrapper, type, configuration)
    {

    }

    #endregion

    #region Event Handler Logic

    /// <summary>
    /// Appending a sample triggers no further work at this level.
    /// </summary>
    protected override void HandleSampleAppended()
    {

    }

    #endregion
}

[Serializable]
public abstract class ContinuousProbeMeasurementBase<TProbeWrapper, TProbeMeasurementEventArgs, TProbeSample, TProbeTake, TProbeConfiguration> : ContinuousProbeMeasurementBase
    where TProbeWrapper : ProbeWrapperBase
    where TProbeMeasurementEventArgs : ProbeMeasurementEventArgsBase
    where TProbeSample : ProbeSampleBase
    where TProbeTake : ContinuousProbeTakeBase<TProbeSample, TProbeConfiguration>, new()
    where TProbeConfiguration : ProbeConfigurationBase
{
    #region Properties

    /// <summary>
    /// The `as` casts yield null rather than throwing when the stored base value is not of the type
    /// parameter.
    /// </summary>
    public new TProbeWrapper ProbeWrapper => base.ProbeWrapper as TProbeWrapper;

    public new TProbeConfiguration MeasurementConfiguration => base.MeasurementConfiguration as TProbeConfiguration;

    /// <summary>
    /// Each read builds a new read-only list. It is null when the base Takes is null, and Cast
    /// throws if any take is not a TProbeTake.
    /// </summary>
    public new ReadOnlyCollection<TProbeTake> Takes => base.Takes?.Cast<TProbeTake>().ToList().AsReadOnly();
    public new TProbeTake CurrentTake => base.CurrentTake as TProbeTake;

    protected new ReadOnlyCollection<TProbeTake> TakesForAverage => base.TakesForAverage.Cast<TProbeTake>().ToList().AsReadOnly();

    #endregion

    #region Constructor

    public ContinuousProbeMeasurementBase() { }

    public ContinuousProbeMeasurementBase(ProbeType type) : base(type) { }

    public ContinuousProbeMeasurementBase(TProbeWrapper probeWrapper, ProbeType type) : base(probeWrapper, type)
    {

    }

    public ContinuousProbeMeasurementBase(TProbeWrapper probeWrapper, ProbeType type, TProbeConfiguration configuration) : base(probeWrapper, type, configuration)
    {

    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Typed entry point that only narrows the parameter types before forwarding to the base
    /// implementation.
    /// </summary>
    public void AppendSampleToCurrentTake(TProbeSample sample, TProbeMeasurementEventArgs args)
    {
        base.AppendSampleToCurrentTake(sample, args);
    }

    #endregion

    #region Creation Logic

    protected override ContinuousProbeTakeBase CreateNewTake(ProbeMeasurementEventArgsBase args)
    {
        // Args of another type reach the hook as null because of the `as` cast.
        var take = CreateNewContinuousTake(args as TProbeMeasurementEventArgs);
        // TProbeTake derives from ContinuousProbeTakeBase, so this test fails only when the hook
        // returned null.
        if (take is ContinuousProbeTakeBase)
        {
            return take;
        }

        var r = new TProbeTake();
        // MeasurementConfiguration here is the typed property above, so it is null when the stored
        // configuration is not a TProbeConfiguration.
        r.SetConfigurationMetaData(MeasurementConfiguration);

        return r;
    }

    /// <summary>
    /// Override to build a take from the event args; returning null makes CreateNewTake fall back
    /// to the parameterless TProbeTake.
    /// </summary>
    protected virtual TProbeTake CreateNewContinuousTake(TProbeMeasurementEventArgs args)
    {
        return null;
    }

    #endregion
}
