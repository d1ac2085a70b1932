using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Threading.Tasks;

namespace JALDATIX.IP.Services
{
    /// <summary>
    /// Computes the UV image with the command JALDATIX.Tools.ImageAnalyzer.exe, which lies beside
    /// the program: the source is written into a new folder of the temp directory, the command
    /// writes result.jpg beside it.
    /// </summary>
    public class ImageAnalyzerService : IImageAnalyzerService
    {
        public const string ImageAnalyzerProgram = "JALDATIX.Tools.ImageAnalyzer.exe";

        public Task<Bitmap> CalculateUVImageAsync(Bitmap sourceImage, string tempDirectory)
        {
            return Task.Run(() => CalculateUVImage(sourceImage, tempDirectory));
        }

        /// <summary>
        /// Null when the command fails.
        /// </summary>
        public Bitmap CalculateUVImage(Bitmap sourceImage, string tempDirectory)
        {
            string folder = Path.Combine(tempDirectory, Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string source = Path.Combine(folder, "source.png");
            sourceImage.Save(source, ImageFormat.Png);

            string program = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ImageAnalyzerProgram);
            var start = new ProcessStartInfo(program, $"/analysis uvimage /sourceFilepath \"{source}\" /colorchannel green /threshold 2 /contrast 1.5")
            {
                UseShellExecute = false,
                WorkingDirectory = folder
            };
            using (var process = Process.Start(start))
            {
                process.WaitForExit();
                if (process.ExitCode != 0)
                {
                    return null;
                }
            }

            // A copy in memory, so the file is not held open.
            using (var result = new Bitmap(Path.Combine(folder, "result.jpg")))
            {
                return new Bitmap(result);
            }
        }
    }
}
