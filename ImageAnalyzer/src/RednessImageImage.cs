/*
 * Measures the average red value of an image, optionally limited by a mask, and renders the red
 * channel as gray. Calculate converts the input to an HSV-style image, takes the channel chosen by
 * the parameter, and zeroes it wherever the mask is black. Every pixel whose channel value is
 * still nonzero is counted: its red value is summed and copied into B and G of a copy of the
 * input. ApplyMask also tallies masked and unmasked pixels.
 */
using Common;
using Emgu.CV;
using Emgu.CV.CvEnum;
using Emgu.CV.Structure;
using System;
using System.Drawing;
using System.Text;

namespace ImageAnalyzer
{
    public class RednessImageImage
    {
        private Bitmap bmpInput = null;
        private Bitmap bmpMask = null;
        private Parameter parameter = null;

        /// <summary>
        /// Both counters only grow; nothing resets them, so repeated Calculate calls add to the
        /// earlier totals.
        /// </summary>
        public int countMaskPixel { get; private set; }
        public int countNonMaskPixel { get; private set; }
        public int averageRedness { get; set; }

        public RednessImageImage(Parameter parameter, Bitmap bmpInput, Bitmap bmpMask)
        {
            this.bmpInput = bmpInput;
            this.bmpMask = bmpMask;
            this.parameter = parameter;

            // The mask is optional, but when one is given it must match the input size.
            if (bmpMask != null && bmpInput.Size != bmpMask.Size)
                throw new ArgumentException("bmpInput.Size != bmpMask.Size");
        }

        public void Calculate(out Bitmap bmpOut)
        {
            Image<Bgr, byte> src = new Image<Bgr, byte>(bmpInput);
            Image<Bgr, byte> redImage = new Image<Bgr, byte>(bmpInput);
            Image<Bgr, byte> hsvImage = CalcHsvImage(src);
            Image<Gray, byte> grayImage_v = Util.ContertToGray<byte>(hsvImage, parameter.ColorChannel);

            if (bmpMask != null)
                using (Image<Gray, byte> mask = new Image<Gray, byte>(bmpMask))
                {
                    this.ApplyMask(grayImage_v, mask);
                }
            
            byte[,,] srcData = src.Data;
            byte[,,] vData = grayImage_v.Data;
            byte[,,] redData = redImage.Data;

            int rows = src.Rows;
            int cols = src.Cols;

            long sumVal = 0;
            int count = 0;

            Image<Gray, byte> grayImage = src.Convert<Gray, byte>();

            for (int i = 0; i < rows; ++i)
            {
                for (int j = 0; j < cols; ++j)
                {
                    // Pixels whose channel value is 0, including every pixel removed by the mask,
                    // are neither summed nor recolored, so in bmpOut they keep their original
                    // color.
                    if (vData[i, j, 0] == 0)
                        continue;

                    sumVal += srcData[i, j, (int)ColorChannel.R];
                    count++;

                    redData[i, j, (int)ColorChannel.B] = redData[i, j, (int)ColorChannel.G] = redData[i, j, (int)ColorChannel.R];
                }
            }
            
            bmpOut = redImage.ToBitmap();

            // Uses integer division: red values 200, 100 and 51 give 351 / 3 = 117. With no
            // counted pixel, averageRedness keeps its earlier value.
            if(count != 0)
                averageRedness = (int)(sumVal / count);

            src.Dispose();
            redImage.Dispose();
            hsvImage.Dispose();
        }

        /// <summary>
        /// Shade-corrects the parameter's channel, then sets to 255 each pixel at or below its
        /// local mean minus ThresholdOffset. The block size 1 + 2 * ThresholdKernelSize is always
        /// odd, so 5 gives 11. The caller owns both returned images.
        /// </summary>
        private static Image<Gray, byte> ApplyImageFilters(Parameter parameter, Image<Bgr, byte> src, out Image<Gray, byte> shadeCorrectedGray)
        {
            int width = src.Width;
            int height = src.Height;

            shadeCorrectedGray = Util.ShadeCorrection(src, parameter.ColorChannel, parameter.ShadeCorrectionKernelSize, 128, parameter.BlurKernelSize);
            Image<Gray, byte> mask = shadeCorrectedGray.ThresholdAdaptive(
                new Gray(255),
                AdaptiveThresholdType.MeanC,
                ThresholdType.BinaryInv,
                1 + 2 * parameter.ThresholdKernelSize,
                new Gray(parameter.ThresholdOffset));

            return mask;
        }

        private void ApplyMask(Image<Gray, byte> binary, Image<Gray, byte> mask)
        {
            int rows = binary.Rows;
            int cols = binary.Cols;
            byte[,,] maskData = mask.Data;
            byte[,,] binaryData = binary.Data;

            for (int i = 0; i < rows; ++i)
                for (int j = 0; j < cols; ++j)
                {
                    // Only channel 0 of the mask is tested; any nonzero value keeps the pixel.
                    if (maskData[i, j, 0] == 0)
                    {
                        binaryData[i, j, 0] = 0;
                        countNonMaskPixel++;
                    }
                    else
                    {
                        countMaskPixel++;
                    }
                }
        }

        /// <summary>
        /// Converts pixel by pixel with Util.RGB2HSV, building each Color from the B, G, R layout
        /// and storing its B, G, R back into channels 0, 1, 2. The caller disposes the result.
        /// </summary>
        private Image<Bgr, byte> CalcHsvImage(Image<Bgr, byte> src)
        {
            int width = src.Width;
            int height = src.Height;
            byte[,,] srcData = src.Data;
            Image<Bgr, byte> hsvImage = new Image<Bgr, byte>(new Size(width, height));
            byte[,,] dstData = hsvImage.Data;

            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    Color hsvColor = Util.RGB2HSV(128, Color.FromArgb(srcData[y, x, (int)ColorChannel.R], srcData[y, x, (int)ColorChannel.G], srcData[y, x, (int)ColorChannel.B]));
                    dstData[y, x, 0] = hsvColor.B;
                    dstData[y, x, 1] = hsvColor.G;
                    dstData[y, x, 2] = hsvColor.R;
                }
            }

            return hsvImage;
        }
    }
}
