/*
 * Holds the analysis kind and source image path parsed from the command line; Program switches on
 * Analysis and later opens SourceFilepath.
 */
using JALDATIX.Tools.ImageAnalyzer.Definitions.Enums;

namespace JALDATIX.Tools.ImageAnalyzer.Arguments
{
    internal class CommonArguments
    {
        public Analysis Analysis { get; internal set; }
        public string SourceFilepath { get; internal set; }

        public CommonArguments(Analysis analysis, string sourceFilepath)
        {
            Analysis = analysis;
            SourceFilepath = sourceFilepath;
        }

    }
}
