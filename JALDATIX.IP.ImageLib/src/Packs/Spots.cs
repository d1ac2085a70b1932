/*
 * Detects large spots in an image and outlines them on a copy of the input. Both entry points take
 * the blue component as grey, then apply a centred GaussianBack, a MinErosion of 2, a Gaussian
 * blur, Flatten and in-place histogram equalization. They then threshold at Treshold and label
 * blobs of at least 10000 pixels. Apply publishes its blobs through BlobList, while
 * ApplyAdditional also thresholds a copy at a second level, draws both sets and leaves BlobList
 * unchanged. The overloads without r and coreCnt run on one core unless a subclass enables
 * multithreading.
 */
using JALDATIX.IP.ImageLib.Filter.Binarize;
using JALDATIX.IP.ImageLib.Filter.Morphology;
using JALDATIX.IP.ImageLib.Filter.Background;
using JALDATIX.IP.ImageLib.Filter.Smoothing;
using JALDATIX.IP.ImageLib.Filter.Color;


using JALDATIX.IP.ImageLib.Filter.Basic;

using JALDATIX.IP.ImageLib.Blobs;
using JALDATIX.IP.ImageLib.Enums;
using JALDATIX.IP.ImageLib.Reflection;
using System.Drawing;
using System.Collections.Generic;
using System;

namespace JALDATIX.IP.ImageLib.Packs
{
    [Filter(Description = "Fleckenerkennung")]
    public class Spots : IFilterSingleSource
    {
        /// <summary>
        /// Cast to byte where it is used, so values above 255 wrap; for example, 256 becomes 0.
        /// </summary>
        int Treshold;

        public List<Blob> BlobList { get; internal set; }

        /// <summary>
        /// Declares 15 as the default for the Treshold argument.
        /// </summary>
        [DefaultValue(Parameter = "Treshold", Value = 15)]
        public Spots(int Treshold)
        {
            this.Treshold = Treshold;
        }
        public Bitmap Apply(Bitmap bitmap)
        {
            return Apply(bitmap, new Rectangle(0, 0, bitmap.Width, bitmap.Height),
                          AllowMultiThreading? System.Environment.ProcessorCount : 1);
        }

        /// <summary>
        /// Only the overloads without r and coreCnt read this. false means a single worker, and a
        /// subclass can return true to use every logical processor.
        /// </summary>
        protected virtual bool AllowMultiThreading => false;

        public Bitmap ApplyAdditional(Bitmap bitmap, int additionalThreshold)
        {
            return ApplyAdditional(bitmap, new Rectangle(0, 0, bitmap.Width, bitmap.Height),
                          AllowMultiThreading ? System.Environment.ProcessorCount : 1, additionalThreshold);
        }
        public Bitmap Apply(Bitmap bitmap, Rectangle r, int coreCnt)
        {

            GrayScaleByComponent grayScaleByComponent =new GrayScaleByComponent(ColorComponent.Blue_Value_Hellwert);
            Bitmap bitmap_Gray = grayScaleByComponent.Apply(bitmap, r, coreCnt);


            // The background model is centred on the full image, whatever r covers.
            GaussianBack gaussian3 = new GaussianBack(FilterWorkPlace.InBitmap, bitmap.Width / 2, bitmap.Height / 2, 60, 1, 0, false);
            Bitmap bitmap_Gaussian3 = gaussian3.Apply(bitmap_Gray, r, coreCnt);


            MinErosion erosion = new MinErosion(2);
            bitmap_Gaussian3 = erosion.Apply(bitmap_Gaussian3, r, coreCnt);
                 
            Gaussian gaussian = new Gaussian(10);
            Bitmap bitmap_Gaussian = gaussian.Apply(bitmap_Gaussian3, r, coreCnt);

            Flatten flatten = new Flatten(250, 128);
            bitmap_Gaussian = flatten.Apply(bitmap_Gaussian, r, coreCnt);

            HistogramEqualization histogramEqualization = new HistogramEqualization(FilterWorkPlace.InBitmap);
            // The return value is ignored, so this step relies on bitmap_Gaussian being changed in
            // place; the threshold then binarizes it in place as well.
            histogramEqualization.Apply(bitmap_Gaussian, r, coreCnt);

            Treshold treshold = new Treshold((byte)Treshold, FilterWorkPlace.InBitmap);
            treshold.Apply(bitmap_Gaussian, r, coreCnt);

            // Outlines are drawn in bright green using the settings below, and this copy of the
            // input is returned.
            Bitmap original = new Bitmap(bitmap);
            
            // Blobs under 10000 pixels are dropped; blob size is capped by the image area.
            LabelImage labelImage = new LabelImage(bitmap_Gaussian, 0,1,255, 0, minBlobSize: 10000,bitmap_Gaussian.Width* bitmap_Gaussian.Height, 3, 0);

            DrawSettings ds = new DrawSettings();
            ds.drawBoundaryBruteForce = true;
            ds.boundaryBruteForceColor = Color.FromArgb(57, 255, 20);

            labelImage.DrawBlobs(original, FilterWorkPlace.CreateNewBitmap, ds);

            // BlobList holds only the blobs from the latest Apply call.
            BlobList = labelImage.Blobs;

            return original;
        }

