/*
 * Pairs the Probe that raised an event with the CutoDualError it reported; the internal
 * constructor sets both, and code outside the assembly can only read them.
 */
using System;

namespace JALDATIX
{
    public class CutoDualErrorEventArgs : EventArgs
    {
        private Probe _Probe;
        private CutoDualError _Error;

        /// <summary>Probe object that fired the event.</summary>
        public Probe Probe {
            get { return _Probe; }
            internal set { _Probe = value; }
        }

        /// <summary>CutoDualError object that fired the event.</summary>
        public CutoDualError Error {
            get { return _Error; }
            internal set { _Error = value; }
        }

        internal CutoDualErrorEventArgs(Probe p, CutoDualError e) {
            Probe = p;
            Error = e;
        }
    }
}
