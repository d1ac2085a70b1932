/*
 * Wraps a Sebumeter probe. It turns sebum measurement broadcasts for its own serial number into
 * SM815MeasurementEventArgs passed to OnMeasurement. Start and tick steps report tick progress,
 * and the end step carries the first measured value as the sample. StartMeasurement and
 * StopMeasurement do nothing, so this wrapper only observes measurements announced on the
 * broadcast. Error code 10 maps to a used-cassette error.
 */
using System;
using JALDATIX.ProbeFramework.Definitions.Enums;
using JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeMeasurementEventArgs;
using JALDATIX.ProbeFramework.Interfaces.EventArgs;
using JALDATIX.ProbeFramework.Serializables.ProbeConfigurations;
using JALDATIX.ProbeFramework.Serializables.ProbeSamples;
using JALDATIX;

namespace JALDATIX.ProbeFramework.Serializables.ProbeWrapper
{
    [Serializable]
    [System.ComponentModel.DescriptionAttribute("Sebumeter")]
    public class SM815Wrapper : AdvancedProbeWrapperBase<Sebumeter, SM815Configuration, SM815Sample, SM815MeasurementEventArgs>
    {
        public SM815Wrapper(Sebumeter probe, ProbeType type, MPA mpa) : base(probe, type, mpa)
        {
            // The configuration is assigned here, after the base constructor has run.
            CurrentConfiguration = new SM815Configuration();
        }
        
        public override ProbeModel ProbeModel => ProbeModel.Sebumeter;
        public override string CodeName => "SM 815";
        public override string Name => "Sebumeter®";
        public override ProbeMeasurementMode CurrentMeasurementMode { get => ProbeMeasurementMode.Default; set { } }

        
        #region Private Methods
        protected virtual void Broadcast_SebumMeasurement(object sender, SebumMeasurementEventArgs e)
        {
            // The static string.Equals does not throw on null. Two null serial numbers count as
            // equal; a single null counts as unequal.
            if (!string.Equals(e.Probe.SerialNumber, SerialNumber)) return;

            SM815MeasurementEventArgs evt;

            switch (e.step)
            {
                default:
                    return;

                case SebumMeasurementEventArgs.StepType.Start:
                    // Only Start and End change IsMeasuring; ticks leave it set.
                    IsMeasuring = true;
                    evt = new SM815MeasurementEventArgs(AdvancedProbeMeasurementEventType.MeasurementStarted)
                    {
                        TickCounter = e.tickCounter,
                        MaxTicks = e.maxTicks
                    };
                    break;

                case SebumMeasurementEventArgs.StepType.Tick:
                    // Tick events carry progress as a counter and its maximum, but no sample.
                    evt = new SM815MeasurementEventArgs(AdvancedProbeMeasurementEventType.MeasurementTick)
                    {
                        TickCounter = e.tickCounter,
                        MaxTicks = e.maxTicks
                    };
                    break;

                case SebumMeasurementEventArgs.StepType.End:
                    IsMeasuring = false;
                    // The End step needs measureValue to be present with at least one value, since
                    // only element 0 becomes the sample.
                    var sample = new SM815Sample( e.measureValue.Value[0] );
                    evt = new SM815MeasurementEventArgs( AdvancedProbeMeasurementEventType.MeasurementEnded, sample );
                    break;
            }

            // When a step has no measureValue, ProbeState is set to null rather than throwing.
            evt.ProbeState = e.measureValue?.State;
            OnMeasurement( evt );
        }

        #endregion

        #region WrapperBase
        public override DateTime? ReadServicingDate() => null;

        /// <summary>
        /// Does nothing when MpaBroadcast is null; the handler must be attached before any
        /// measurement is reported.
        /// </summary>
        public override void SubscribeProbeEvents()
        {
            if (MpaBroadcast is not null)
                MpaBroadcast.SebumMeasurement += Broadcast_SebumMeasurement;
        }

        public override void UnsubscribeProbeEvents()
        {
            if (MpaBroadcast is not null)
                MpaBroadcast.SebumMeasurement -= Broadcast_SebumMeasurement;
        }

        protected override ProbeErrorCode? GetProbeErrorCode(ProbeErrorEventArgs e) =>
                e.Error.ErrorCode == 10
                    ? ProbeErrorCode.SM815_CasetteUsed
                    : null;

        /// <summary>
        /// Nothing is set up or synced for this probe on initialization or on property update.
        /// </summary>
        protected override void Initialize() { }
        protected override void UpdateSerializableProperties() { }

        /// <summary>
        /// No start or stop request is sent to the probe from this wrapper.
        /// </summary>
        public override void StartMeasurement()
        {
        }
        public override void StopMeasurement()
        {
        }
        #endregion
    }
}
