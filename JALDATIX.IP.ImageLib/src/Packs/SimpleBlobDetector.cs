/*
 * Finds blobs in an image and reports their size in physical units. The input is brought to 8-bit
 * grey, inverted, binarized at 128 and labeled. Each blob's perimeter and area are then printed in
 * centimetres, using the pixel scales given to the constructor. The result is a new black 24-bit
 * image showing each blob's axis-aligned and minimal bounding boxes, and the blobs stay available
 * through BlobList.
 */
using JALDATIX.IP.ImageLib.Blobs;
using JALDATIX.IP.ImageLib.Enums;
using JALDATIX.IP.ImageLib.Filter.Color;
using JALDATIX.IP.ImageLib.Filter.Binarize;
using JALDATIX.IP.ImageLib.Filter.Basic;
using JALDATIX.IP.ImageLib.Reflection;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System;

namespace JALDATIX.IP.ImageLib.Packs
{
    [Filter(Description = "simple blob")]
    public class SimpleBlobDetector : IFilterSingleSource
    {

        /// <summary>
        /// Pixels per millimetre, used for the perimeter; PixelPerSquareMM is used for the area. A
        /// value of 0 makes the printed values infinite.
        /// </summary>
        private double PixelPerMM;
        private double PixelPerSquareMM;

        public List<Blob> BlobList { get; internal set; }

        [DefaultValue(Parameter = "PixelPerMM", Value = 1)]
        [DefaultValue(Parameter = "PixelPerSquareMM", Value = 1)]
        public SimpleBlobDetector(double PixelPerMM,double PixelPerSquareMM)
        {
            this.PixelPerMM = PixelPerMM;
            this.PixelPerSquareMM = PixelPerSquareMM;
        }
        public Bitmap Apply(Bitmap bitmap)
        {
            return Apply(bitmap, new Rectangle(0, 0, bitmap.Width, bitmap.Height),
                          System.Environment.ProcessorCount);
        }

        public Bitmap Apply(Bitmap bitmap, Rectangle r, int coreCnt)
        {
            GrayScaleByColorMix grayScale = new GrayScaleByColorMix(ColorToGrayScaleMode.ByNatural);
            Invert invert = new Invert(FilterWorkPlace.InBitmap);
            Treshold treshold = new Treshold(128, FilterWorkPlace.InBitmap);
            
            Bitmap source = bitmap;
            // An input that is already 8-bit indexed is used as it is, so the inversion and
            // threshold below change the caller's bitmap.
            if (source.PixelFormat != PixelFormat.Format8bppIndexed)
            {
                source = grayScale.Apply(source, r, coreCnt);
            }

            invert.Apply(source, r, coreCnt);

            treshold.Apply(source, r, coreCnt);


            Bitmap bitmap_Complete= source;
            // The sixth argument, 10, is the minimum blob size, and the image area is the upper
            // bound.
            LabelImage labelImage = new LabelImage(bitmap_Complete, 0, 0, 255, 1,10, bitmap_Complete.Width* bitmap_Complete.Height,0,0);

            BlobList = labelImage.Blobs;

            // The reciprocals turn pixels into millimetres. With PixelPerMM 2 and a perimeter of
            // 400 pixels, 400 × 0.5 / 10 prints 20.00 cm. With PixelPerSquareMM 4 and an area of
            // 10000, 10000 × 0.25 / 100 prints 25.00 cm².
            double fPerSqMM = 1.0f / PixelPerSquareMM;
            double fPerMM = 1.0f / PixelPerMM;

           
            Console.WriteLine("----- UMGERECHNETE WERTE ----- ");

            foreach (Blob pBlob in labelImage.Blobs)
            {
                Console.WriteLine(string.Format("Peri in cm = {0:F2}", fPerMM * pBlob.Perimeter / 10.0f).PadRight(25, '.') + string.Format("Area in cm² = {0:F2}", fPerSqMM * pBlob.Area / 100.0f));
            }

      
            // The boxes are drawn onto this fresh black image, not onto the binarized one.
            Bitmap pNewBitmap = new Bitmap(bitmap_Complete.Width, bitmap_Complete.Height, PixelFormat.Format24bppRgb);

            DrawSettings pDrawSettings = new DrawSettings();
            pDrawSettings.drawAxesAlignedBoundingBoxes = true;
            pDrawSettings.aabColor = Color.GreenYellow;
            pDrawSettings.drawMinBoundingBoxes = true;
            pDrawSettings.minBoundingBoxesColor = Color.Pink;

            labelImage.DrawBlobs(pNewBitmap, FilterWorkPlace.InBitmap, pDrawSettings);
       

            return pNewBitmap;
        }

    }
}
