using System;

namespace JALDATIX
{
    /// <summary>
    /// Progress event data for a Meibometer measurement, sent at start, on each tick and at the
    /// end.
    /// </summary>
    public class MeibometerMeasurementEventArgs : EventArgs
    {
        /// <summary> Measurement step type of Meibometer S.  </summary>
        public enum StepType
        {
            /// <summary>
            /// A measurement was triggered.
            /// </summary>
            Start,
             
            /// <summary>
            /// Measurement in progress.
            /// </summary>
            Tick,
            /// <summary>
            /// Measurement is completed.
            /// </summary>
            End
        }
        
        public Probe Probe { get; internal set; }

        /// <summary>The measurement step.</summary>
        public MeibometerMeasurementEventArgs.StepType step { get; internal set; }

        /// <summary>
        /// tickCounter and maxTicks together give progress while step is Tick.
        /// </summary>
        public int tickCounter { get; internal set; }


        public int maxTicks { get; internal set; }


        public ProbeMeasureValue measureValue { get; internal set; }

        /// <summary>
        /// Set by the probe code alongside measureValue; it is not derived from measureValue in
        /// this class.
        /// </summary>
        public double MeasurementResult { get; internal set; }
    }
}
