/*
 * Carries a probe error as a framework error code plus an optional raw byte code and message from
 * the source. Each optional value is null when not supplied, and only this assembly can change the
 * values after construction.
 */
using JALDATIX.ProbeFramework.Definitions.Enums;
using JALDATIX.ProbeFramework.Interfaces.EventArgs;

namespace JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeMeasurementEventArgs
{
    public class ProbeErrorEventArgsBase : IProbeErrorEventArgs
    {
        public ProbeErrorCode ErrorCode { get; internal set; }
        public byte? SourceErrorCode { get; internal set; }
        public string SourceErrorMessage { get; internal set; }

        public ProbeErrorEventArgsBase(ProbeErrorCode errorCode, byte? sourceErrorCode = null,
            string sourceErrorMessage = null)
        {
            ErrorCode = errorCode;
            SourceErrorCode = sourceErrorCode;
            SourceErrorMessage = sourceErrorMessage;
        }
    }
}
