/*
 * Separates an image into independent color components and renders two of them as a red-tinted and
 * a brown-tinted picture. Calculate paints four reference patches into the top-left corner and
 * runs independent component analysis on the normalized channel planes. It rescales each component
 * to bytes, drops the component whose histogram spreads widest, adds inverted copies of the other
 * two, and keeps the two with the highest value at the white patch. FillRednessAndBrownColors then
 * colors those two gray images. The patch rectangles are fields shared by painting, range search
 * and the final ranking.
 */
using System;
using System.Drawing;
using System.Linq;
using Emgu.CV;
using Emgu.CV.Structure;
using System.Collections.Generic;
using Accord.Math;
using Accord.Statistics.Analysis;

namespace ImageAnalyzer
{
    public class Redness
    {
        private class ImgData
        {
            public Image<Gray, byte> image;
            public double[,] histogram;
            public double stdDeviation;
        }

        private bool DebugOutput;
        /// <summary>
        /// The four 10 x 10 patches sit side by side along the top edge, covering x 0 to 39 and y 0
        /// to 9. The input must therefore be at least 40 pixels wide and 10 high, or painting
        /// indexes out of range.
        /// </summary>
        private Rectangle rectRed = new Rectangle(0, 0, 10, 10);
        private Rectangle rectGreen = new Rectangle(10, 0, 10, 10);
        private Rectangle rectBlue = new Rectangle(20, 0, 10, 10);
        private Rectangle rectWhite = new Rectangle(30, 0, 10, 10);
        private int hiVal = 255;

        public Redness(bool DebugOutput)
        {
            this.DebugOutput = DebugOutput;
        }

