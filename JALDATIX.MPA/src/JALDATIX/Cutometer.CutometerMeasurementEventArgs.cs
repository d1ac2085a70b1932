/*
 * Carries one step of a Cutometer measurement to handlers. The offset constructor marks a Start
 * step, and the five-argument constructor marks a MeasureValues step with counter, pressure,
 * value, state and raw buffer. The empty constructor also leaves step at Start, the enum's zero
 * value, and every setter is internal.
 */
using System;
using System.Collections.Generic;

namespace JALDATIX
{
    public class CutometerMeasurementEventArgs : EventArgs
    {
        public enum StepType
        {
            Start,
            MeasureValues,
            End,
            Failure,
            PressureReady,
            OffsetUpdate,
        }
        
        public double offset { get; internal set; }
        public int counter { get; internal set; }
        public int pressure { get; internal set; }

        public double value { get; internal set; }

        public ProbeState state { get; internal set; }

        public Probe Probe { get; internal set; }

        /// <summary>
        /// Holds the caller's list object itself, not a copy, so later changes to that list show
        /// here.
        /// </summary>
        public List<byte> buffer { get; internal set; }

        public CutometerMeasurementEventArgs.StepType step { get; internal set; }

        internal CutometerMeasurementEventArgs()
        {
            
        }

        internal CutometerMeasurementEventArgs(double offset)
        {
            step = StepType.Start;
            this.offset = offset;
        }


        internal CutometerMeasurementEventArgs(int counter, int pressure, double measVal, ProbeState state, List<byte> buffer)
        {
            step = StepType.MeasureValues;
            this.counter = counter;
            this.pressure = pressure;
            this.value = measVal;
            this.state = state;
            this.buffer = buffer;
        }
    }
}
