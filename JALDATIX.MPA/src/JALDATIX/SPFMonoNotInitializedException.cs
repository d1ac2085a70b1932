/*
 * Signals SPF mono use before initialization or calibration, as a SPFMonoException subtype.
 */
using System;

// Notion: Exceptions of SPF.

namespace JALDATIX
{
    public class SPFMonoNotInitializedException : SPFMonoException
    {
        public SPFMonoNotInitializedException(string message = "SPF mono is not initialized or uncalibrated!") : base(message)
        {
        }

        /// <summary>
        /// Wrapping an inner exception needs explicit message text here.
        /// </summary>
        public SPFMonoNotInitializedException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
