/*
 * Carries one step of an air-box measurement to event handlers. The Start constructor fills
 * startValue and the measurement constructor fills pressure and state; End or Failure is set
 * through the public step setter.
 */
using System;

namespace JALDATIX
{
    public class AirBoxMeasurementEventArgs : EventArgs
    {
        public enum StepType
        {
            Start,
            MeasureValues,
            End,
            Failure
        }

        public int startValue { get; internal set; }

        public int pressure { get; internal set; }
        public ProbeState state { get; internal set; }

        public StepType step {get; set; }

        /// <summary>
        /// step stays at Start, the enum's zero value, until it is assigned.
        /// </summary>
        internal AirBoxMeasurementEventArgs()
        { }
        internal AirBoxMeasurementEventArgs(int startValue)
        {
            step = StepType.Start;
            this.startValue = startValue;
        }
        internal AirBoxMeasurementEventArgs(int pressure, ProbeState state)
        {
            step = StepType.MeasureValues;
            this.pressure = pressure;
            this.state = state;
        }
    }
}
