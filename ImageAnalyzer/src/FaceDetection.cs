/*
 * Turns per-pixel redness and brownness maps into color images and offers helpers for four 10x10
 * squares laid side by side along the top edge at x = 0, 10, 20 and 30. FillRednessAndBrownColors
 * reads the first channel of two gray maps and writes matching BGR images. Calculate sets the
 * OpenCL mode and wraps the input bitmap. FindMinMax finds the value range of three planar channel
 * arrays, using Contains to leave out the red, green and blue squares.
 */
using System.Collections.Generic;
using Emgu.CV;
using Emgu.CV.Structure;
using Emgu.CV.CvEnum;
using Common;
using System.Drawing;
using Emgu.CV.Util;

namespace ImageAnalyzer
{
    public class FaceDetection
    {
        private bool DebugOutput;
        /// <summary>
        /// FindMinMax skips pixels in the red, green and blue squares; the white square at x = 30
        /// is not excluded there.
        /// </summary>
        private Rectangle rectRed = new Rectangle(0, 0, 10, 10);
        private Rectangle rectGreen = new Rectangle(10, 0, 10, 10);
        private Rectangle rectBlue = new Rectangle(20, 0, 10, 10);
        private Rectangle rectWhite = new Rectangle(30, 0, 10, 10);

        /// <summary>
        /// Upper value passed to both interpolations in FillRednessAndBrownColors.
        /// </summary>
        private int hiVal = 255;

        public FaceDetection(bool DebugOutput)
        {
            this.DebugOutput = DebugOutput;
        }

        public Bitmap Calculate(Bitmap bmpInput)
        {
            // CvInvoke.UseOpenCL is a process-wide Emgu CV setting, so this choice also applies to
            // any later CvInvoke work elsewhere.
            if (CvInvoke.HaveOpenCLCompatibleGpuDevice)
                CvInvoke.UseOpenCL = true;
            else
                CvInvoke.UseOpenCL = false;

            Image<Bgr, byte> src = new Image<Bgr, byte>(bmpInput);
            List<Rectangle> redness = new List<Rectangle>();

            return null;
        }

        private byte ColorCheckBox(Image<Gray, byte> image, Rectangle rect, int channel)
        {
            // Returns the byte at the rectangle's top-left corner, indexed as [row, column,
            // channel].
            return image.Data[rect.Y, rect.X, channel];
        }

        /// <summary>
        /// Loop bounds come from bgrBrown, so the other three images must be at least that large.
        /// Each output pixel depends only on the gray value at the same position.
        /// </summary>
        public void FillRednessAndBrownColors(Image<Gray, byte> grayBrown, Image<Bgr, byte> bgrBrown,
            Image<Gray, byte> grayRed, Image<Bgr, byte> bgrRed)
        {
            // Target brown is R 146, G 58, B 20; the channels below are written in B, G, R order
            // to match the Bgr layout.
            Color color = Color.FromArgb(146, 58, 20);
            int width = bgrBrown.Width, height = bgrBrown.Height;
            byte[,,] deBrown = grayBrown.Data;
            byte[,,] deRed = grayRed.Data;
            byte[,,] srcDataBrown = bgrBrown.Data;
            byte[,,] srcDataRed = bgrRed.Data;

            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    // Only channel 0 of the gray maps is read. The red output keeps R at 255 and
                    // puts the value in B and G, so 0 shows pure red and 255 shows white.
                    int redness = deRed[y, x, 0];
                    int bias = 255;
                    // Clamping to 0..255 before the byte cast keeps out-of-range results from
                    // wrapping around.
                    redness = Util.Clamp((int)Util.LinearInterpolation(0.0f, 0.0f, bias, hiVal, redness), 0, 255);
                    srcDataRed[y, x, 0] = (byte)redness;
                    srcDataRed[y, x, 1] = (byte)redness;
                    srcDataRed[y, x, 2] = 255;

                    var brownValue = (int)deBrown[y, x, 0];
                    srcDataBrown[y, x, 0] = (byte)Util.Clamp((int)Util.LinearInterpolation(0f, hiVal, 255f, color.B, brownValue), 0, 255);
                    srcDataBrown[y, x, 1] = (byte)Util.Clamp((int)Util.LinearInterpolation(0f, hiVal, 255f, color.G, brownValue), 0, 255);
                    srcDataBrown[y, x, 2] = (byte)Util.Clamp((int)Util.LinearInterpolation(0f, hiVal, 255f, color.R, brownValue), 0, 255);
                }
            }
        }

        /// <summary>
        /// srcData is indexed [row, column], so j runs over columns and i over rows. rect must lie
        /// inside the image.
        /// </summary>
        private void FillColorCheckBox(byte[,,] srcData, Rectangle rect, Color color)
        {
            for (int j = rect.X; j < rect.X + rect.Width; j++)
            {
                for (int i = rect.Y; i < rect.Y + rect.Height; i++)
                {
                    srcData[i, j, 0] = color.B;
                    srcData[i, j, 1] = color.G;
                    srcData[i, j, 2] = color.R;
                }
            }
        }

        private bool Contains(Rectangle rect, int x, int y)
        {
            // Bounds are half-open: rectRed (0, 0, 10, 10) holds x and y 0..9, so x = 10 falls in
            // rectGreen instead.
            return rect.X <= x && x < rect.X + rect.Width && rect.Y <= y && y < rect.Y + rect.Height;
        }

        /// <summary>
        /// demix holds three planar channels stored row-major, so pixel (j, i) sits at index i *
        /// width + j, and each array needs width * height entries.
        /// </summary>
        private void FindMinMax(float[][] demix, int width, int height,
            out float min1, out float min2, out float min3,
            out float max1, out float max2, out float max3
            )
        {
            // If every pixel lies in the skipped squares, as in a 30x10 image, the mins stay at
            // float.MaxValue and the maxes at float.MinValue.
            min1 = min2 = min3 = float.MaxValue;
            max1 = max2 = max3 = float.MinValue;

            for (int i = 0; i < height; ++i)
                for (int j = 0; j < width; ++j)
                {
                    if (Contains(rectRed, j, i) || Contains(rectGreen, j, i) || Contains(rectBlue, j, i))
                        continue;

                    var val0 = demix[0][i * width + j];
                    var val1 = demix[1][i * width + j];
                    var val2 = demix[2][i * width + j];

                    if (val0 < min1)
                        min1 = val0;
                    if (val0 > max1)
                        max1 = val0;
                    if (val1 < min2)
                        min2 = val1;
                    if (val1 > max2)
                        max2 = val1;
                    if (val2 < min3)
                        min3 = val2;
                    if (val2 > max3)
                        max3 = val2;
                }
        }

        private class ImgData
        {
            public Image<Gray, byte> image;
            public double[,] histogram;
            public double stdDeviation;
        }
    }
}