        public RednessResult Calculate(Bitmap bmpInput)
        {
            Image<Bgr, byte> srcImage = new Image<Bgr, byte>(bmpInput);
            byte[, ,] srcData = srcImage.Data;

            int width = srcImage.Width;
            int height = srcImage.Height;

            // The patches overwrite image data with known colors, so after separation their pixels
            // show how each component responds to pure red, green, blue and white. Only the white
            // patch is read later.
            FillColorCheckBox(srcData, rectRed, Color.FromArgb(255, 0, 0));
            FillColorCheckBox(srcData, rectGreen, Color.FromArgb(0, 255, 0));
            FillColorCheckBox(srcData, rectBlue, Color.FromArgb(0, 0, 255));
            FillColorCheckBox(srcData, rectWhite, Color.FromArgb(255, 255, 255));

            float[][] redness = new float[3][];
            redness[0] = new float[width * height];
            redness[1] = new float[width * height];
            redness[2] = new float[width * height];
            for (int y = 0; y < height; ++y)
            {
                for (int x = 0; x < width; ++x)
                {
                    // Emgu stores channels in B, G, R order, so planes 0, 1 and 2 hold blue, green
                    // and red scaled into 0..1. Each plane is laid out row by row at index y *
                    // width + x.
                    redness[0][y * width + x] = srcData[y, x, 0] / 255.0f;
                    redness[1][y * width + x] = srcData[y, x, 1] / 255.0f;
                    redness[2][y * width + x] = srcData[y, x, 2] / 255.0f;
                }
            }
            srcImage.Dispose();

            float[][] demix = null;
            // The analysis is fitted on all three planes, and Separate then yields three component
            // planes in the same row-by-row layout.
            var ica = new IndependentComponentAnalysis(redness.ToMatrix(true).ToDouble());
            ica.Overwrite = true;
            ica.Compute();
            demix = ica.Separate(redness);

            redness = null;

            Image<Gray, byte> disRed1 = new Image<Gray, byte>(width, height);
            Image<Gray, byte> disRed2 = new Image<Gray, byte>(width, height);
            Image<Gray, byte> disRed3 = new Image<Gray, byte>(width, height);

            //
            // convert demixed data to int for imaging
            //
            float min1, min2, min3, max1, max2, max3;
            // The min and max skip the red, green and blue patches, so those painted colors do not
            // stretch the byte scale of the components. The white patch is included.
            FindMinMax(demix, width, height, out min1, out min2, out min3, out max1, out max2, out max3);

            byte[, ,] dstData1 = disRed1.Data;
            byte[, ,] dstData2 = disRed2.Data;
            byte[, ,] dstData3 = disRed3.Data;
            for (int y = 0; y < height; ++y)
            {
                for (int x = 0; x < width; ++x)
                {
                    float ipix1 = demix[0][y * width + x];
                    float ipix2 = demix[1][y * width + x];
                    float ipix3 = demix[2][y * width + x];

                    dstData1[y, x, 0] = (byte)Util.LinearInterpolation(min1, 0, max1, 255, ipix1);
                    dstData2[y, x, 0] = (byte)Util.LinearInterpolation(min2, 0, max2, 255, ipix2);
                    dstData3[y, x, 0] = (byte)Util.LinearInterpolation(min3, 0, max3, 255, ipix3);
                }
            }

            //
            // calc histogram
            //
            List<ImgData> dataImgList = new List<ImgData>();
            dataImgList.Add(new ImgData() { image = disRed1});
            dataImgList.Add(new ImgData() { image = disRed2});
            dataImgList.Add(new ImgData() { image = disRed3});

            for(int j=0; j<dataImgList.Count; j++)
            {
                dataImgList[j].histogram = Util.Histogram(dataImgList[j].image.Data, 1, width, height);
                double[] mean, deviation;
                Util.ExpectationDeviation(dataImgList[j].histogram, out mean, out deviation);
                dataImgList[j].stdDeviation = deviation[0];
            }

            //
            // drop the image with the highest std deviation, add inverted copies of the other two
            //
            dataImgList = dataImgList.OrderBy(img => img.stdDeviation).Reverse().ToList();
            // After the descending sort and the removal of the widest-spread image, two components
            // remain. Their inverted copies are appended, giving four gray images in the order
            // first, second, inverted first, inverted second.
            dataImgList[0].image.Dispose();
            dataImgList.RemoveAt(0);
            dataImgList.Add(new ImgData() { image = dataImgList[0].image.Not() });
            dataImgList.Add(new ImgData() { image = dataImgList[1].image.Not() });

            // final images filter
            // order by the value in the white check box and continue with the two highest
            dataImgList = dataImgList.OrderBy(img => ColorCheckBox(img.image, rectWhite, 0)).ToList();

            // dispose bad candidates
            dataImgList[0].image.Dispose();
            // Sorted ascending by the white-patch pixel, the two lowest images are disposed and
            // the two highest kept. An image and its inverse sum to 255 at that pixel, so both
            // cannot be in the top two, and the kept pair always comes from different components.
            // Example: values 10, 60, 195, 245 keep 195 and 245.
            dataImgList[1].image.Dispose();
            dataImgList.RemoveRange(0, 2);

            //
            // create bgr color images
            //
            Image<Bgr, byte> brownBgrImage = new Image<Bgr, byte>(new Size(width, height));
            Image<Bgr, byte> redBgrImage = new Image<Bgr, byte>(new Size(width, height));
            // Index 0 has the lower white-patch value and becomes the brown image, while index 1
            // has the higher one and becomes the red image.
            Image<Gray, byte> brownDisImage = dataImgList[0].image;
            Image<Gray, byte> redDisImage = dataImgList[1].image;
            FillRednessAndBrownColors(brownDisImage, brownBgrImage, redDisImage, redBgrImage);
            brownDisImage.Dispose();
            redDisImage.Dispose();

            var rednessResult = new RednessResult();
            rednessResult.ColorBrownImage = brownBgrImage.ToBitmap();
            rednessResult.ColorRednessImage = redBgrImage.ToBitmap();

            brownBgrImage.Dispose();
            redBgrImage.Dispose();

            return rednessResult;
        }

        private byte ColorCheckBox(Image<Gray, byte> image, Rectangle rect, int channel)
        {
            // Reads only the top-left pixel of the rectangle, here (30, 0) for the white patch,
            // not an average over it.
            return image.Data[rect.Y, rect.X, channel];
        }

