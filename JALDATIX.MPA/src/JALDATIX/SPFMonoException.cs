/*
 * Base exception that the CRC and not-initialized SPF mono exceptions derive from.
 */
using System;

// Notion: Exceptions of SPF.

namespace JALDATIX
{
    public class SPFMonoException : Exception
    {
        /// <summary>
        /// This parameterless form keeps Exception's default message.
        /// </summary>
        public SPFMonoException()
        {
        }

        public SPFMonoException(string message) : base(message)
        {
        }

        public SPFMonoException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
