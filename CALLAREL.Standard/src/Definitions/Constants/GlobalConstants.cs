using System;

namespace CALLAREL.Standard.Definitions.Constants
{
    /// <summary>
    /// Small pieces of text and names shared by messages and paths.
    /// </summary>
    public static class GlobalConstants
    {
        public static readonly string NewLine = Environment.NewLine;

        /// <summary>
        /// Put between two sentences joined into one message.
        /// </summary>
        public const string StandardSentenceEnding = ". ";

        public const string Folder_Profile = FileSystemConstants.PROFILE_FOLDERNAME;
    }
}