        /// <summary>
        /// If Util.LinearInterpolation maps linearly between its two given points, then with hiVal
        /// at 255 a red-component gray value v becomes BGR (v, v, 255): 0 gives pure red and 255
        /// gives white. A brown-component value runs from white at 0 to the brown color at 255.
        /// Clamp keeps every channel within 0..255.
        /// </summary>
        public void FillRednessAndBrownColors(Image<Gray, byte> grayBrown, Image<Bgr, byte> bgrBrown,
                                      Image<Gray, byte> grayRed, Image<Bgr, byte> bgrRed)
        {
            Color brown = Color.FromArgb(146, 58, 20);

            int width = bgrBrown.Width;
            int height = bgrBrown.Height;

            byte[, ,] brownDisData = grayBrown.Data;
            byte[, ,] redDisData = grayRed.Data;
            byte[, ,] brownBgrdata = bgrBrown.Data;
            byte[, ,] redBgrdata = bgrRed.Data;

            for (int y = 0; y < height; ++y)
            {
                for (int x = 0; x < width; ++x)
                {
                    int redTemp = redDisData[y, x, 0];
                    int max = 255;
                    redTemp = Util.Clamp((int)Util.LinearInterpolation(0, 0, max, hiVal, redTemp), 0, 255);

                    redBgrdata[y, x, 0] = (byte)redTemp;
                    redBgrdata[y, x, 1] = (byte)redTemp;
                    redBgrdata[y, x, 2] = 255;

                    int brownTemp = brownDisData[y, x, 0];
                    brownBgrdata[y, x, 0] = (byte)Util.Clamp((int)Util.LinearInterpolation(0, hiVal, 255, brown.B, brownTemp), 0, 255);
                    brownBgrdata[y, x, 1] = (byte)Util.Clamp((int)Util.LinearInterpolation(0, hiVal, 255, brown.G, brownTemp), 0, 255);
                    brownBgrdata[y, x, 2] = (byte)Util.Clamp((int)Util.LinearInterpolation(0, hiVal, 255, brown.R, brownTemp), 0, 255);
                }
            }
        }

        private void FillColorCheckBox(byte[, ,] srcData, Rectangle rect, Color color)
        {
            // Writes in B, G, R order to match the Emgu layout, and indexes the rectangle directly
            // with no clipping to the image bounds.
            for (int ix = rect.X; ix < rect.X + rect.Width; ++ix)
            {
                for (int iy = rect.Y; iy < rect.Y + rect.Height; ++iy)
                {
                    srcData[iy, ix, 0] = color.B;
                    srcData[iy, ix, 1] = color.G;
                    srcData[iy, ix, 2] = color.R;
                }
            }
        }

        private bool Contains(Rectangle rect, int x, int y)
        {
            // The right and bottom edges are exclusive, so a 10-wide patch at x 0 covers x 0
            // through 9.
            return (rect.X <= x && x < rect.X + rect.Width
                    && rect.Y <= y && y < rect.Y + rect.Height);
        }

        private void FindMinMax(float[][] demix, int width, int height, out float min1, out float min2, out float min3, out float max1, out float max2, out float max3)
        {
            // Starting from the extreme float values means the first counted pixel sets both
            // bounds of each component.
            min1 = min2 = min3 = float.MaxValue;
            max1 = max2 = max3 = float.MinValue;

            for (int y = 0; y < height; ++y)
            {
                for (int x = 0; x < width; ++x)
                {
                    if (!(Contains(rectRed, x, y) || Contains(rectGreen, x, y) || Contains(rectBlue, x, y)))
                    {
                        float ipix1 = demix[0][y * width + x];
                        float ipix2 = demix[1][y * width + x];
                        float ipix3 = demix[2][y * width + x];

                        if (ipix1 < min1)
                            min1 = ipix1;
                        if (ipix1 > max1)
                            max1 = ipix1;

                        if (ipix2 < min2)
                            min2 = ipix2;
                        if (ipix2 > max2)
                            max2 = ipix2;

                        if (ipix3 < min3)
                            min3 = ipix3;
                        if (ipix3 > max3)
                            max3 = ipix3;
                    }
                }
            }
        }
    }
}
