/*
 * Turns caller-supplied point curves into measured blobs. The constructor keeps the input as a BGR
 * image plus a shade-corrected V-channel gray copy, and BlobSelection measures each curve against
 * both. Dispose frees the two images.
 */
using System;
using System.Collections.Generic;
using Emgu.CV;
using Emgu.CV.CvEnum;
using Emgu.CV.Structure;
using System.Drawing;
using Common;
using Emgu.CV.Util;


namespace ImageAnalyzer
{
    public class ManualBlobSelector : IDisposable
    {
        private Image<Bgr, byte> src;
        private Image<Gray, byte> shadeCorrected;

        public ManualBlobSelector(Bitmap bmpInput)
        {
            this.src = new Image<Bgr, byte>(bmpInput);
            this.shadeCorrected = Util.ShadeCorrection(src, ColorChannel.V, 100, 128, 2);
        }

        public void Dispose()
        {
            if (this.src != null)
                this.src.Dispose();

            if (shadeCorrected != null)
                shadeCorrected.Dispose();

            this.src = null;
            this.shadeCorrected = null;
        }

        /// <summary>
        /// Each curve becomes one contour and one Blob, in input order, measured with the same
        /// BlobCreator steps as WrinkleHunter.Do. An empty array gives an empty list.
        /// </summary>
        public void BlobSelection(Point[][] curveList, out List<Blob> blobList)
        {
            blobList = new List<Blob>();

            VectorOfVectorOfPoint contours = new VectorOfVectorOfPoint(curveList);
            for (int i = 0; i < contours.Size; i++)
            {
                BlobCreator bc = new BlobCreator(contours[i]);
                bc.Area_Perimeter_Circularity();
                bc.ColorMeanDev_DeltaE_Depth_Volume_PixelArea(this.src, this.shadeCorrected);
                blobList.Add(bc.blob);
            }

            contours.Dispose();
        }
    }
}
