/*
 * Runs the built image analyzer as a separate process on a generated PNG and then checks the
 * result.jpg it writes into the working folder. Each test gets a fresh temp folder, since xUnit
 * creates a new instance per test: the constructor creates it and Dispose deletes it with
 * everything in it. The PNG comes from CreateSource, the tool is run by RunTool, and Spread
 * measures the contrast of the source and the result.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using Xunit;

namespace JALDATIX.Tools.ImageAnalyzer.Tests
{
    public class UVImageCommandTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

        public UVImageCommandTests() => Directory.CreateDirectory(folder);

        public void Dispose() => Directory.Delete(folder, true);

        /// <summary> Runs the built tool (under Mono where it is the runtime) in the test folder. </summary>
        private int RunTool(string source, string colorChannel)
        {
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "JALDATIX.Tools.ImageAnalyzer.exe");
            // The source path is quoted so that spaces in the temp path stay inside one argument.
            string args = $"/analysis uvimage /sourceFilepath \"{source}\" /colorchannel {colorChannel} /threshold 2 /contrast 1.5";
            // The Mono.Runtime type exists only under Mono; there the exe is passed as an argument
            // to the mono launcher.
            bool mono = Type.GetType("Mono.Runtime") != null;
            // The working directory is the test folder because the tests expect result.jpg to
            // appear there.
            var start = new ProcessStartInfo(mono ? "mono" : exe, mono ? $"\"{exe}\" {args}" : args)
            {
                UseShellExecute = false,
                WorkingDirectory = folder,
            };
            using (var process = Process.Start(start))
            {
                process.WaitForExit();
                // Unix exit codes keep only 8 bits, so a -1 returned by the tool arrives as 255;
                // mapping it back lets both platforms compare against -1.
                return process.ExitCode == 255 ? -1 : process.ExitCode;
            }
        }

        /// <summary> A skin-coloured image with bright dots, as fluorescence shows under UV light. </summary>
        private string CreateSource()
        {
            string path = Path.Combine(folder, "uv.png");
            using (var bitmap = new Bitmap(40, 40, PixelFormat.Format24bppRgb))
            {
                using (var g = Graphics.FromImage(bitmap))
                {
                    g.Clear(Color.FromArgb(120, 100, 90));
                    // i takes 5, 15, 25 and 35, giving four 2x2 squares on the diagonal that are
                    // brighter than the background.
                    for (int i = 5; i < 40; i += 10)
                        g.FillRectangle(new SolidBrush(Color.FromArgb(160, 150, 130)), i, i, 2, 2);
                }
                bitmap.Save(path, ImageFormat.Png);
            }
            return path;
        }

        /// <summary>
        /// Returns the population standard deviation of one channel over every pixel; for example,
        /// the values 0 and 2 give a mean of 1 and a spread of 1.
        /// </summary>
        private static double Spread(string path, Func<Color, int> channel)
        {
            using (var bitmap = new Bitmap(path))
            {
                var values = (from x in Enumerable.Range(0, bitmap.Width)
                              from y in Enumerable.Range(0, bitmap.Height)
                              select (double)channel(bitmap.GetPixel(x, y))).ToList();
                double mean = values.Average();
                return Math.Sqrt(values.Average(v => (v - mean) * (v - mean)));
            }
        }

        [Theory]
        [InlineData("green")]
        [InlineData("natural")]
        public void EnhancesTheChosenChannelIntoResultJpg(string colorChannel)
        {
            string source = CreateSource();

            Assert.Equal(0, RunTool(source, colorChannel));

            string result = Path.Combine(folder, "result.jpg");
            Assert.True(File.Exists(result));
            // For "natural" the source is measured on red, while the result is always measured on
            // green.
            Func<Color, int> chosen = colorChannel == "green" ? (Func<Color, int>)(c => c.G) : c => c.R;
            Assert.True(Spread(result, c => c.G) > 1.2 * Spread(source, chosen));
        }

        [Fact]
        public void MissingSourceFileExitsWithError()
        {
            // A missing source must produce the -1 error code and leave no result.jpg behind.
            Assert.Equal(-1, RunTool(Path.Combine(folder, "missing.png"), "green"));
            Assert.False(File.Exists(Path.Combine(folder, "result.jpg")));
        }
    }
}
