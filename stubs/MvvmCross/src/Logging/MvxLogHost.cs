// Stand-in for MvvmCross (core): MvxLogHost, loggers from the registered ILoggerFactory.
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;

namespace MvvmCross.Logging
{
    /// <summary>Loggers created from the ILoggerFactory in Mvx.IoCProvider; loggers that discard when there is none.</summary>
    public static class MvxLogHost
    {
        public static ILogger Default => Factory?.CreateLogger("Default") ?? NullLogger.Instance;

        private static ILoggerFactory Factory
            => Mvx.IoCProvider != null && Mvx.IoCProvider.TryResolve(out ILoggerFactory factory) ? factory : null;
    }
}
