/*
 * Exit codes for the process; only EXITCODE_SUCCESS is set here.
 */
namespace ImportData
{
    public static class Constants
    {
        public const int EXITCODE_SUCCESS = 0;
        public const int EXITCODE_NODATASERIALIZED = 1;
    }
}
