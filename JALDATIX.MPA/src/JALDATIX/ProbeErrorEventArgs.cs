using System;

namespace JALDATIX
{
    /// <summary>
    /// Event data for a probe error; callers read the probe and error but cannot replace them.
    /// </summary>
    public class ProbeErrorEventArgs : EventArgs
    {
        private Probe _Probe;
        private ProbeError _Error;

        /// <summary>Probe object that fired the error.</summary>
        public Probe Probe {
            get { return _Probe; }
            internal set { _Probe = value; }
        }

        /// <summary>ProbeError object that fired the event.</summary>
        public ProbeError Error {
            get { return _Error; }
            internal set { _Error = value; }
        }

        /// <summary>
        /// The arguments are stored as given; a null probe or error passes through unchecked.
        /// </summary>
        internal ProbeErrorEventArgs(Probe p, ProbeError e) {
            Probe = p;
            Error = e;
        }
    }
}
