/*
 * Provides three abstract wrapper bases for GenericSimpleProbe devices that share one error table
 * and a five-value sample. The non-generic base takes its configuration from the overridable
 * DefineDefaultConfiguration hook, maps four error numbers and builds a TMBaseSample. One generic
 * layer only re-types WrappedProbe. The other also re-types CurrentConfiguration and routes sample
 * assembly to an abstract typed method. After each base measurement, start or end notification, it
 * copies the args into a new TTMMeasurementEventArgs and raises MeasurementEvent with it.
 */
#region Using directives

using JALDATIX.ProbeFramework.Definitions.Enums;
using JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeCalibrationEventArgs;
using JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeMeasurementEventArgs;
using JALDATIX.ProbeFramework.Serializables.ProbeConfigurations;
using JALDATIX.ProbeFramework.Serializables.ProbeSamples;
using System;

#endregion

namespace JALDATIX.ProbeFramework.Serializables.ProbeWrapper
{
    [Serializable]
    public abstract class TMProbeWrapperBase : SimpleProbeWrapperBase<GenericSimpleProbe, TMBaseConfiguration, TMBaseSample, TMBaseMeasurementEventArgs, SimpleProbeCalibrationEventArgsBase>
    {
        public TMProbeWrapperBase(GenericSimpleProbe tewameter, ProbeType type, MPA mpa) : base(tewameter, type, mpa)
        {
            // DefineDefaultConfiguration is virtual and is called from this constructor, so a
            // derived override runs before the derived constructor body and cannot rely on fields
            // that body sets.
            var defaultConfig = DefineDefaultConfiguration();

            // A null from the hook, which the default implementation returns, falls back to a
            // plain TMBaseConfiguration, so this constructor never leaves CurrentConfiguration
            // null.
            if (defaultConfig != null)
            {
                CurrentConfiguration = defaultConfig;
            }
            else
            {
                CurrentConfiguration = new TMBaseConfiguration();
            }
        }

        protected virtual TMBaseConfiguration DefineDefaultConfiguration()
        {
            return null;
        }

        protected override ProbeErrorCode? GetProbeErrorCode(ProbeErrorEventArgs e)
        {
            // Only numbers 11 to 14 are mapped; any other number returns null.
            switch (e.Error.ErrorCode)
            {
                case 11:
                    return ProbeErrorCode.TM_ValueNegative;
                case 12:
                    return ProbeErrorCode.TM_ValueOverflow;
                case 13:
                    return ProbeErrorCode.TM_TemperatureDifferenceTooHigh;
                case 14:
                    return ProbeErrorCode.TM_HumidityDifferenceTooHigh;
                default:
                    return null;
            }
        }

        protected override TMBaseSample AssembleProbeSample(SimpleProbeMeasureValueEventArgs e)
        {
            // Indices 2 and 3 change places here: Value[3] goes in as the third argument and
            // Value[2] as the fourth. Value needs at least five entries, and the order follows the
            // TMBaseSample constructor.
            return new TMBaseSample(e.MeasureValue.Value[0], e.MeasureValue.Value[1], e.MeasureValue.Value[3], e.MeasureValue.Value[2], e.MeasureValue.Value[4]);
        }

        protected override SimpleProbeCalibrationEventArgsBase AssembleCalibrationMeasurementArgs(CalibrationMeasurementEventArgs e)
        {
            throw new NotImplementedException();
        }

        protected override SimpleProbeCalibrationEventArgsBase AssembleCalibrationResultArgs(CalibrationResultEventArgs e)
        {
            throw new NotImplementedException();
        }
    }

    [Serializable]
    public abstract class TMProbeWrapperBase<TTMProbe> : TMProbeWrapperBase where TTMProbe : GenericSimpleProbe
    {
        /// <summary> The wrapped probe as its own type. </summary>
        public new TTMProbe WrappedProbe => base.WrappedProbe as TTMProbe;

        protected TMProbeWrapperBase(TTMProbe tewameter, ProbeType type, MPA mpa) : base(tewameter, type, mpa)
        {
        }
    }

    [Serializable]
    public abstract class TMProbeWrapperBase<TTMProbe, TTMConfiguration, TTMSample, TTMMeasurementEventArgs> : TMProbeWrapperBase where TTMProbe : GenericSimpleProbe where TTMConfiguration : TMBaseConfiguration where TTMSample : TMBaseSample where TTMMeasurementEventArgs : TMBaseMeasurementEventArgs<TTMSample>, new()
    {
        /// <summary> The wrapped probe as its own type. </summary>
        public new TTMProbe WrappedProbe => base.WrappedProbe as TTMProbe;

        #region Public events

        /// <summary>
        /// NonSerialized on the backing field keeps the subscriber list out of serialized data, so
        /// a deserialized wrapper starts with no handlers.
        /// </summary>
        [field: NonSerialized]
        public event EventHandler<TTMMeasurementEventArgs> MeasurementEvent;

        #region Public properties

        /// <summary>
        /// Hides the base property with a typed view. The getter returns null whenever the stored
        /// configuration is not a TTMConfiguration, such as the TMBaseConfiguration fallback the
        /// base constructor sets when the hook returns null.
        /// </summary>
        public new TTMConfiguration CurrentConfiguration
        {
            get => base.CurrentConfiguration as TTMConfiguration;
            set => base.CurrentConfiguration = value;
        }

        #endregion

        #endregion

        #region Constructors

        protected TMProbeWrapperBase(TTMProbe tewameter, ProbeType type, MPA mpa) : base(tewameter, type, mpa)
        {
        }

        #endregion

        #region Protected methods

        protected override void OnMeasurement(TMBaseMeasurementEventArgs args)
        {
            // Base handling runs first. Then the args are copied through Inject into a fresh
            // TTMMeasurementEventArgs, which the new() constraint allows, and MeasurementEvent is
            // raised only if it has subscribers.
            base.OnMeasurement(args);

            var concreteStatus = new TTMMeasurementEventArgs();

            concreteStatus.Inject(args);

            MeasurementEvent?.Invoke(this, concreteStatus);
        }

        protected override void OnContinuousMeasurementStarted(TMBaseMeasurementEventArgs args)
        {
            // Uses the same copy-and-raise sequence as OnMeasurement, so start notifications reach
            // subscribers through the same MeasurementEvent and can only be told apart by the args
            // content.
            base.OnContinuousMeasurementStarted(args);

            var concreteStatus = new TTMMeasurementEventArgs();

            concreteStatus.Inject(args);

            MeasurementEvent?.Invoke(this, concreteStatus);
        }

        protected override void OnContinuousMeasurementEnded(TMBaseMeasurementEventArgs args)
        {
            // Ends the sequence through the same MeasurementEvent, again with a fresh copy of the
            // args, so no args instance is shared between raises.
            base.OnContinuousMeasurementEnded(args);

            var concreteStatus = new TTMMeasurementEventArgs();

            concreteStatus.Inject(args);

            MeasurementEvent?.Invoke(this, concreteStatus);
        }

        protected override TMBaseSample AssembleProbeSample(SimpleProbeMeasureValueEventArgs e)
        {
            // Routes the base sample path to the typed abstract method, so a derived class returns
            // a TTMSample and the base receives it as a TMBaseSample.
            return AssembleTMProbeSample(e);
        }

        protected abstract TTMSample AssembleTMProbeSample(SimpleProbeMeasureValueEventArgs e);


        #endregion
    }
}
