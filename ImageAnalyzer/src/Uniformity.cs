/*
 * Measures color uniformity over the masked area of an image. Calculate builds a 256-bin histogram
 * per channel from pixels whose mask value is nonzero, or from all pixels when there is no mask.
 * Util.ExpectationDeviation then derives the mean and deviation of each channel. These are
 * published both as colors and as single numbers weighted through Util.ColorToDoubleGray.
 */
using System;
using Common;
using Emgu.CV;
using Emgu.CV.Structure;
using Emgu.CV.CvEnum;
using System.Drawing;

namespace ImageAnalyzer
{
    public class Uniformity
    {
        private Bitmap bmpInput = null;
        private Bitmap bmpMask = null;
        private Parameter parameter = null;
        private int height;
        private int width;

        /// <summary>
        /// Both counters accumulate over repeated Calculate calls, since nothing resets them.
        /// </summary>
        public int countMaskPixel { get; private set; }
        public int countNonMaskPixel { get; private set; }
        public Color StdDeviationMaskColor { get; private set; }
        public Color MeanMaskColor { get; private set; }
        public double HistogramSD { get; private set; }
        public double HistogramAverage { get; private set; }

        public Uniformity(Bitmap bmpInput, Bitmap bmpMask, Parameter parameter = null)
        {
            this.bmpInput = bmpInput;
            this.bmpMask = bmpMask;
            this.parameter = parameter;

            if (bmpMask != null && bmpInput.Size != bmpMask.Size)
                throw new ArgumentException("bmpInput.Size != bmpMask.Size");
        }

        public void Calculate()
        {
            Image<Bgr, byte> src = new Image<Bgr, byte>(bmpInput);
            Image<Bgr, byte> mask = bmpMask != null ? new Image<Bgr, byte>(bmpMask) : null;
            width = src.Width;
            height = src.Height;

            byte[,,] srcData = src.Data;
            byte[,,] maskData = mask?.Data;
            double[,] histogramList = new double[256, 3];

            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    // Only channel 0 of the mask is tested, although the mask is loaded as a BGR
                    // image.
                    if (maskData == null || maskData[y, x, 0] != 0)
                    {
                        countMaskPixel++;

                        // Byte values index the bins directly, so every value 0..255 has a slot;
                        // column c counts channel c.
                        histogramList[srcData[y, x, 0], 0] += 1;
                        histogramList[srcData[y, x, 1], 1] += 1;
                        histogramList[srcData[y, x, 2], 2] += 1;
                    }
                    else
                    {
                        countNonMaskPixel++;
                    }
                }
            }

            // With no pixel inside the mask, the result properties keep their previous or default
            // values.
            if (countMaskPixel != 0)
            {
                double[] averageList;
                double[] deviationList;

                Util.ExpectationDeviation(histogramList, out averageList, out deviationList);

                this.HistogramAverage = Util.ColorToDoubleGray(averageList[(int)ColorChannel.R],
                    averageList[(int)ColorChannel.G], averageList[(int)ColorChannel.B]);
                this.HistogramSD = Util.ColorToDoubleGray(deviationList[(int)ColorChannel.R],
                    deviationList[(int)ColorChannel.G], deviationList[(int)ColorChannel.B]);
                // Casting truncates, so a mean of 127.9 becomes 127 in MeanMaskColor, while
                // HistogramAverage keeps the fraction.
                this.MeanMaskColor = Color.FromArgb((int)averageList[(int)ColorChannel.R],
                    (int)averageList[(int)ColorChannel.G], (int)averageList[(int)ColorChannel.B]);
                this.StdDeviationMaskColor = Color.FromArgb((int)deviationList[(int)ColorChannel.R],
                    (int)deviationList[(int)ColorChannel.G], (int)deviationList[(int)ColorChannel.B]);
            }
        }
    }
}
