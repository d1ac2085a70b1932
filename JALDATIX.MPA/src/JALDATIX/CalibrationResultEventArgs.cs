using System;

namespace JALDATIX
{
    /// <summary>
    /// Event data carrying the probe and the value that a calibration ended with; read-only to
    /// callers.
    /// </summary>
    public class CalibrationResultEventArgs : EventArgs
    {
        private Probe _Probe;
        private ProbeMeasureValue _MeasureValue;

        /// <summary>Probe object of probe which fires the event.</summary>
        public Probe Probe {
            get { return _Probe; }
            internal set { _Probe = value; }
        }

        /// <summary>Probe measurement value object of fired event.</summary>
        public ProbeMeasureValue MeasureValue {
            get { return _MeasureValue; }
            internal set { _MeasureValue = value; }
        }

        /// <summary>
        /// Only library code builds this; the arguments are stored as given, without null checks.
        /// </summary>
        internal CalibrationResultEventArgs(Probe p, ProbeMeasureValue v) {
            Probe = p;
            MeasureValue = v;
        }
    }
}
