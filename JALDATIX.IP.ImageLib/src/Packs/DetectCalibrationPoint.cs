/*
 * Recolours an image in two steps: it converts the image to HSV, then runs that result through a
 * ChangeColor filter with fixed channel values and tolerances. The Treshold value is only stored.
 */
using JALDATIX.IP.ImageLib.Filter.Binarize;
using JALDATIX.IP.ImageLib.Filter.Morphology;
using JALDATIX.IP.ImageLib.Filter.Color;

using JALDATIX.IP.ImageLib.Filter.Basic;

using JALDATIX.IP.ImageLib.Blobs;
using JALDATIX.IP.ImageLib.Enums;
using JALDATIX.IP.ImageLib.Reflection;
using System.Drawing;

namespace JALDATIX.IP.ImageLib.Packs
{
   [Filter(Description = "DetectCalibrationPoint")]
    public class DetectCalibrationPoint : IFilterSingleSource
    {
        int Treshold;
        /// <summary>
        /// The attribute declares 15 as the default for the Treshold argument.
        /// </summary>
        [DefaultValue(Parameter = "Treshold", Value = 15)]
        public DetectCalibrationPoint(int Treshold)
        {
            this.Treshold = Treshold;
        }
        public Bitmap Apply(Bitmap bitmap)
        {
            // Covers the whole image with one worker per logical processor.
            return Apply(bitmap, new Rectangle(0, 0, bitmap.Width, bitmap.Height),
                          System.Environment.ProcessorCount);
        }
        public Bitmap Apply(Bitmap bitmap, Rectangle r, int coreCnt)
        {

            GrayScaleByColorMix grayScaleByColorMix = new GrayScaleByColorMix(ColorToGrayScaleMode.ByNatural);

            Invert invert = new Invert(FilterWorkPlace.InBitmap);

            RecBinarize recBinarize = new RecBinarize(FilterWorkPlace.InBitmap, 128);

            RGBtoHSV cRGBtoHSV = new RGBtoHSV(FilterWorkPlace.CreateNewBitmap);
            ChangeColor cChange = new ChangeColor(FilterWorkPlace.InBitmap, 212, 0, 0, 255, 255, 255, 20, 255, 255, false);

            // The HSV conversion creates a new bitmap, so the in-place ChangeColor step changes
            // that copy and not the caller's input.
            bitmap=cRGBtoHSV.Apply(bitmap, r, coreCnt);
            return cChange.Apply(bitmap, r, coreCnt);
        }
    }
}
