/*
 * Error event data pairing the framework-level ProbeErrorCode with the device's own raw code and
 * message.
 */
using JALDATIX.ProbeFramework.Definitions.Enums;

namespace JALDATIX.ProbeFramework.Interfaces.EventArgs
{
    public interface IProbeErrorEventArgs
    {
        #region Properties

        ProbeErrorCode ErrorCode { get; }

        /// <summary>
        /// Nullable, so an error can be reported without a raw byte code.
        /// </summary>
        byte? SourceErrorCode { get; }

        string SourceErrorMessage { get; }

        #endregion Properties
    }
}
