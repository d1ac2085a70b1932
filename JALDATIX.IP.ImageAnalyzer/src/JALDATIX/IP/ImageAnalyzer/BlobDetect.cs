/*
 * Finds and measures blobs in a bitmap, with an optional same-size mask. Calculate shade-corrects
 * and thresholds the image into a binary map and zeroes it outside the mask. It then traces
 * contours and measures each one with BlobMeasurer. Blobs that pass the enabled area, delta-E,
 * eccentricity and circularity filters go into BlobList. DrawContours only works after Calculate
 * has filled BlobList, and it draws the outlines onto a copy of the input. Two size-derived
 * thresholds are static fields, so every instance shares the values set by the most recent
 * constructor.
 */
namespace JALDATIX.IP.ImageAnalyzer
{
    using ImageMetrics;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using Messages;
    using Emgu.CV;
    using Emgu.CV.CvEnum;
    using Emgu.CV.Structure;
    using Emgu.CV.Util;

    public class BlobDetect
    {
        #region fields and properties

        /// <summary>
        /// mask may be null, in which case no masking is done; when it is set, the constructor
        /// guarantees it has the same size as input.
        /// </summary>
        Bitmap input, mask;
        AnalysisParams parameter;

        public List<Blob> BlobList { get; private set; }
        public Bitmap BmpOutPut => input;

        /// <summary>
        /// Static: each constructor call overwrites it for all instances. For a 3456x2592 input it
        /// is 1E-5 * 8,957,952 ≈ 89.6, so contours with a smaller area are drawn with the second
        /// pen.
        /// </summary>
        static double blobAreaLow;
        public double BlobAreaSmallBigThreshold => blobAreaLow;
        /// <summary>
        /// For a 3456x2592 input this is 0.05 * sqrt(3.0E-7 * 8,957,952) ≈ 0.082. ShadeCorrection
        /// halves it and truncates it to get an erosion count, which is 0 here.
        /// </summary>
        static double blobSizePixel;

        const int _maxWidth = 3456;
        const int _maxHeight = 2592;

        /// <summary>
        /// Both counts are incremented only inside SetMask, so they stay 0 when no mask is given
        /// and accumulate over repeated Calculate calls.
        /// </summary>
        public int countMaskPixel { get; private set; }
        public int countNonMaskPixel { get; private set; }

        #endregion

        public BlobDetect(AnalysisParams parameter, Bitmap bmpInput, Bitmap bmpMask)
        {
            input = bmpInput;
            mask = bmpMask;
            this.parameter = parameter;
            if (bmpMask != null)
            {
                if (bmpInput.Size != bmpMask.Size)
                {
                    // Masking indexes the binary image and the mask pixel by pixel, so mismatched
                    // sizes are rejected up front.
                    throw new ArgumentException(Strings.GetFirstString());
                }
            }

            // 1e-5 ≙ 10µm²= 10µm x 1µm
            blobAreaLow = 1E-5 * bmpInput.Height * bmpInput.Width;
            blobSizePixel = 0.05 * Math.Sqrt(3.0E-7 * bmpInput.Height * bmpInput.Width);
        }


        #region main functions/sub functions

        /// <summary>Discribing blobs within a picture</summary>
        /// <param name="orig">orig image</param>
        public void Calculate(Bitmap orig = null)
        {
            // Builds a binary blob map and a shade-corrected grey image, optionally masks the map,
            // then hands both to BlobDetector; all intermediate images are disposed afterwards.
            Image<Bgr, byte> bgrInputImage;
            Image<Gray, byte> shadeCorrectedImage, dilated;

            // shade correction
            if (orig != null)
            {
                // shade correction is calculated from the orginal picture
                bgrInputImage = orig.ToImage<Bgr, byte>();
                // With orig given, colour statistics come from orig, while the binary map and the
                // shade-corrected image come from the grey version of input.
                Image<Gray, byte> ciImageGrey = input.ToImage<Gray, byte>();
                // Only its shadeCorrectedImage output is used, and the next call overwrites it, so
                // that earlier image is disposed first.
                ShadeCorrection(parameter, bgrInputImage, out shadeCorrectedImage).Dispose();
                shadeCorrectedImage.Dispose();
                // The grey overload does not erode, so the result is eroded 3 times and then
                // dilated 2 times to drop small specks before contour tracing.
                dilated = ShadeCorrection(parameter, ciImageGrey, out shadeCorrectedImage);
                dilated._Erode(3);
                dilated._Dilate(2);
                ciImageGrey.Dispose();
            }
            else
            {
                // shade correction is calculated from the input picture
                bgrInputImage = input.ToImage<Bgr, byte>();
                dilated = ShadeCorrection(parameter, bgrInputImage, out shadeCorrectedImage);
            }

            // cut out background to calculate bcvBlob details
            if (mask != null)
            {
                using (Image<Gray, byte> cImageMask = mask.ToImage<Gray, byte>())
                {
                    // Pixels outside the mask are set to 0 in the binary map, so FindContours
                    // never starts a contour there.
                    SetMask(dilated, cImageMask);
                }
            }

            BlobList = BlobDetector(parameter, bgrInputImage, dilated, shadeCorrectedImage);

            shadeCorrectedImage.Dispose();
            bgrInputImage.Dispose();
            dilated.Dispose();

            shadeCorrectedImage = null;
            bgrInputImage = null;
            dilated = null;
        }


