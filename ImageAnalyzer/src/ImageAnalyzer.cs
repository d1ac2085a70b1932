/*
 * Provides image and color helpers built on Emgu CV images. Util groups stateless functions for
 * channel arithmetic, histogram and list statistics, HSV and CIE Lab conversion, Lab color
 * differences, color masking and shade correction. ShadeCorrection and UVImage.Calculate both get
 * their gray plane from ContertToGray, and the DeltaE family all goes through BGR2Lab. UVImage
 * keeps its gray mode, sigma and contrast from construction and applies them on each Calculate
 * call. Methods that return Emgu images hand ownership to the caller, who must dispose them.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;

using Accord.MachineLearning.VectorMachines;

using Emgu.CV;
using Emgu.CV.Structure;
using Emgu.CV.CvEnum;

namespace ImageAnalyzer
{
    /// <summary>
    /// Has no fields, so every result depends only on the arguments passed.
    /// </summary>
    public static class Util
    {
        /// <summary>
        /// Split returns planes in B, G, R order. AddWeighted computes G - R + 128 and saturates
        /// into the byte range, so G=R gives 128 and G=200, R=50 gives 278, stored as 255.
        /// </summary>
        public static Image<Gray, byte> G_Sub_R(Bitmap bmp)
        {
            Image<Bgr, byte> img = new Image<Bgr, byte>(bmp);
            Image<Gray, byte>[] ch = img.Split();
            Image<Gray, byte> B = ch[0];
            Image<Gray, byte> G = ch[1];
            Image<Gray, byte> R = ch[2];

            Image<Gray, byte> result = new Image<Gray, byte>(img.Width, img.Height);
            CvInvoke.AddWeighted(G, 1, R, -1, 128, result);

            return result;
        }
        /// <summary>
        /// Takes height before width but passes them to Resize in width, height order, using cubic
        /// interpolation. The result is a new Bitmap.
        /// </summary>
        public static Bitmap resize(Bitmap bmp, int height, int width)
        {
            Image<Bgr, byte> img = new Image<Bgr, byte>(bmp);

            img = img.Resize(width, height, Inter.Cubic);

            return img.ToBitmap();
        }
        /// <summary>
        /// The three weights sum to 1, so inputs in 0..255 stay in 0..255. For example, pure red
        /// (255,0,0) gives 76.245.
        /// </summary>
        public static double ColorToDoubleGray(double red, double green, double blue)
        {
            // 0.299 * R + 0.587 * G + 0.114 * B 

            return 0.299 * red + 0.587 * green + 0.114 * blue;
        }
        /// <summary>
        /// Evaluates the line through (x1,y1) and (x2,y2) at x and also extrapolates outside that
        /// span. For example, (0,0), (10,100) and x=2.5 give 25. When x1 equals x2, float division
        /// yields infinity or NaN instead of throwing.
        /// </summary>
        public static float LinearInterpolation(float x1, float y1, float x2, float y2, float x)
        {
            // http://orbis.ldv.ei.tum.de/fileadmin/w00atz/LDV/Lehre/MedizinischeBildverarbeitung/Skripte/MB_1_Vorlesung_9_Ausgabe_A_new.pdf

            return (y1 + (x - x1) * (y2 - y1) / (x2 - x1));
        }
        /// <summary>
        /// Uses the same formula in double precision.
        /// </summary>
        public static double LinearInterpolation(double x1, double y1, double x2, double y2, double x)
        {
            // http://orbis.ldv.ei.tum.de/fileadmin/w00atz/LDV/Lehre/MedizinischeBildverarbeitung/Skripte/MB_1_Vorlesung_9_Ausgabe_A_new.pdf

            return (y1 + (x - x1) * (y2 - y1) / (x2 - x1));
        }
        /// <summary>
        /// Indexes data as [y, x, d], Emgu's row, column, channel layout. Width and height must not
        /// exceed the array's bounds. The result has 256 rows, one per byte value, and one column
        /// per channel.
        /// </summary>
        public static double[,] Histogram(Byte[,,] data, int dimension, int width, int height)
        {
            double[,] hist = new double[256, dimension];

            // step #1: histogram erstellen.
            for (int d = 0; d < dimension; d++)
                for (int y = 0; y < height; y++)
                    for (int x = 0; x < width; x++)
                    {
                        // A byte value is always 0..255, so the row index is always in range.
                        hist[data[y, x, d], d]++;
                    }

            return hist;
        }
        /// <summary>
        /// Provides histograms expectation and deviation
        /// </summary>
        /// <param name="histogram">Histogram as array size(256, Color_Parameter)</param>
        /// <param name="expectation">Expectation, Color_Parameter</param>
        /// <param name="stdDeviation">Standard deviation, Color_Parameter</param>
        public static void ExpectationDeviation(
            double[,] histogram,
            out double[] expectation,
            out double[] stdDeviation)
        {
            // Uses three passes because the mean needs the channel totals and the deviation needs
            // the mean.
            int hist_size = histogram.GetLength(0);
            int color_parameter_size = histogram.GetLength(1);
            expectation = new double[color_parameter_size];
            stdDeviation = new double[color_parameter_size];

            double[] cnt = new double[color_parameter_size]; // sum of particular color channel (r, g or b)

            for (int h = 0; h < color_parameter_size; h++)
            {
                //Sum particular color channel
                for (int i = 0; i < hist_size; i++)
                {
                    cnt[h] += histogram[i, h];
                }
            }

            for (int h = 0; h < color_parameter_size; h++)
            {
                for (int i = 0; i < hist_size; i++)
                {
                    // Computes the count-weighted mean bin index. Two counts at bin 10 and two at
                    // bin 20 give a total of 4 and a mean of 15. A channel whose bins are all zero
                    // gives 0/0, so its results become NaN.
                    expectation[h] += 1.0 * i * histogram[i, h] / cnt[h];
                }

            }

            for (int h = 0; h < color_parameter_size; h++)
            {
                for (int i = 0; i < hist_size; i++)
                {
                    // Uses the same example: (25*2 + 25*2) / 4 = 25, which the next line takes to
                    // a deviation of 5.
                    stdDeviation[h] += 1.0 * (i - expectation[h]) * (i - expectation[h]) * 1.0 * histogram[i, h] / cnt[h];
                }
                stdDeviation[h] = Math.Sqrt(stdDeviation[h]);
            }
        }
        /// <summary>
        /// Provides Expectation of a array
        /// </summary>
        /// <param name="value">Double array</param>
        public static double Expectation(
            System.Collections.Generic.List<double> value,
            double probability)
        {
            // Applies one probability to every value, so passing 1/n gives the plain mean. For
            // example, {2,4} with 0.5 gives 3.
            int size = value.Count;

            double expectation = 0;

            for (int i = 0; i < size; i++)
            {
                expectation += probability * value[i];
            }

            return expectation;
        }
        /// <summary>
        /// Provides Standard Deviation of a array
        /// </summary>
        /// <param name="value">Double array</param>
        public static double StdDev(
            System.Collections.Generic.List<double> value,
            double probability)
        {
            // Uses Var = E(x²) - E(x)². With {2,4} and 0.5: E(x²)=10 and E(x)=3, so the result is
            // sqrt(1) = 1.
            double ex2 = Expectation(value.Select(t => t * t).ToList(), probability); // E(x*x)
            double ex = Expectation(value, probability); // E(x)

            return Math.Sqrt(ex2 - ex * ex);
        }
        /// <summary>
        /// Provides Expectation of a array
        /// </summary>
        /// <param name="value">Double array</param>
        public static double Expectation(
            System.Collections.Generic.List<double> value,
            System.Collections.Generic.List<double> probability)
        {
            // Pairs probabilities with values by index, so the probability list needs at least
            // value.Count entries.
            int size = value.Count;

            double expectation = 0;

            for (int i = 0; i < size; i++)
            {
                expectation += probability[i] * value[i];
            }

            return expectation;
        }
        /// <summary>
        /// Provides Standard Deviation of a array
        /// </summary>
        /// <param name="value">Double array</param>
        public static double StdDev(
            System.Collections.Generic.List<double> value,
            System.Collections.Generic.List<double> probability)
        {
            // Applies the same E(x²) - E(x)² identity as the single-probability overload, with a
            // weight per element.
            double ex2 = Expectation(value.Select(t => t * t).ToList(), probability); // E(x*x)
            double ex = Expectation(value, probability); // E(x)

            return Math.Sqrt(ex2 - ex * ex);
        }
        /// <summary>
        /// Returns min when val is below it, max when above, and val otherwise.
        /// </summary>
        internal static int Clamp(int val, int min, int max) => (val < min) ? min : ((val > max) ? max : val);
        /// <summary>
        /// Returns the absolute Pearson coefficient, so results lie in 0..1. For example, x={1,2,3}
        /// and y={3,2,1} give a covariance sum of -2, squared sums of 2 and 2, and a result of 1. y
        /// needs at least x.Count entries, and empty lists make Average throw.
        /// </summary>
        public static double Correlation(System.Collections.Generic.List<double> x, System.Collections.Generic.List<double> y)
        {
            var avgX = x.Average();
            var avgY = y.Average();

            var sumMultXY = 0d;
            var sumSqX = 0d;
            var sumSqY = 0d;

            for (var i = 0; i < x.Count; i++)
            {
                var xi = x[i] - avgX;
                var yi = y[i] - avgY;

                sumMultXY += xi * yi;
                sumSqX += xi * xi;
                sumSqY += yi * yi;
            }

            // A constant x, or a constant y that zeroes the covariance sum, returns 0 instead of
            // dividing by zero.
            if (sumSqX == 0 || sumMultXY == 0)
                return 0;

            return Math.Abs(sumMultXY / Math.Sqrt(sumSqX * sumSqY));
        }
        /// <summary>
        /// Packs h, s and v into the R, G and B fields of an opaque Color, not a real RGB color.
        /// </summary>
        public static System.Drawing.Color RGB2HSV(int hueOffset, System.Drawing.Color rgb)
        {
            int h, s, v;
            RGB2HSV(hueOffset, rgb.R, rgb.G, rgb.B, out h, out s, out v);
            return (System.Drawing.Color.FromArgb(h, s, v));
        }
        /// <summary>
        /// Scales hue so a full turn is 255 units, 42.5 per sixth. For r=255, g=128, b=0: hue =
        /// 42.5 * 128/255 ≈ 21.3, so h = 21 with offset 0, s = 255*255/255 = 255 and v = 255.
        /// </summary>
        public static void RGB2HSV(int hueOffset, int r, int g, int b, out int h, out int s, out int v)
        {
            double hue = 0;

            var maxValue = Math.Max(r, Math.Max(g, b));
            var minValue = Math.Min(r, Math.Min(g, b));

            // Gray pixels get hue 0 without hueOffset applied.
            if (maxValue == minValue)
            {
                h = 0;
            }
            else
            {
                if (maxValue == r)
                    hue = 42.5 * (0 + 1.0 * (g - b) / (maxValue - minValue));
                else if (maxValue == g)
                    hue = 42.5 * (2 + 1.0 * (b - r) / (maxValue - minValue));
                else if (maxValue == b)
                    hue = 42.5 * (4 + 1.0 * (r - g) / (maxValue - minValue));

                // Adding 255 before the modulo wraps negative hues, which occur when red is
                // largest and b > g. For example, -42 becomes 213.
                h = ((int)(hue) + 255 + hueOffset) % 255;
            }

            // Uses integer arithmetic, so saturation is truncated. Black is handled separately to
            // avoid dividing by zero.
            s = (maxValue != 0) ? 255 * (maxValue - minValue) / maxValue : 0;
            v = maxValue;
        }
        /// <summary>
        /// Takes arguments in blue, green, red order. It scales each to 0..1, applies the fixed
        /// RGB-to-XYZ matrix, normalizes by the white point and maps through f. White (255,255,255)
        /// gives X≈0.95047, Y≈1 and Z≈1.08883, which equal the white point, so L=100 and a≈b≈0.
        /// Black gives L=0.
        /// </summary>
        public static void BGR2Lab(int blue, int green, int red,
            out double L, out double a, out double b)
        {
            double r, g, bl;

            r = red / 255d;
            g = green / 255d;
            bl = blue / 255d;

            // Step 1: Convert RGB to XYZ
            double X, Y, Z, xr, yr, zr;

            // Observer. = 2°, Illuminant = D65
            xr = 0.95047;
            yr = 1.00000;
            zr = 1.08883;

            X = 0.4124564 * r + 0.3575761 * g + 0.1804375 * bl;
            Y = 0.2126729 * r + 0.7151522 * g + 0.0721750 * bl;
            Z = 0.0193339 * r + 0.1191920 * g + 0.9503041 * bl;

            // Step 2: Convert XYZ to Lab

            Func<double, double> f = (t) =>
                {
                    // The cube-root and linear pieces meet at this threshold. At t=216/24389 both
                    // give 6/29, since 8/116 + 16/116 = 24/116.
                    if (t >= 216d / 24389d)
                        return Math.Pow(t, 1d / 3d);
                    else
                        return (24389d / 27d) / 116d * t + 16d / 116d;
                };

            L = 116 * f(Y / yr) - 16;
            a = 500 * (f(X / xr) - f(Y / yr));
            b = 200 * (f(Y / yr) - f(Z / zr));
        }
        /// <summary>
        /// Returns a signed difference of first minus second, so a positive result means the first
        /// color is lighter.
        /// </summary>
        public static double DeltaL(
            int blue1, int green1, int red1,
            int blue2, int green2, int red2)
        {
            double L1, a1, b1, L2, a2, b2;

            BGR2Lab(blue1, green1, red1, out L1, out a1, out b1);
            BGR2Lab(blue2, green2, red2, out L2, out a2, out b2);

            return L1 - L2;
        }
        /// <summary>
        /// Comparing squared values orders color pairs the same way as DeltaE, without a square
        /// root.
        /// </summary>
        public static double DeltaEsquared(
            int blue1, int green1, int red1,
            int blue2, int green2, int red2)
        {
            // This formula provides Euclidean in Lab color space.

            double L1, a1, b1, L2, a2, b2;

            BGR2Lab(blue1, green1, red1, out L1, out a1, out b1);
            BGR2Lab(blue2, green2, red2, out L2, out a2, out b2);

            return (L1 - L2) * (L1 - L2) + (a1 - a2) * (a1 - a2) + (b1 - b2) * (b1 - b2);
        }
        /// <summary>
        /// For example, white against black gives 100.
        /// </summary>
        public static double DeltaE(
            int blue1, int green1, int red1,
            int blue2, int green2, int red2)
        {
            return Math.Sqrt(DeltaEsquared(
                blue1, green1, red1,
                blue2, green2, red2));
        }
        /// <summary>
        /// Passes the Color components in the blue, green, red order the int overload expects.
        /// </summary>
        public static double DeltaE(Color c1, Color c2)
        {
            return DeltaE(c1.B, c1.G, c1.R, c2.B, c2.G, c2.R);
        }
        /// <summary>
        /// Converts each color to Lab once and derives both outputs from that, instead of calling
        /// DeltaL and DeltaE, which would each convert again.
        /// </summary>
        public static void DeltaLE(Color c1, Color c2, out double DeltaL, out double DeltaE)
        {
            double L1, a1, b1, L2, a2, b2;

            BGR2Lab(c1.B, c1.G, c1.R, out L1, out a1, out b1);
            BGR2Lab(c2.B, c2.G, c2.R, out L2, out a2, out b2);

            DeltaL = L1 - L2;
            DeltaE = Math.Sqrt((L1 - L2) * (L1 - L2) + (a1 - a2) * (a1 - a2) + (b1 - b2) * (b1 - b2));
        }

        /// <summary>
        /// Builds a two-color mask: pixels that match srcColor exactly on B, G and R get
        /// dstColorHit, all others get dstColorMiss. Alpha is ignored. Only 24bpp RGB bitmaps are
        /// accepted. The caller owns the returned image.
        /// </summary>
        public static Image<Bgr, byte> FillAreas(Bitmap srcBmp, Color srcColor, Color dstColorHit, Color dstColorMiss)
        {
            if (srcBmp.PixelFormat != PixelFormat.Format24bppRgb)
                throw new ArgumentException("Unsupported Pixelformat");

            Image<Bgr, byte> dstimg = new Image<Bgr, byte>(srcBmp.Width, srcBmp.Height);
            Image<Bgr, byte> srcimg = new Image<Bgr, byte>(srcBmp);

            byte[,,] srcdata = srcimg.Data;
            byte[,,] dstdata = dstimg.Data;

            int rows = dstimg.Rows;
            int cols = dstimg.Cols;
            for (int r = 0; r < rows; r++)
            {
                for (int c = 0; c < cols; c++)
                {
                    if (srcdata[r, c, 0] == srcColor.B && srcdata[r, c, 1] == srcColor.G && srcdata[r, c, 2] == srcColor.R)
                    {
                        dstdata[r, c, 0] = dstColorHit.B;
                        dstdata[r, c, 1] = dstColorHit.G;
                        dstdata[r, c, 2] = dstColorHit.R;
                    }
                    else
                    {
                        dstdata[r, c, 0] = dstColorMiss.B;
                        dstdata[r, c, 1] = dstColorMiss.G;
                        dstdata[r, c, 2] = dstColorMiss.R;
                    }
                }
            }
            srcimg.Dispose();

            return dstimg;
        }
        /// <summary>
        /// Sum uses the library's BGR-to-gray conversion instead of a single plane. Blue, Green and
        /// Red keep the chosen split plane and dispose the other two, so only the returned image
        /// outlives the call. The caller owns the result.
        /// </summary>
        public static Image<Gray, T> ContertToGray<T>(Image<Bgr, T> img, Common.ColorChannel colorChannel)
            where T : new()
        {
            if (colorChannel == Common.ColorChannel.Sum)
                return img.Convert<Gray, T>();
            else
            {
                Image<Gray, T>[] splitimage = img.Split();
                Image<Gray, T> result = null;

                if (colorChannel == Common.ColorChannel.Blue)
                {
                    result = splitimage[0];
                    splitimage[1].Dispose();
                    splitimage[2].Dispose();
                }

                if (colorChannel == Common.ColorChannel.Green)
                {
                    result = splitimage[1];
                    splitimage[0].Dispose();
                    splitimage[2].Dispose();
                }

                if (colorChannel == Common.ColorChannel.Red)
                {
                    result = splitimage[2];
                    splitimage[0].Dispose();
                    splitimage[1].Dispose();
                }

                if (colorChannel == Common.ColorChannel.V)
                {
                    // V comes from an HSV conversion, so all three BGR planes are released first.
                    // The third HSV plane is then kept.
                    foreach (Image<Gray, T> plane in splitimage)
                        plane.Dispose();
                    using (Image<Hsv, T> hsv = img.Convert<Hsv, T>())
                    {
                        Image<Gray, T>[] hsvPlanes = hsv.Split();
                        result = hsvPlanes[2];
                        hsvPlanes[0].Dispose();
                        hsvPlanes[1].Dispose();
                    }
                }

                // Any channel other than Sum, Blue, Green, Red or V reaches here with no result.
                if (result == null)
                    throw new NotImplementedException();

                return result;
            }
        }
        /// <summary>
        /// Smooths the gray plane with an odd Gaussian kernel of 1 + 2*blurKernelSize, so 2 gives
        /// 5. A normalized box blur of that smoothed image serves as the background, and the result
        /// is smoothed - background + offset, saturated to 0..255. For example, 120 over a
        /// background of 100 with offset 128 gives 148, and flat areas settle at the offset.
        /// </summary>
        public static Image<Gray, Byte> ShadeCorrection(Image<Bgr, byte> src,
            Common.ColorChannel colorChannel,
            int shadeCorrectionKernelSize, int shadeCorrectionOffset, int blurKernelSize)
        {
            int width = src.Width;
            int height = src.Height;

            Image<Gray, Byte> graysrc = ContertToGray(src, colorChannel);

            Image<Gray, Byte> graymaximagesmoothed = graysrc.SmoothGaussian(1 + 2 * blurKernelSize);
            graysrc.Dispose();
            
            Image<Gray, Byte> blur = graymaximagesmoothed.SmoothBlur(shadeCorrectionKernelSize, shadeCorrectionKernelSize, true);
            Image<Gray, Byte> diffgraymaximageBlured = new Image<Gray, byte>(width, height);
            CvInvoke.AddWeighted(graymaximagesmoothed, 1.0, blur, -1, shadeCorrectionOffset, diffgraymaximageBlured);

            graymaximagesmoothed.Dispose();
            blur.Dispose();

            return diffgraymaximageBlured;
        }
        /// <summary>
        /// Falls back to the single-channel version when the channels are equal or either one is
        /// Sum. Otherwise it averages the two planes equally, so blue 100 and red 200 give 150,
        /// then applies the same smoothing and background subtraction.
        /// </summary>
        public static Image<Gray, Byte> ShadeCorrection(Image<Bgr, byte> src,
            Common.ColorChannel colorChannel_1, Common.ColorChannel colorChannel_2,
            int shadeCorrectionKernelSize, int shadeCorrectionOffset, int blurKernelSize)
        {
            if (colorChannel_1 == colorChannel_2)
                return ShadeCorrection(src, colorChannel_1, shadeCorrectionKernelSize, shadeCorrectionOffset, blurKernelSize);
            if (colorChannel_1 == Common.ColorChannel.Sum)
                return ShadeCorrection(src, colorChannel_2, shadeCorrectionKernelSize, shadeCorrectionOffset, blurKernelSize);
            if (colorChannel_2 == Common.ColorChannel.Sum)
                return ShadeCorrection(src, colorChannel_1, shadeCorrectionKernelSize, shadeCorrectionOffset, blurKernelSize);

            int width = src.Width;
            int height = src.Height;

            Image<Gray, Byte> graysrc1 = ContertToGray(src, colorChannel_1);
            Image<Gray, Byte> graysrc2 = ContertToGray(src, colorChannel_2);
            Image<Gray, Byte> graymaximage = graysrc1.AddWeighted(graysrc2, 0.5, 0.5, 0);

            Image<Gray, Byte> graymaximagesmoothed = graymaximage.SmoothGaussian(1 + 2 * blurKernelSize);
            graymaximage.Dispose();

            Image<Gray, Byte> blur = graymaximagesmoothed.SmoothBlur(shadeCorrectionKernelSize, shadeCorrectionKernelSize, true);
            Image<Gray, Byte> diffgraymaximageBlured = new Image<Gray, byte>(width, height);
            CvInvoke.AddWeighted(graymaximagesmoothed, 1.0, blur, -1, shadeCorrectionOffset, diffgraymaximageBlured);

            graymaximagesmoothed.Dispose();
            blur.Dispose();

            return diffgraymaximageBlured;
        }
    }

    /// <summary>
    /// Settings are fixed by the constructor, so one instance can process any number of images with
    /// the same parameters.
    /// </summary>
    public class UVImage
    {
        public UVImage(Common.ColorChannel graymode, int uvSigma, double uvContrast)
        {
            Graymode = graymode;
            UvSigma = uvSigma;
            UVContrast = uvContrast;
        }
        /// <summary>
        /// Wraps the Emgu overload. It disposes the intermediate images and hands the caller a new
        /// Bitmap to own.
        /// </summary>
        public void Calculate(Bitmap bmpIn, out Bitmap bmpOut)
        {
            Image<Gray, byte> tmp;
            Image<Bgr, byte> src = new Image<Bgr, byte>(bmpIn);
            Calculate(src, out tmp);
            src.Dispose();

            bmpOut = tmp.ToBitmap();
            tmp.Dispose();
        }
        /// <summary>
        /// Uses a 16-bit signed buffer so negative differences between the gray plane and its
        /// Gaussian blur survive; a byte buffer would clip them. The difference is scaled by
        /// UVContrast. For example, gray 150, smoothed 120 and contrast 2 give 60.
        /// </summary>
        internal void Calculate(Image<Bgr, byte> src, out Image<Gray, byte> dst)
        {
            dst = new Image<Gray, byte>(src.Width, src.Height);
            Image<Gray, Int16> subimage = new Image<Gray, Int16>(src.Width, src.Height);

            Image<Gray, byte> graysrc = Util.ContertToGray(src, Graymode);
            Image<Gray, byte> smoothedImage = graysrc.SmoothGaussian(1 + 2 * UvSigma);
            CvInvoke.AddWeighted(graysrc, 1.0, smoothedImage, -1, 0, subimage, DepthType.Cv16S);
            subimage *= UVContrast;
            graysrc.Dispose();
            smoothedImage.Dispose();

            Byte[,,] rawImage = src.Data;
            Int16[,,] rawSubimage = subimage.Data;
            Byte[,,] rawDst = dst.Data;

            int rows = src.Rows;
            int cols = src.Cols;
            for (int r = 0; r < rows; r++)
            {
                for (int c = 0; c < cols; c++)
                {
                    byte blue = rawImage[r, c, 0];
                    byte green = rawImage[r, c, 1];
                    byte red = rawImage[r, c, 2];

                    // The pixel must not be darker than its smoothed surroundings (diff >= 0)
                    Int16 diff = rawSubimage[r, c, 0];
                    if (diff >= 0)
                    {
                        // Adds the same difference to all three channels and clamps each one, so
                        // red 230 plus 60 becomes 255.
                        red = (byte)Util.Clamp(red + diff, 0, 255);
                        green = (byte)Util.Clamp(green + diff, 0, 255);
                        blue = (byte)Util.Clamp(blue + diff, 0, 255);
                    }

                    // Blue and Green select their own plane. Every other mode, including Sum and
                    // V, takes red.
                    Byte val;
                    if (Graymode == Common.ColorChannel.Blue)
                        val = blue;
                    else if (Graymode == Common.ColorChannel.Green)
                        val = green;
                    else
                        val = red;

                    rawDst[r, c, 0] = val;
                }
            }
            subimage.Dispose();
        }

        /// <summary>
        /// Assigned only in the constructor.
        /// </summary>
        private Common.ColorChannel Graymode;
        private int UvSigma;
        private double UVContrast;
    }

    /// <summary>
    /// Unknown comes first, so default(Classification) is Unknown.
    /// </summary>
    public enum Classification { Unknown, Positive, Negative };
}
