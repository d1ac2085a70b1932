/*
 * Wildcard patterns for the file dialog filters, one per extension, each written as a star, a dot
 * and the extension.
 */
namespace CALLAREL.Standard.Definitions.Constants
{
    /// <summary>
    /// File patterns offered in the file dialogs.
    /// </summary>
    public static class FileExtensions
    {
        public const string EXTENSION_DOCUMENT_DOC = "*.doc";
        public const string EXTENSION_DOCUMENT_DOCX = "*.docx";
        public const string EXTENSION_DOCUMENT_RTF = "*.rtf";
        public const string EXTENSION_DOCUMENT_PDF = "*.pdf";
        public const string EXTENSION_IMAGE_BMP = "*.bmp";
        public const string EXTENSION_IMAGE_PNG = "*.png";
        /// <summary>
        /// JPEG images come in two spellings, so a filter that should show them all needs both this
        /// and the next pattern.
        /// </summary>
        public const string EXTENSION_IMAGE_JPG = "*.jpg";
        public const string EXTENSION_IMAGE_JPEG = "*.jpeg";
        public const string EXTENSION_IMAGE_GIF = "*.gif";
        public const string VIDEO_FILE_EXTENSION_MP4 = "*.mp4";
        public const string FILE_EXTENSION_ZIP = "*.zip";
        public const string FILE_EXTENSION_JSON = "*.json";
    }
}
