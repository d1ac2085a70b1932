/*
 * Parses the common arguments, runs the analysis they select and reports the outcome as the
 * process exit code. PerformUVImageAnalysis reads the UV-specific values from the same raw
 * argument array, loads the source bitmap, runs UVImage.Calculate and saves the output as
 * result.jpg beside the source. Any exception is printed and written to imageAnalyzerError.txt.
 */
using JALDATIX.Tools.ImageAnalyzer.Helpers;
using ImageAnalyzer;
using System;
using System.Drawing;
using System.IO;

namespace JALDATIX.Tools.ImageAnalyzer
{
    class Program
    {
        private static void Main(string[] args)
        {
            // With fewer than two arguments this is null, so the switch below throws and the catch
            // path exits with -1.
            var commonArgs = ArgumentHelper.AppArgumentsToCommonArguments(args);
            // Stays null when no case matches, for example Undefined, which also exits with -1.
            bool? ret = null;
            try
            {
                // Select algorithm to run
                switch (commonArgs.Analysis)
                {
                    case Definitions.Enums.Analysis.UVImage:
                        ret = PerformUVImageAnalysis(commonArgs, args);
                        break;
                }
                
                // Return error code depending on known success state
                if (ret.HasValue)
                {
                    if (ret.Value) Environment.Exit(0);
                    else Environment.Exit(-1);
                }
                else
                {
                    Environment.Exit(-1);
                }
            }
            catch(Exception e)
            {
                Console.WriteLine(e.Message);
                // This relative path resolves against the current working directory, not the
                // source image's folder.
                File.WriteAllText("imageAnalyzerError.txt", e.Message);
                Environment.Exit(-1);
            }
        }

        /// <summary>
        /// Performs the UVImage algorithm
        /// </summary>
        private static bool PerformUVImageAnalysis(Arguments.CommonArguments commonArgs, string[] args)
        {
            // Read UVImage arguments
            var uvArgs = ArgumentHelper.AppArgumentsToUVImageArguments(args);

            // Check source file exists
            if (File.Exists(commonArgs.SourceFilepath))
            {
                // Construct result filepath
                string resultFilepath = Path.Combine(Path.GetDirectoryName(commonArgs.SourceFilepath), "result.jpg");

                // Get algorithm instance
                UVImage method = new UVImage(uvArgs.ColorChannel, uvArgs.Threshold, uvArgs.Contrast);

                Bitmap imageSrc = new Bitmap(commonArgs.SourceFilepath);
                Bitmap imageResult;
                
                // Perform UV
                method.Calculate(imageSrc, out imageResult);

                // Save result to disk
                imageResult.Save(resultFilepath);

                // Dispose the images which releases the file handle
                imageSrc?.Dispose();
                imageResult?.Dispose();
                imageSrc = null;
                imageResult = null;

                return true;
            }

            // A missing source file returns false, so Main exits with -1 without writing an error
            // file.
            return false;
        }
    }
}