        /// <summary>Draw BlobList</summary>
        /// <param name="LineSize">Overall contoure line size</param>
        /// <param name="color">Color of normal size blobs</param>
        public Bitmap DrawContours(float LineSize, Color color)
        {
            // Uses a single pen for every blob, with no small/large split.
            return DrawContoursWork(LineSize, color);
        }

        /// <summary>Draw BlobList</summary>
        /// <param name="LineSize">Overall contoure line size</param>
        /// <param name="color">Color of normal size blobs</param>
        /// <param name="lineSize2">Overall contoure line size</param>
        /// <param name="color2">Color of small size blobs</param>
        public Bitmap DrawContours(float LineSize, Color color, float lineSize2, Color color2)
        {
            return DrawContoursWork(LineSize, color, lineSize2, color2);
        }

        private Bitmap DrawContoursWork(float size)
        {
            if ((input == null) || (BlobList == null))
            {
                throw new Exception();
            }

            Image<Bgr, byte> dest = input.ToImage<Bgr, byte>();

            // count BlobLis.Count elements
            VectorOfVectorOfPoint points = new VectorOfVectorOfPoint();
            for (int i = 0; i < BlobList.Count; i++)
            {
                VectorOfPoint d = new VectorOfPoint(BlobList[i].Contour);

                // for each blob construct a VectorOfPoint (which stores all Contours), and VectorOfPoint is used to draw the contour.
                points.Push(d);
                d.Dispose();
            }

            // Then, draw it on the dest image (where we push the blobs on)
            CvInvoke.DrawContours(dest, points, -1, new MCvScalar(0, 255, 255), (int)size);
            points.Dispose();

            // Speicher aufräumen
            Bitmap destBmp = dest.ToBitmap();
            dest.Dispose();

            dest = null;
            return destBmp;
        }

        /// <summary>
        /// Draws onto new Bitmap(input), so input itself stays unchanged; it throws a plain
        /// Exception if Calculate has not yet set BlobList.
        /// </summary>
        private Bitmap DrawContoursWork(float size, Color color)
        {
            if ((input == null) || (BlobList == null))
            {
                throw new Exception();
            }

            // Make a copy of the bitmap
            Bitmap bmpDest = new Bitmap(input);

            using (Graphics gr = Graphics.FromImage(bmpDest))
            {
                using (Pen pen = new Pen(color, size))
                {
                    for (int i = 0; i < BlobList.Count; i++)
                    {
                        Blob b = BlobList[i];

                        using (GraphicsPath _draw = new GraphicsPath())
                        {
                            // Contour is filled by ApplyContour, which BlobDetector calls for each
                            // blob it keeps, so every listed blob has points here; CloseFigure
                            // joins the last point back to the first.
                            _draw.AddLines(b.Contour);
                            _draw.CloseFigure();
                            gr.DrawPath(pen, _draw);
                        }
                    }
                }
            }

            // Result
            return bmpDest;
        }

