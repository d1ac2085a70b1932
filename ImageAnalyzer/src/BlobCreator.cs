/*
 * Measures one contour into a Blob: the constructor stores the contour and copies its points into
 * the blob, Area_Perimeter_Circularity fills the geometric fields, and the colour method fills a
 * mask inside the bounding rectangle and sorts every pixel into an inside or background histogram
 * while summing depth. Both methods write only into the shared blob field, so they can run in
 * either order.
 */
using System;
using System.Drawing;

using Emgu.CV;
using Emgu.CV.CvEnum;
using Emgu.CV.Structure;
using Emgu.CV.Util;

namespace ImageAnalyzer
{
    /// <summary> Measures one contour into a <see cref="Blob"/>. </summary>
    internal class BlobCreator
    {
        /// <summary>
        /// Kept for the measuring calls; blob.Contour holds a separate array of its points.
        /// </summary>
        private readonly VectorOfPoint contour;

        /// <summary> the blob that every step writes into </summary>
        public Blob blob = new Blob();

        public BlobCreator(VectorOfPoint contour)
        {
            this.contour = contour;
            blob.Contour = contour.ToArray();
        }

        /// <summary> Area, perimeter (closed curve) and circularity 4*pi*Area/Perimeter² </summary>
        public void Area_Perimeter_Circularity()
        {
            // oriented false gives an unsigned area whatever the point order.
            blob.Area = CvInvoke.ContourArea(contour, false);
            // closed true adds the segment from the last point back to the first.
            blob.Perimeter = CvInvoke.ArcLength(contour, true);
            // A zero perimeter leaves Circularity at its default; a circle of radius 10 gives
            // 314.16 * 4π / 62.83² = 1.
            if (blob.Perimeter != 0)
                blob.Circularity = 4 * Math.PI * blob.Area / (blob.Perimeter * blob.Perimeter);
        }

        /// <summary>
        /// Mean and deviation of the colours inside the contour, mean of the background of its
        /// bounding rectangle, their delta E, and the depth: the sum of (128 - depth value) over
        /// the pixels inside, its average and the pixel count.
        /// </summary>
        public void ColorMeanDev_DeltaE_Depth_Volume_PixelArea(Image<Bgr, byte> orig, Image<Gray, byte> depth)
        {
            Rectangle rec = blob.BoundingRectangle = CvInvoke.BoundingRectangle(contour);
            double[,] histo = new double[256, 3];
            double[,] histoBackground = new double[256, 3];
            int pixelIn = 0, pixelOut = 0, volume = 0;

            using (Image<Gray, byte> raster = new Image<Gray, byte>(rec.Width, rec.Height))
            using (VectorOfVectorOfPoint contours = new VectorOfVectorOfPoint(new VectorOfPoint[] { contour }))
            {
                // Thickness -1 fills the interior with 255, and the offset moves the contour into
                // the raster, so a point (105, 40) with the rectangle at (100, 30) lands at (5,
                // 10).
                CvInvoke.DrawContours(raster, contours, 0, new MCvScalar(255, 255, 255), -1, LineType.EightConnected, null, int.MaxValue, new Point(-rec.X, -rec.Y));
                byte[,,] origData = orig.Data, depthData = depth.Data, rasterData = raster.Data;
                for (int j = 0; j < rec.Height; j++)
                {
                    for (int i = 0; i < rec.Width; i++)
                    {
                        int y = j + rec.Y, x = i + rec.X;
                        // Rectangle pixels outside the source image are skipped and counted in
                        // neither total.
                        if (x < 0 || x >= orig.Width || y < 0 || y >= orig.Height)
                            continue;
                        bool inside = rasterData[j, i, 0] != 0;
                        double[,] target = inside ? histo : histoBackground;
                        for (int c = 0; c < 3; c++)
                            ++target[origData[y, x, c], c];
                        if (inside)
                        {
                            ++pixelIn;
                            // A depth of 128 adds nothing: 100 adds 28 and 200 subtracts 72, so
                            // Volume can be negative.
                            volume += 128 - depthData[y, x, 0];
                        }
                        else
                            ++pixelOut;
                    }
                }
            }

            // With no inside pixels the inside fields keep their previous values.
            if (pixelIn != 0)
            {
                blob.PixelArea = pixelIn;
                blob.Volume = volume;
                blob.AverageDepth = 1.0 * volume / pixelIn;
                Util.ExpectationDeviation(histo, out double[] mean, out double[] dev);
                // Column 2 is red, so the channels are reversed for Color.
                blob.MeanBlobRGB = Color.FromArgb((int)mean[2], (int)mean[1], (int)mean[0]);
                blob.StdDeviationBlobRGB = Color.FromArgb((int)dev[2], (int)dev[1], (int)dev[0]);
            }
            if (pixelOut != 0)
            {
                Util.ExpectationDeviation(histoBackground, out double[] mean, out double[] dev);
                blob.MeanBackRGB = Color.FromArgb((int)mean[2], (int)mean[1], (int)mean[0]);
            }
            // DeltaE is computed even when either mean was skipped, from whatever colours the blob
            // holds.
            blob.DeltaE = Util.DeltaE(blob.MeanBlobRGB, blob.MeanBackRGB);
        }
    }
}