        /// <summary>
        /// Runs the same preprocessing as Apply, then labels at two thresholds and draws both sets
        /// of outlines for one copy of the input.
        /// </summary>
        public Bitmap ApplyAdditional(Bitmap bitmap, Rectangle r, int coreCnt, int additionalThreshold)
        {

            GrayScaleByComponent grayScaleByComponent = new GrayScaleByComponent(ColorComponent.Blue_Value_Hellwert);
            Bitmap bitmap_Gray = grayScaleByComponent.Apply(bitmap, r, coreCnt);


            GaussianBack gaussian3 = new GaussianBack(FilterWorkPlace.InBitmap, bitmap.Width / 2, bitmap.Height / 2, 60, 1, 0, false);
            Bitmap bitmap_Gaussian3 = gaussian3.Apply(bitmap_Gray, r, coreCnt);


            MinErosion erosion = new MinErosion(2);
            bitmap_Gaussian3 = erosion.Apply(bitmap_Gaussian3, r, coreCnt);

            Gaussian gaussian = new Gaussian(10);
            Bitmap bitmap_Gaussian = gaussian.Apply(bitmap_Gaussian3, r, coreCnt);

            Flatten flatten = new Flatten(250, 128);
            bitmap_Gaussian = flatten.Apply(bitmap_Gaussian, r, coreCnt);

            HistogramEqualization histogramEqualization = new HistogramEqualization(FilterWorkPlace.InBitmap);
            histogramEqualization.Apply(bitmap_Gaussian, r, coreCnt);

            // The clone must be taken before thresholding, while the image still holds equalized
            // grey values. A clone taken later would give the second labeling the first
            // threshold's output.
            Bitmap pAdditionalBitmap = (Bitmap)bitmap_Gaussian.Clone();

            Treshold treshold = new Treshold((byte)Treshold, FilterWorkPlace.InBitmap);
            treshold.Apply(bitmap_Gaussian, r, coreCnt);

            // additionalThreshold is cast to byte the same way, so values above 255 wrap too.
            Treshold treshold2 = new Treshold((byte)additionalThreshold, FilterWorkPlace.InBitmap);
            treshold2.Apply(pAdditionalBitmap, r, coreCnt);

            Bitmap original = new Bitmap(bitmap);

            LabelImage labelImage = new LabelImage(bitmap_Gaussian, 0, 1, 255, 0, minBlobSize: 10000, bitmap_Gaussian.Width * bitmap_Gaussian.Height, 3, 0);
            LabelImage labelImageBack = new LabelImage(pAdditionalBitmap, 0, 1, 255,0, minBlobSize: 10000, bitmap_Gaussian.Width * bitmap_Gaussian.Height, 3, 0);

            DrawSettings ds = new DrawSettings();
            ds.drawBoundaryBruteForce = true;
            ds.boundaryBruteForceColor = Color.FromArgb(0, 255, 0);

            DrawSettings ds2 = new DrawSettings();
            ds2.drawBoundaryBruteForce = true;
            ds2.boundaryBruteForceColor = Color.FromArgb(0,0,255);

            // Blobs from the main threshold use the green settings and blobs from the additional
            // threshold use the blue ones, in that order.
            labelImage.DrawBlobs(original, FilterWorkPlace.CreateNewBitmap, ds);
            labelImageBack.DrawBlobs(original, FilterWorkPlace.CreateNewBitmap, ds2);
            return original;
        }
    }
}
