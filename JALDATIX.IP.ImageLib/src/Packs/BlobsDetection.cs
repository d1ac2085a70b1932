/*
 * Turns a colour image into a binary blob map and measures how much of a region of interest the
 * blobs cover. First the input is reduced to one grey channel, chosen by the parameter's
 * ColorChannel. It is then blurred, flattened, histogram-equalized and thresholded, and an
 * optional Mask limits the result before labeling. The labeled blobs are published through
 * BlobList, and MeasureValue needs a Mask. Each stage writes its intermediate image as a bitmap
 * file in the working directory and overwrites that file on every call.
 */
using JALDATIX.IP.ImageLib.Blobs;
using JALDATIX.IP.ImageLib.Enums;
using JALDATIX.IP.ImageLib.Filter.Color;
using JALDATIX.IP.ImageLib.Filter.Binarize;
using JALDATIX.IP.ImageLib.Filter.Basic;
using JALDATIX.IP.ImageLib.Filter.Smoothing;
using JALDATIX.IP.ImageLib.Filter.Morphology;
using JALDATIX.IP.ImageLib.Filter.TwoSource;
using JALDATIX.IP.ImageLib.Reflection;
using System.Collections.Generic;
using System.Drawing;
using System;

namespace JALDATIX.IP.ImageLib.Packs
{
    [Filter(Description = "Blobs detection")]
    public class BlobsDetection : IFilterSingleSource
    {
        /// <summary>
        /// Never null after construction, because a null argument is replaced by default settings.
        /// </summary>
        private Parameter _parameter;
        public List<Blob> BlobList { get; internal set; }

        /// <summary>
        /// Optional region-of-interest image; while it is null, no masking is done and MeasureValue
        /// stays 0.
        /// </summary>
        public Bitmap Mask { get; set; } = null;

        public int ROIsPixelCount { get; set; }

        public double MeasureValue { get; internal set; }

        public BlobsDetection(Parameter parameter)
        {
            _parameter = parameter ?? new Parameter();
        }

        public Bitmap Apply(Bitmap bitmap)
        {
            // Processes the whole image with one worker per logical processor.
            return Apply(bitmap, new Rectangle(0, 0, bitmap.Width, bitmap.Height), Environment.ProcessorCount);
        }

        /// <summary>
        /// r and coreCnt are passed unchanged to each filter stage. The method returns a bitmap
        /// copied from the input, not the binary map.
        /// </summary>
        public Bitmap Apply(Bitmap bitmap, Rectangle r, int coreCnt)
        {

            Invert invert = new Invert(FilterWorkPlace.InBitmap);

            Bitmap bitmap_Complete = null;

            // Any channel other than Green, Red or Natural uses the Blue component; a null
            // parameter was replaced by the defaults, which pick Blue.
            if (_parameter != null && _parameter.ColorChannel == ColorChannel.Green)
            {
                bitmap_Complete = new GrayScaleByComponent(ColorComponent.Green_Saturation_Sättigung).Apply(bitmap, r, coreCnt);
                bitmap_Complete.Save("Greengrey.bmp");
            }
            else if (_parameter != null && _parameter.ColorChannel == ColorChannel.Red)
            {
                bitmap_Complete = new GrayScaleByComponent(ColorComponent.Red_Hue_Farbton).Apply(bitmap, r, coreCnt);
                bitmap_Complete.Save("Redgrey.bmp");
            }

            else if (_parameter != null && _parameter.ColorChannel == ColorChannel.Natural)
            {
                bitmap_Complete = new GrayScaleByColorMix(ColorToGrayScaleMode.ByNatural).Apply(bitmap, r, coreCnt);
                bitmap_Complete.Save("Natural.bmp");
            }

            else
            {
                bitmap_Complete = new GrayScaleByComponent(ColorComponent.Blue_Value_Hellwert).Apply(bitmap, r, coreCnt);
                bitmap_Complete.Save("Bluegrey.bmp");
            }

            // Each reassignment keeps the bitmap the filter returns, so every later stage works on
            // that output.
            bitmap_Complete = new Gaussian(10).Apply(bitmap_Complete, r, coreCnt);
            bitmap_Complete.Save("Gauss.bmp");

            bitmap_Complete = new Flatten(250, 128).Apply(bitmap_Complete, r, coreCnt);
            bitmap_Complete.Save("Planiert.bmp");

            // The return value is dropped, so this step depends on the filter changing
            // bitmap_Complete in place.
            new HistogramEqualization(FilterWorkPlace.InBitmap).Apply(bitmap_Complete, r, coreCnt);
            bitmap_Complete.Save("Histo.bmp");

            // The cast keeps only the low 8 bits, so a ThresholdKernelSize of 300 gives 44.
            new Treshold((byte)_parameter.ThresholdKernelSize, FilterWorkPlace.InBitmap).Apply(bitmap_Complete, r, coreCnt);
            // The copy is taken from the unfiltered input, and it is the image this method
            // returns.
            Bitmap original = new Bitmap(bitmap);

            

            bitmap_Complete.Save("threshold.bmp");

            // -1 marks that no region was counted; this local, not the ROIsPixelCount property,
            // feeds the percentage below.
            int ROIsPixelCount = -1;

            if (Mask != null)
            {
                // The count returned for the mask becomes the denominator of MeasureValue.
                ROIsPixelCount = Imaging.getPixelMask(Mask, true);
                Mask.Save("Mask.bmp");
                // Combines the mask with the thresholded image, so only pixels inside the region
                // reach the labeling.
                bitmap_Complete = new Mask().Apply(Mask, bitmap_Complete);
                bitmap_Complete.Save("NachMask.bmp");
            }

            // Brings the masked result back to a single grey channel before labeling.
            bitmap_Complete = new GrayScaleByColorMix(ColorToGrayScaleMode.ByMean).Apply(bitmap_Complete, r, coreCnt);
            bitmap_Complete.Save("Vor.bmp");

            // The settings object is handed to the labeling together with the binary image.
            LabelImage labelImage = new LabelImage(bitmap_Complete, 0, 1, 255, 0, _parameter);
            DrawSettings ds = new DrawSettings();
            ds.drawBoundaryBruteForce = true;
            ds.boundaryBruteForceColor = Color.Red;

            // Blob outlines are traced pixel by pixel in red.
            labelImage.DrawBlobs(original, FilterWorkPlace.CreateNewBitmap, ds);

            BlobList = labelImage.Blobs;

            MeasureValue = 0;
            // Without a mask, the sentinel -1 skips this block.
            if (BlobList != null && ROIsPixelCount >= 0)
            {
                int pixelCount = 0;
                Console.WriteLine("ROIsPixelCount {0}", ROIsPixelCount);
                foreach (var blob in BlobList)
                {
                    pixelCount += blob.PixelCount;
                }

                // Blob pixels as a percentage of region pixels: 500 blob pixels in a 2000-pixel
                // region give 25. A region count of 0 gives infinity, or NaN when there are no
                // blob pixels either.
                MeasureValue = 100.0 * pixelCount / ROIsPixelCount;
                Console.WriteLine("Percentage {0}", MeasureValue);
            }

            original.Save("Out.bmp");
            return original;
        }
    }

}
