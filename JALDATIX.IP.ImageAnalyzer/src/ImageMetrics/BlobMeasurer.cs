namespace ImageMetrics
{
    using System;
    using System.Drawing;
    using System.Drawing.Imaging;
    using Emgu.CV;
    using Emgu.CV.CvEnum;
    using Emgu.CV.Structure;
    using Emgu.CV.Util;
    using Util = global::ImageAnalyzer.Util;

    /// <summary>
    /// Gathers one outline's measurements into a single Blob; call ComputeShapeMetrics first, since
    /// the detector filters on its Area before any other step runs.
    /// </summary>
    internal class BlobMeasurer
    {
        #region fields & properties

        VectorOfPoint contour;
        JALDATIX.IP.ImageAnalyzer.Blob blob;

        /// <summary>
        /// Returns the same instance that every compute step writes into, so values read from it
        /// reflect the steps run so far.
        /// </summary>
        public JALDATIX.IP.ImageAnalyzer.Blob GetCurrentBlob()
        {
            return blob;
        }

        #endregion

        public BlobMeasurer(VectorOfPoint _contour)
        {
            contour = _contour;
            blob = new JALDATIX.IP.ImageAnalyzer.Blob();
        }

        #region calc first set values

        /// <summary>Move outline data from VectorOfPoint to struct array</summary>
        public void ApplyContour()
        {
            // Copies the points out, so the Blob keeps its outline after the detector disposes the
            // VectorOfPoint.
            blob.Contour = contour.ToArray();
        }

        public void SetBitmaps(Bitmap bmpMask1, Bitmap bmpMask2)
        {
            blob.BitmapCalc = bmpMask1;
            blob.BitmapColor = bmpMask2;
        }

        /// <summary>Calc Area, Circularity and Perimeter</summary>
        public void ComputeShapeMetrics()
        {
            // Unsigned area (oriented false), so the outline's winding direction does not change
            // the sign.
            blob.Area = CvInvoke.ContourArea(contour, false);

            // Measured as a closed curve, so the segment from the last point back to the first
            // counts.
            blob.Perimeter = CvInvoke.ArcLength(contour, true);
            // A zero perimeter (a single point) leaves Circularity at its default instead of
            // dividing by zero.
            if (blob.Perimeter != 0)
            {
                // Circularity = (4 * π * Area) / (Perimeter to the 2nd)
                // Calculate the ratio of area of the blob to the Perimeter^2
                // The larger the ratio the more circular the blob
                blob.Circularity = 4 * Math.PI * blob.Area / (blob.Perimeter * blob.Perimeter);
            }
        }

        #endregion

        #region calc blob size

        /// <summary>Fill structure up with all values</summary>
        private void FillMoments(JALDATIX.IP.ImageAnalyzer.Blob target, Moments moment, double[] huMoment)
        {
            // Raw spatial moments of the outline polygon; m00 equals the polygon area.
            target.m00 = moment.M00;
            target.m10 = moment.M10;
            target.m01 = moment.M01;
            target.m20 = moment.M20;
            target.m11 = moment.M11;
            target.m02 = moment.M02;
            target.m30 = moment.M30;
            target.m21 = moment.M21;
            target.m12 = moment.M12;
            target.m03 = moment.M03;
            // Central moments of the outline polygon.
            target.mu20 = moment.Mu20;
            target.mu11 = moment.Mu11;
            target.mu02 = moment.Mu02;
            target.mu30 = moment.Mu30;
            target.mu21 = moment.Mu21;
            target.mu12 = moment.Mu12;
            target.mu03 = moment.Mu03;
            target.nu20 = moment.Nu20;
            target.nu11 = moment.Nu11;
            target.nu02 = moment.Nu02;
            target.nu30 = moment.Nu30;
            target.nu21 = moment.Nu21;
            target.nu12 = moment.Nu12;
            target.nu03 = moment.Nu03;
            // Expects at least seven Hu values, the count HuMoments writes.
            target.hu1 = huMoment[0];
            target.hu2 = huMoment[1];
            target.hu3 = huMoment[2];
            target.hu4 = huMoment[3];
            target.hu5 = huMoment[4];
            target.hu6 = huMoment[5];
            target.hu7 = huMoment[6];
        }

        /// <summary>
        /// Same layout as FillMoments but into the X fields, which hold the moments of the mask
        /// image rather than the outline.
        /// </summary>
        private void FillExtraMoments(JALDATIX.IP.ImageAnalyzer.Blob target, Moments moment, double[] huMoment)
        {
            target.Xm00 = moment.M00;
            target.Xm10 = moment.M10;
            target.Xm01 = moment.M01;
            target.Xm20 = moment.M20;
            target.Xm11 = moment.M11;
            target.Xm02 = moment.M02;
            target.Xm30 = moment.M30;
            target.Xm21 = moment.M21;
            target.Xm12 = moment.M12;
            target.Xm03 = moment.M03;
            target.Xmu20 = moment.Mu20;
            target.Xmu11 = moment.Mu11;
            target.Xmu02 = moment.Mu02;
            target.Xmu30 = moment.Mu30;
            target.Xmu21 = moment.Mu21;
            target.Xmu12 = moment.Mu12;
            // Third-order central moment of the mask along y.
            target.Xmu03 = moment.Mu03;
            target.Xnu20 = moment.Nu20;
            target.Xnu11 = moment.Nu11;
            target.Xnu02 = moment.Nu02;
            target.Xnu30 = moment.Nu30;
            target.Xnu21 = moment.Nu21;
            target.Xnu12 = moment.Nu12;
            target.Xnu03 = moment.Nu03;
            target.Xhu1 = huMoment[0];
            target.Xhu2 = huMoment[1];
            target.Xhu3 = huMoment[2];
            target.Xhu4 = huMoment[3];
            target.Xhu5 = huMoment[4];
            target.Xhu6 = huMoment[5];
            target.Xhu7 = huMoment[6];
        }

        public void ComputeMoments()
        {
            // Moments of the contour polygon, not of pixels; a point or line outline gives M00 =
            // 0.
            Moments moment = CvInvoke.Moments(contour, false);
            double[] huMoment = GetHuMoments(moment);
            // Contour moment
            FillMoments(blob, moment, huMoment);

            // GravityCenter is M10/M00 and M01/M00, so it is not finite when M00 is 0.
            blob.CenterX = moment.GravityCenter.X;
            blob.CenterY = moment.GravityCenter.Y;
            // (x2-x1)² + 4*x3²           M20 - M02)²+4M11²
            // --------------             --------------
            //   (x2+x1)²                  (M20 + M02)²
            double d = 1.0 * (moment.Mu20 + moment.Mu02) * (moment.Mu20 + moment.Mu02);
            // Zero when both second central moments are 0; Eccentricity then keeps its default.
            // The ratio runs from 0 for a circle to 1 for a line, e.g. mu20 = 4, mu02 = 1, mu11 =
            // 0 gives 9/25 = 0.36.
            if (d != 0)
                blob.Eccentricity = 1.0 * ((moment.Mu20 - moment.Mu02) * (moment.Mu20 - moment.Mu02) + 4.0 * moment.Mu11 * moment.Mu11) / d;
        }

        private double[] GetHuMoments(Moments moment)
        {
            // The native vector is released after its values are copied into a managed array.
            using (VectorOfDouble huMoment = new VectorOfDouble())
            {
                CvInvoke.HuMoments(moment, huMoment);
                return huMoment.ToArray();
            }
        }

        /// <summary>Calculate</summary>
        public void ComputeMaskMoments(Image<Gray, byte> image)
        {
            // Pixel moments of the gray crop; with binaryImage false the gray values weight each
            // pixel, so a mask of all zeros gives M00 = 0.
            Moments moment = CvInvoke.Moments(image, false);
            double[] huMoment = GetHuMoments(moment);
            this.FillExtraMoments(this.blob, moment, huMoment); // Mask (or orgin) moment, Gray Image
        }

        /// <summary>Calculate difference between structure blob and input picture</summary>
        public void ExtractBlobColors(Image<Bgr, byte> orig, Image<Gray, byte> mask)
        {
            // Uses the mask both as the colour channel and as the depth source; only the
            // statistics written to the blob are kept.
            ExtractBlobStatistics(orig, mask, mask, out Image<Gray, byte> blobGray, out Image<Bgr, byte> blobColor);
            blobGray.Dispose();
            blobColor.Dispose();
        }

        /// <summary>Calculate difference between structure blob and input picture</summary>
        public void ExtractBlobStatistics(Image<Bgr, byte> orig, Image<Gray, byte> colorChannel, Image<Gray, byte> adaptedOrig, out Image<Gray, byte> outMask, out Image<Bgr, byte> outPic)
        {
            // we having a look into the orig picture with a area of the same size as blob size
            // only pixels with value from integer type are now valid for the orig picture

            int pixelBright = 128; // The maximum grayscale value of a pixel is (2^8)-1 = 255;

            // initialize variables
            int pixelInPixel = 0, pixelOutsidePixel = 0;
            // Sum of (128 - pixel) over the blob: dark pixels add, and pixels brighter than 128
            // subtract.
            int volume = 0;

            // Also stored on the blob, so the crops below share its coordinate frame.
            Rectangle rec = blob.BoundingRectangle = CvInvoke.BoundingRectangle(contour);

            // create a blank Image
            Image<Gray, byte> blobRaster = new Image<Gray, byte>(rec.Width, rec.Height); // rectangel.Width, rectangle.Height, byte
            // draw the filled contour on the black image, so it gets white
            DrawFilledContour(blobRaster, contour, new System.Drawing.Point(-rec.X, -rec.Y)); // 255

            // These sizes equal rec, since blobRaster was created from rec.
            int blobWidth = blobRaster.Width;
            int blobHeight = blobRaster.Height;
            int rawWidth = orig.Width;
            int rawHeight = orig.Height;

            int offsetWidth = rec.X;
            int offsetHeight = rec.Y;

            byte[,,] origData = orig.Data;
            byte[,,] colorChannelData = colorChannel.Data;
            byte[,,] blobData = blobRaster.Data;
            byte[,,] adaptedOrigData = adaptedOrig.Data;

            double[,] histo = new double[256, 3];
            double[,] histoBackground = new double[256, 3];

            // prepare out image
            outMask = new Image<Gray, byte>(rec.Width, rec.Height);
            outPic = new Image<Bgr, byte>(rec.Width, rec.Height);

            byte[,,] outMaskData = outMask.Data;
            byte[,,] outPicData = outPic.Data;

            for (int j = 0; j < blobHeight; j++)  // row by row
            {
                // make index, so we have no not to cheat for pixel inside and outside
                int rawIndexHeight = j + offsetHeight;

                for (int i = 0; i < blobWidth; i++)
                {
                    // make index, so we have no not to cheat for pixel inside and outside
                    int rawIndexWidth = i + offsetWidth;

                    // Skips pixels of the rectangle that fall outside the source image; they count
                    // neither as inside nor as background.
                    if (rawIndexWidth < 0 || rawIndexWidth >= rawWidth || rawIndexHeight < 0 || rawIndexHeight >= rawHeight)
                        continue;
                    // so anything here happens only if there is no negativ index
                    // so we are sure, that the point is in the raw orig picture

                    if (blobData[j, i, 0] != 0)
                    {
                        // We'r with in a full pixel
                        ++pixelInPixel;

                        // calculate bcvBlob histogram
                        ++histo[origData[rawIndexHeight, rawIndexWidth, 0], 0];
                        // Histogram columns follow the Bgr order: 0 = B, 1 = G, 2 = R.
                        ++histo[origData[rawIndexHeight, rawIndexWidth, 1], 1];
                        ++histo[origData[rawIndexHeight, rawIndexWidth, 2], 2];

                        // The out crops are filled only inside the outline; pixels outside stay 0.
                        outMaskData[j, i, 0] = colorChannelData[rawIndexHeight, rawIndexWidth, 0];

                        outPicData[j, i, 0] = origData[rawIndexHeight, rawIndexWidth, 0];
                        outPicData[j, i, 1] = origData[rawIndexHeight, rawIndexWidth, 1];
                        outPicData[j, i, 2] = origData[rawIndexHeight, rawIndexWidth, 2];

                        // Example: a pixel of 100 gives +28, and one of 200 gives -72.
                        int grey = pixelBright - adaptedOrigData[rawIndexHeight, rawIndexWidth, 0];
                        volume += grey;
                    }
                    else
                    {
                        // We'r outside a full pixel
                        // so what about the rest  with in the area (≠ full pixel)
                        ++pixelOutsidePixel;

                        // calculate bcvBlob histogram
                        ++histoBackground[origData[rawIndexHeight, rawIndexWidth, 0], 0];
                        ++histoBackground[origData[rawIndexHeight, rawIndexWidth, 1], 1];
                        ++histoBackground[origData[rawIndexHeight, rawIndexWidth, 2], 2];
                    }
                }
            }

            // An outline with no pixel inside leaves area, colour and histogram fields at their
            // defaults.
            if (pixelInPixel != 0)
            {
                // Variables
                blob.PixelArea = pixelInPixel;
                blob.Volume = volume;
                blob.AverageDepth = 1.0 * volume / pixelInPixel;

                Util.ExpectationDeviation(histo, out double[] mean, out double[] dev);
                // Mean and deviation are indexed B, G, R, so they are reversed for FromArgb(r, g,
                // b).
                blob.MeanBlobRGB = Color.FromArgb((int)mean[2], (int)mean[1], (int)mean[0]);
                blob.StdDeviationBlobRGB = Color.FromArgb((int)dev[2], (int)dev[1], (int)dev[0]);

                // BBImageBlobGrey1
                blob.HistogramAverage = Util.ColorToDoubleGray(mean[2], mean[1], mean[0]);
                blob.HistogramDeviation = Util.ColorToDoubleGray(dev[2], dev[1], dev[0]);

                // Blob histogram
                blob.HistogrammValues = new float[256];
                float sum = 0f;
                for (int i = 0; i < 256; i++)
                {
                    blob.HistogrammValues[i] = (float)Util.ColorToDoubleGray(
                        histo[i, 2], // R
                        histo[i, 1], // G
                        histo[i, 0]);// B
                    sum += blob.HistogrammValues[i];
                }

                // Normalises the bins to sum to 1; when all are zero they are left unscaled.
                if (sum > 0f)
                {
                    for (int i = 0; i < 256; i++)
                    {
                        blob.HistogrammValues[i] /= sum;
                    }
                }
            }

            // Without any background pixel, MeanBackRGB keeps its earlier value.
            if (pixelOutsidePixel != 0)
            {
                Util.ExpectationDeviation(histoBackground, out double[] mean, out double[] dev);

                blob.MeanBackRGB = Color.FromArgb((int)mean[2], (int)mean[1], (int)mean[0]);
            }

            // Blob HSV
            blob.MeanBlobHSV = Util.RGB2HSV(0, blob.MeanBlobRGB);

            // backgroung HSV
            blob.MeanBackHSV = Util.RGB2HSV(0, blob.MeanBackRGB);

            // delta E
            blob.DeltaE = Util.DeltaE(blob.MeanBlobRGB, blob.MeanBackRGB);
            blobRaster.Dispose();
        }


        /// <summary>Draw</summary>
        private static void DrawFilledContour(IInputOutputArray target, VectorOfPoint points, Point offset)
        {
            using (VectorOfVectorOfPoint contours = new VectorOfVectorOfPoint(new VectorOfPoint[] { points }))
            {
                // A thickness of -1 fills the outline; the offset moves it from image coordinates
                // into rec's local frame.
                CvInvoke.DrawContours(target, contours, 0, new MCvScalar(255, 255, 255), -1, LineType.EightConnected, null, int.MaxValue, offset);
            }
        }

        #endregion

    }
}
