/*
 * Analysis kinds; Undefined matches no case in Main, giving exit code -1.
 */
namespace JALDATIX.Tools.ImageAnalyzer.Definitions.Enums
{
    enum Analysis
    {
        Undefined = 0,
        UVImage = 1
    }
}
