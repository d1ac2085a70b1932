/*
 * Carries the colour channel, threshold and contrast from the command line into the UVImage
 * constructor; a threshold or contrast that fails to parse arrives as zero.
 */
namespace JALDATIX.Tools.ImageAnalyzer.Arguments
{
    internal class UVImageArguments
    {
        public Common.ColorChannel ColorChannel { get; internal set; }
        public int Threshold { get; internal set; }
        public double Contrast { get; internal set; }

        public UVImageArguments(Common.ColorChannel colorChannel, int threshold, double contrast)
        {
            ColorChannel = colorChannel;
            Threshold = threshold;
            Contrast = contrast;
        }
    }
}
