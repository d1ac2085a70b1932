/*
 * Timestamp format for UTC values; T and Z are written literally, so convert a value to UTC before
 * formatting it.
 */
namespace CALLAREL.DataModel.Definitions
{
    public static class Constants
    {
        public const string UTCDateTimeFormat = "yyyy-MM-ddTHH:mm:ssZ";
    }
}