        private Bitmap DrawContoursWork(float size, Color color, float size2, Color color2)
        {
            if ((input == null) || (BlobList == null))
            {
                throw new Exception();
            }

            // Make a copy of the bitmap
            Bitmap bmpDest = new Bitmap(input);

            using (Graphics gr = Graphics.FromImage(bmpDest))
            {
                using (Pen pen = new Pen(color, size))
                {
                    using (Pen pen2 = new Pen(color2, size2))
                    {
                        for (int i = 0; i < BlobList.Count; i++)
                        {
                            Blob b = BlobList[i];
                            using (GraphicsPath _draw = new GraphicsPath())
                            {
                                _draw.AddLines(b.Contour);
                                _draw.CloseFigure();

                                // Uses the static blobAreaLow from the latest constructor; a blob
                                // with exactly that area counts as normal size.
                                if (b.Area < blobAreaLow)
                                {
                                    gr.DrawPath(pen2, _draw);
                                }
                                else
                                {
                                    gr.DrawPath(pen, _draw);
                                }
                            }
                        }
                    }
                }
            }

            // Result
            return bmpDest;
        }

        /// <summary>Discribing blobs within a picture</summary>
        private static List<Blob> BlobDetector(AnalysisParams _parameter, Image<Bgr, byte> _srcBGR, Image<Gray, byte> _binary, Image<Gray, byte> _shadeCorrected)
        {
            // Convert a Bgr to Gray image
            Image<Gray, byte> grayChannel = Util.ContertToGray(_srcBGR, (Common.ColorChannel)_parameter.ColorChannel);

            VectorOfVectorOfPoint contours = new VectorOfVectorOfPoint();

            // find contours
            CvInvoke.FindContours(_binary, contours, null, RetrType.List, ChainApproxMethod.ChainApproxSimple);

            // create Container to store all Blobs
            List<Blob> _listBlob = new List<Blob>();

            for (int i = 0; i < contours.Size; i++)
            {
                // The indexer returns a wrapper that is disposed at the end of each iteration,
                // whether or not the blob is kept.
                VectorOfPoint c = contours[i];

                // Area filter
                BlobMeasurer measurer = new BlobMeasurer(c);
                // Only area, perimeter and circularity are computed before the first filter, so
                // blobs that fail the cheap area test skip moments and pixel statistics.
                measurer.ComputeShapeMetrics();

                // Bounds are inclusive; with AreaCheck false every contour passes.
                if (!_parameter.AreaCheck || (_parameter.AreaMin <= measurer.GetCurrentBlob().Area && measurer.GetCurrentBlob().Area <= _parameter.AreaMax))
                {
                    // So the area size is OK
                    measurer.ComputeMoments();
                    // The grey channel becomes the per-blob crop in blobGray, and the
                    // shade-corrected image drives the volume sum. DeltaE is computed here, so it
                    // must run before the delta-E filter.
                    measurer.ExtractBlobStatistics(_srcBGR, grayChannel, _shadeCorrected, out Image<Gray, byte> blobGray, out Image<Bgr, byte> blobColor);

                    // Eccentricity keeps its default when the moment denominator is 0, and
                    // circularity keeps its default when the perimeter is 0; the range checks then
                    // test those defaults.
                    if (!_parameter.DeltaECheck || (_parameter.DeltaEMin <= measurer.GetCurrentBlob().DeltaE && measurer.GetCurrentBlob().DeltaE <= _parameter.DeltaEMax))
                    {
                        if (!_parameter.EccentricityCheck || (_parameter.EccentricityMin <= measurer.GetCurrentBlob().Eccentricity && measurer.GetCurrentBlob().Eccentricity <= _parameter.EccentricityMax))
                        {
                            if (!_parameter.CircularityCheck || (_parameter.CircularityMin <= measurer.GetCurrentBlob().Circularity && measurer.GetCurrentBlob().Circularity <= _parameter.CircularityMax))
                            {
                                // all filters ok
                                if (_parameter.SaveBitmap)
                                {
                                    // The bitmaps are copies, so disposing blobGray and blobColor
                                    // below does not affect them.
                                    measurer.SetBitmaps(blobGray.ToBitmap(), blobColor.ToBitmap());
                                }

                                // calc Blob details based on bitmap
                                measurer.ComputeMaskMoments(blobGray);
                                // The contour points are copied into the blob only for accepted
                                // blobs, just before it is added.
                                measurer.ApplyContour();

                                _listBlob.Add(measurer.GetCurrentBlob());
                            }
                        }
                    }

                    // Both crops are disposed on every path once the area test has passed, so only
                    // the copies made by SetBitmaps survive.
                    blobGray.Dispose();
                    blobGray = null;

                    blobColor.Dispose();
                    blobColor = null;
                }

                c.Dispose();
            }

            grayChannel.Dispose();
            grayChannel = null;

            contours.Dispose();
            contours = null;

            return _listBlob;
        }

