/*
 * Gives ProbeWrapperBase an event-driven layer for probes that report measurements step by step.
 * Initialize and UpdateSerializableProperties forward to the overridable hooks Init and
 * UpdateSerializableAdvancedProbeProperties. Start and stop do nothing by default. Derived classes
 * report progress through OnMeasurement, which raises MeasurementEvent.
 */
using JALDATIX.ProbeFramework.Definitions.Enums;
using JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeMeasurementEventArgs;
using System;

namespace JALDATIX.ProbeFramework.Serializables.ProbeWrapper
{
    [Serializable]
    public abstract class AdvancedProbeWrapperBase : ProbeWrapperBase
    {
        #region abstract methods
        protected virtual void Init() { }
        protected virtual void UpdateSerializableAdvancedProbeProperties() { }
        /// <summary>
        /// Both results are nullable, so a derived probe can report no servicing date or no
        /// recognised error code.
        /// </summary>
        public abstract override DateTime? ReadServicingDate();
        protected abstract override ProbeErrorCode? GetProbeErrorCode(ProbeErrorEventArgs e);
        #endregion

        protected override void Initialize()
        {
            Init();
        }

        protected override void UpdateSerializableProperties()
        {
            UpdateSerializableAdvancedProbeProperties();
        }

        public override void StartMeasurement() { }

        public override void StopMeasurement() { }

        protected virtual void OnMeasurement(AdvancedProbeMeasurementEventArgsBase args)
        {
            MeasurementEvent?.Invoke(this, args);
        }

        /// <summary>
        /// Marking the backing field NonSerialized keeps subscribers out of the serialized state,
        /// so the event has no handlers after deserialization.
        /// </summary>
        [field: NonSerialized]
        public event EventHandler<AdvancedProbeMeasurementEventArgsBase> MeasurementEvent;

        protected virtual void OnContinuousMeasurementStarting()
        {
        }

        protected virtual void OnContinuousMeasurementEnding()
        {
        }

        public AdvancedProbeWrapperBase(Probe probe, ProbeType type, MPA mpa) : base(probe, type, mpa)
        {
        }
    }
}
