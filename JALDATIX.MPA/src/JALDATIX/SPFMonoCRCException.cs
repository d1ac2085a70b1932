/*
 * Defines a CRC error exception that derives from SPFMonoException and has a default message.
 */
using System;

// Notion: Exceptions of SPF.

namespace JALDATIX
{
    public class SPFMonoCRCException : SPFMonoException
    {
        /// <summary>
        /// With no argument, the fixed CRC error text is used.
        /// </summary>
        public SPFMonoCRCException(string message = "SPF mono CRC error!") : base(message)
        {
        }

        public SPFMonoCRCException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
