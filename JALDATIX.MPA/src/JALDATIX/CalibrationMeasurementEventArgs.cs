using System;

namespace JALDATIX
{
    /// <summary>
    /// Event data raised with a probe and one measurement value taken during calibration; both are
    /// set only by this assembly.
    /// </summary>
    public class CalibrationMeasurementEventArgs : EventArgs
    {
        private Probe _Probe;
        private ProbeMeasureValue _MeasureValue;

        /// <summary>Probe object of probe which fires the event.</summary>
        public Probe Probe  {
            get { return _Probe; }
            internal set { _Probe = value; }
        }

        /// <summary>Probe measurement value object of fired event.</summary>
        public ProbeMeasureValue MeasureValue {
            get { return _MeasureValue; }
            internal set { _MeasureValue = value; }
        }

        /// <summary>
        /// Internal so only the library creates these events; callers just read Probe and
        /// MeasureValue.
        /// </summary>
        internal CalibrationMeasurementEventArgs(Probe p, ProbeMeasureValue v) {
            Probe = p;
            MeasureValue = v;
        }
    }
}