        /// <summary>Image editing for detecting blobs</summary>
        /// <param name="parameter">A analysis parameter</param>
        /// <param name="image">Source Image</param>
        /// <param name="currentCustomBlurMask">Shade corrected Image which could have a mask on it.</param>
        private static Image<Gray, byte> ShadeCorrection(AnalysisParams parameter, Image<Bgr, byte> image, out Image<Gray, byte> currentCustomBlurMask)
        {
            // 127 is passed as the offset, matching the grey overload, where it is the bias added
            // after background subtraction.
            currentCustomBlurMask = Util.ShadeCorrection(image,
                (Common.ColorChannel)parameter.ColorChannel, (Common.ColorChannel)parameter.SecondColorChannel,
                parameter.ShadeCorrectionKernelSize,
                127,
                parameter.BlurKernelSize);

            // Threshold
            Image<Gray, byte> thres ;
            // With MeanC, a pixel becomes 255 when it is above the mean of its block minus
            // ThresholdOffset. The block size 1 + 2k is always odd, so k=5 gives an 11x11 block.
            thres = currentCustomBlurMask.ThresholdAdaptive(new Gray(255),
               AdaptiveThresholdType.MeanC, ThresholdType.Binary,
               1 + 2 * parameter.ThresholdKernelSize, new Gray(parameter.ThresholdOffset));

            // for slightly better separation of close (touching) blobs
            int ery = (int)(blobSizePixel / 2);

            // Erode with blur mask
            thres._Erode(ery);
            return thres;
        }

        /// <summary>
        /// Removes slow shading by subtracting a box blur from a Gaussian-smoothed copy and adding
        /// 127, with saturation to 0..255. For example, a Gaussian value of 140 over a local mean
        /// of 100 gives 167, and flat areas settle near 127.
        /// </summary>
        private static Image<Gray, byte> ShadeCorrection(AnalysisParams parameter, Image<Gray, byte> image, out Image<Gray, byte> currentCustomBlurMask)
        {
            // get width of the picture
            int width = image.Width; // image.CvSize.Width

            // get height of the picture
            int height = image.Height; // image.CvSize.Height

            // Subtract background
            Image<Gray, byte> smoothedGaussian = image.SmoothGaussian(1 + (2 * parameter.BlurKernelSize));
            Image<Gray, byte> smoothedBlur = smoothedGaussian.SmoothBlur(parameter.ShadeCorrectionKernelSize, parameter.ShadeCorrectionKernelSize, true);
            currentCustomBlurMask = new Image<Gray, byte>(width, height);
            // The weights 1 and -1 with a bias of 127 keep negative differences representable in a
            // byte image.
            CvInvoke.AddWeighted(smoothedGaussian, 1, smoothedBlur, -1, 127, currentCustomBlurMask);

            // Threshold
            Image<Gray, byte> thres = currentCustomBlurMask.ThresholdAdaptive(new Gray(255),
                AdaptiveThresholdType.MeanC, ThresholdType.Binary,
                1 + (2 * parameter.ThresholdKernelSize), new Gray(parameter.ThresholdOffset));

            smoothedGaussian.Dispose();
            smoothedBlur.Dispose();

            return thres;
        }

        /// <param name="image">matrix</param>
        /// <param name="maskImage">mask</param>
        private void SetMask(Image<Gray, byte> image, Image<Gray, byte> maskImage)
        {
            // Assumes maskImage matches image in size; the constructor's size check and deriving
            // the binary map from input ensure this.
            int rows = image.Rows;
            int cols = image.Cols;

            byte[,,] MaskData = maskImage.Data;
            byte[,,] data = image.Data;

            for (int r = 0; r < rows; r++) // row
            {
                for (int c = 0; c < cols; c++) // column
                {
                    // delete pixel outside mask
                    if (MaskData[r, c, 0] == 0)
                    {
                        data[r, c, 0] = 0;
                        ++countNonMaskPixel;
                        continue;
                    }
                    else
                    {
                        ++countMaskPixel;
                    }
                }
            }
        }

        #endregion

    }
}
