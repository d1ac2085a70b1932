using JALDATIX.Tools.ImageAnalyzer.Arguments;
using JALDATIX.Tools.ImageAnalyzer.Definitions.Enums;
using System;
using System.Linq;

namespace JALDATIX.Tools.ImageAnalyzer.Helpers
{
    /// <summary>
    /// Arguments are read as "/name value" pairs and can appear in any order.
    /// </summary>
    internal static class ArgumentHelper
    {
        /// <summary>
        /// Converts given command line arguments into Uv Image arguments
        /// </summary>
        public static UVImageArguments AppArgumentsToUVImageArguments(string[] args)
        {
            // With one argument or none no pair can be present, so null is returned and callers
            // must handle it.
            if (args.Length > 1)
            {
                // Read values from arguments
                string colorChannelArg = GetArgument(args, "/colorchannel") ?? string.Empty;
                string thresholdArg = GetArgument(args, "/threshold");
                string contrastArg = GetArgument(args, "/contrast");
                
                // Convert to typed values
                Common.ColorChannel colorChannel = Common.ColorChannel.Natural;
                // Matching is by substring, so "darkgreen" also selects Green; the checks run in
                // order, so green takes precedence over blue and red.
                if (colorChannelArg.ToLower().Contains("green"))
                    colorChannel = Common.ColorChannel.Green;
                else if (colorChannelArg.ToLower().Contains("blue"))
                    colorChannel = Common.ColorChannel.Blue;
                else if (colorChannelArg.ToLower().Contains("red"))
                    colorChannel = Common.ColorChannel.Red;
                else if (colorChannelArg.ToLower().Contains("natural"))
                    colorChannel = Common.ColorChannel.Natural;

                // An unparsable or missing value leaves threshold at 0; TryParse does not throw.
                int.TryParse(thresholdArg, out int threshold);
                // Parsed with the invariant culture, so "1.5" means one and a half whatever the
                // system locale; a failed parse gives 0.
                double.TryParse(contrastArg, System.Globalization.NumberStyles.Float,
                    System.Globalization.CultureInfo.InvariantCulture, out double contrast);
             
                return new UVImageArguments(colorChannel, threshold, contrast);
            }
            return null;
        }

        /// <summary>
        /// Converts given command line args into common arguments
        /// </summary>
        public static CommonArguments AppArgumentsToCommonArguments(string[] args)
        {
            if (args.Length > 1)
            {
                // Read values from arguments
                string analysisArg = GetArgument(args, "/analysis") ?? string.Empty;
                string sourceFilepathArg = GetArgument(args, "/sourceFilepath");

                Analysis analysis = Analysis.Undefined;
                // A missing "/analysis" value is read as empty and leaves analysis Undefined.
                if (analysisArg.ToLower().Contains("uvimage"))
                    analysis = Analysis.UVImage;


                return new CommonArguments(analysis, sourceFilepathArg);
            }
            return null;
        }


        /// <summary>
        /// Searches given arguments after given filter
        /// </summary>
        private static string GetArgument(string[] args, string argument)
        {
            // Names are compared exactly and case-sensitively, and the first match wins.
            for (int n = 0; n < args.Length; n++)
            {
                if (args[n].Equals(argument))
                {
                    // <argument> <data>, check if this argument has some data
                    if (n < args.Length - 1)
                    {
                        // We want to return the argument after '<argument>'
                        return args[n + 1];
                    }

                    // There is no data after argument
                    return null;
                }
            }

            return null;
        }

    }
}
