// Stand-in for Unosquare.FFME.Windows: Library, the folder of the FFmpeg binaries.
namespace Unosquare.FFME
{
    public static class Library
    {
        /// <summary>Only kept: this stand-in loads no FFmpeg library.</summary>
        public static string FFmpegDirectory { get; set; }
    }
}
