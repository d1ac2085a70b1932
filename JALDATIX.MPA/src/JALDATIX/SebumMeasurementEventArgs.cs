/*
 * Carries one step of a sebum measurement to handlers. With no constructor of its own, it is built
 * by the implicit one and filled through internal setters, so step defaults to Start.
 */
using System;

namespace JALDATIX
{
    public class SebumMeasurementEventArgs : EventArgs
    {
        /// <summary> Measurement step type of Sebu-control.  </summary>
        public enum StepType
        {
            Start,
            Tick,
            /// <summary>
            /// Measurement is completed.
            /// </summary>
            End
        }

        public Probe Probe { get; internal set; }
        public SebumMeasurementEventArgs.StepType step { get; internal set; }

        public int tickCounter { get; internal set; }
        public int maxTicks { get; internal set; }
        public ProbeMeasureValue measureValue { get; internal set; }
    }
}
