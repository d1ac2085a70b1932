/*
 * Gives each probe error kind one shared instance that holds only its message text. The private
 * constructor keeps code outside the class from creating more, so callers choose one of these
 * static fields.
 */
namespace JALDATIX
{
    /// <summary>Generic probe error codes 0 to 8 (and any other code) with their messages, as read from the probe's error register.</summary>
    internal sealed class TYPE_RET_ERROR
    {
        /// <summary>
        /// With no Equals override, two of these fields compare equal only when they are the same
        /// instance.
        /// </summary>
        internal static readonly TYPE_RET_ERROR NO_ERROR = new TYPE_RET_ERROR("No error.");
        internal static readonly TYPE_RET_ERROR COMMAND_UNKNOWN = new TYPE_RET_ERROR("Unknown command.");
        internal static readonly TYPE_RET_ERROR INSTANCE_ERROR = new TYPE_RET_ERROR("Instance error.");
        internal static readonly TYPE_RET_ERROR GET_DATA_ERROR = new TYPE_RET_ERROR("Error while reading data.");
        internal static readonly TYPE_RET_ERROR NBR_DATA_ERROR = new TYPE_RET_ERROR("Wrong number of data bytes.");
        internal static readonly TYPE_RET_ERROR INIT_ERROR = new TYPE_RET_ERROR("Initialization error.");
        internal static readonly TYPE_RET_ERROR INIT_COMPLETE = new TYPE_RET_ERROR("Initialization complete.");
        internal static readonly TYPE_RET_ERROR HARDWARE_FAILURE = new TYPE_RET_ERROR("Hardware failure.");
        internal static readonly TYPE_RET_ERROR MEMORY_WEAR_THRESHOLD_REACHED = new TYPE_RET_ERROR("Memory wear threshold reached.");
        internal static readonly TYPE_RET_ERROR OTHER_ERROR = new TYPE_RET_ERROR("Other error.");

        /// <summary>
        /// Stores the message unchanged, so passing null here would leave Message null.
        /// </summary>
        private TYPE_RET_ERROR(string message)
        {
            Message = message;
        }

        /// <summary>
        /// Get-only, so each instance's message is fixed once it is constructed.
        /// </summary>
        internal string Message { get; }
    }
}
