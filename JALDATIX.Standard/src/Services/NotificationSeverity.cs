/*
 * Four severity levels, implicitly numbered 0 (Info) to 3 (Error) by declaration order.
 */
namespace JALDATIX.Standard.Services
{
    public enum NotificationSeverity
    {
        Info,
        Success,
        Warning,
        Error
    }
}
