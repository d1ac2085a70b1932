/*
 * Holds the fixed English texts that start-up and error reporting join into messages, plus the
 * first-start settings file name and the time stamp format used in file names.
 */
namespace CALLAREL.Standard
{
    /// <summary>
    /// Fixed texts of the start and of the crash report.
    /// </summary>
    public static class Texts
    {
        public const string Application_Error = "An unexpected error occurred and the program has to close.";
        /// <summary>
        /// Begins with a space because it is appended right after the log's location.
        /// </summary>
        public const string Solution_InfoMessage = " holds the error log. Please send it to the support.";

        /// <summary>
        /// The first-start settings file in the variant settings folder.
        /// </summary>
        public const string Settings_File = "FirstStartSettings.json";
        /// <summary>
        /// Year first with zero-padded fields, so file names built with it sort by time.
        /// </summary>
        public const string DateTimeFileFormat = "yyyyMMdd_HHmmss";

        public const string Exception_Messages_No_Info_Available = "No information available.";
        public const string Exception_Messages_Exception = "Exception";
        /// <summary>
        /// Static readonly instead of const, because Environment.NewLine is known only at run time.
        /// </summary>
        public static readonly string Exception_Messages_Info = " information:" + System.Environment.NewLine;
        public const string Exception_Messages_Type = "Type: ";
        public const string Exception_Messages_Message = "Message: ";
        public const string Exception_Messages_Method = "Method: ";
        public const string Exception_Messages_Source = "Source: ";
        public const string Exception_Messages_Stack_Trace = "Stack trace: ";
        public const string Exception_Messages_Exception_Data = "Data:";
    }
}
