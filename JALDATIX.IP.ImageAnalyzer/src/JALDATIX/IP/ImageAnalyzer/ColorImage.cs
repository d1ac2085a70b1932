/*
 * Averages the colour of the pixels where a mask is nonzero, or of every pixel when no mask is
 * given, and converts that mean colour to L*a*b* through LabColor. Calculate loads the image, has
 * SetMask sum the channels and store their means in Statistik, then reads Statistik back in R, G,
 * B order to build the Lab colour. The constructor only stores its inputs and rejects a mask whose
 * size differs from the picture.
 */
namespace JALDATIX.IP.ImageAnalyzer
{
    using ImageMetrics;
    using Messages;
    using System;
    using System.Drawing;
    using Emgu.CV;
    using Emgu.CV.Structure;

    public class ColorImage
    {
        #region fields & properties

        Bitmap picture, mask;
        AnalysisParams parameter;

        /// <summary>
        /// Incremented by SetMask on every Calculate and never reset, so the counts add up across
        /// calls.
        /// </summary>
        public int countMaskPixel { get; private set; }
        public int countNonMaskPixel { get; private set; }

        public double Lightness { get; private set; }
        public double ChannelA { get; private set; }
        public double ChannelB { get; private set; }

        byte[] Statistik;
        #endregion

        /// <summary>
        /// Rounds by formatting the value and parsing the text back, so the result depends on the
        /// format string and on the current culture.
        /// </summary>
        private double Rounded(double value)
        {
            return Convert.ToDouble(string.Format(Strings.GetSecondString(), value));
        }

        public ColorImage(Bitmap bmpInput, Bitmap bmpMask, AnalysisParams parameter = null)
        {
            this.picture = bmpInput;
            this.mask = bmpMask;
            this.parameter = parameter;
            if (bmpMask != null)
            {
                if (bmpInput.Size != bmpMask.Size)
                {
                    throw new ArgumentException(Strings.GetFirstString());
                }
            }
        }

        public void Calculate(out double _L, out double _A, out double _B, out double _ita)
        {
            Image<Bgr, byte> bgrInputImage = picture.ToImage<Bgr, byte>();

            if (mask != null)
            {
                // cut out background to calculate bcvBlob details
                using (Image<Gray, byte> cImageMask = mask.ToImage<Gray, byte>())
                {
                    SetMask(bgrInputImage, cImageMask);
                }
            }
            else
            {
                // without a mask every pixel counts
                using (Image<Gray, byte> cImageMask = new Image<Gray, byte>(bgrInputImage.Width, bgrInputImage.Height, new Gray(255)))
                {
                    // A mask filled with 255 makes every pixel of the picture count as inside.
                    SetMask(bgrInputImage, cImageMask);
                }
            }

            // calcuate Lab formula
            LabColor lab = new LabColor(Color.FromArgb(Statistik[2], Statistik[1], Statistik[0]));
            // Only L*, a* and b* are rounded; the hue angle below keeps full precision.
            _L = Rounded(lab.LStar);
            _A = Rounded(lab.AStar);
            _B = Rounded(lab.BStar);
            // HueAngle divides by b*, so a b* of 0 gives ±90 degrees, or NaN when L* is also
            // exactly 50.
            _ita = lab.HueAngle();
        }

        /// <param name="image">matrix</param>
        /// <param name="maskImage">mask</param>
        private void SetMask(Image<Bgr, byte> image, Image<Gray, byte> maskImage)
        {
            int rows = image.Rows;
            int cols = image.Cols;

            byte[,,] MaskData = maskImage.Data;
            byte[,,] data = image.Data;
            // Long sums hold large images: 255 per pixel would pass the int limit after about 8.4
            // million pixels.
            long R = 0, G = 0, B = 0;

            // Holds B, G and R means in that order.
            Statistik = new byte[3];
            for (int r = 0; r < rows; r++) // row
            {
                for (int c = 0; c < cols; c++) // column
                {
                    // delete pixel outside mask
                    if (MaskData[r, c, 0] == 0)
                    {
                        // Pixels outside the mask are only counted; unlike the detector's SetMask,
                        // the image data is left unchanged.
                        ++countNonMaskPixel;
                        continue;
                    }
                    else
                    {
                        B += data[r, c, 0];
                        G += data[r, c, 1];
                        R += data[r, c, 2];
                        ++countMaskPixel;
                    }
                }
            }

            // With no nonzero mask pixel the means stay 0.
            if (countMaskPixel > 0)
            {
                // Integer division truncates the mean, e.g. a sum of 301 over 2 pixels gives 150;
                // a mean never exceeds 255, so the byte cast keeps it whole.
                Statistik[0] = (byte)(B / countMaskPixel);
                Statistik[1] = (byte)(G / countMaskPixel);
                Statistik[2] = (byte)(R / countMaskPixel);
            }
        }
    }
}
