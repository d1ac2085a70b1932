/*
 * Masks an image by a colour sampled from a fixed rectangle within it. The image is smoothed with
 * the Average filter and converted to HSV. 100 random pixels from the rectangle give a mean
 * colour; the samples closest to that mean are kept and averaged again. ChangeColor then builds an
 * image from that colour and the distance tolerance, and Mask applies it to the input.
 */
using JALDATIX.IP.ImageLib.Filter.Binarize;
using JALDATIX.IP.ImageLib.Filter.Basic;
using JALDATIX.IP.ImageLib.Filter.Color;
using JALDATIX.IP.ImageLib.Filter.Smoothing;
using JALDATIX.IP.ImageLib.Filter.Background;
using JALDATIX.IP.ImageLib.Filter.Adjustments;
using JALDATIX.IP.ImageLib.Filter.TwoSource;
using JALDATIX.IP.ImageLib.Reflection;
using System;
using System.Linq;
using System.Collections.Generic;

using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using JALDATIX.IP.ImageLib.Blobs;
using JALDATIX.IP.ImageLib.Enums;

namespace JALDATIX.IP.ImageLib.Packs
{
    [Filter(Description = "Skin")]
    public class Skin: IFilterSingleSource
    {
        int distance;
        int average;
        int x;
        int y;
        int tresh;

        [DefaultValue(Parameter = "Distance", Value = 50)]
        [DefaultValue(Parameter = "Average", Value = 30)]
        [DefaultValue(Parameter = "X", Value = 1068)]
        [DefaultValue(Parameter = "Y", Value = 1424)]
        [DefaultValue(Parameter = "Tresh", Value = 10)]

        public Skin(int Distance, int Average,int X,int Y, int Tresh)
        {
            distance = Distance;
            average = Average;
            x = X;
            y = Y;
            tresh = Tresh;
        }
        public Bitmap Apply(Bitmap bitmap)
        {
            return Apply(bitmap, new Rectangle(0, 0, bitmap.Width, bitmap.Height),
                          System.Environment.ProcessorCount);
        }
        public Bitmap Apply(Bitmap bitmap, Rectangle r, int coreCnt)
        {
            // Seeded from the tick count, so two calls usually sample different pixels.
            Random rand = new Random(Environment.TickCount);
            // The using blocks dispose the intermediate images on every exit, including when an
            // exception escapes.
            using (Bitmap bmAv = new Average(average).Apply(bitmap))
            using (Bitmap bmHSV = new RGBtoHSV(FilterWorkPlace.CreateNewBitmap).Apply(bmAv))
            {
                // Samples x from 510 to 1049 and y from 450 to 1849, because Random.Next excludes
                // the upper bound; a smaller image makes GetPixel throw.
                Rectangle rectS = new Rectangle(510, 450, 540, 1400);

                List<Color> cList = new List<Color>();
                for (int i = 0; i < 100; i++)
                {
                    cList.Add(bmHSV.GetPixel(rand.Next(rectS.Left, rectS.Right), rand.Next(rectS.Top, rectS.Bottom)));
                }

                // Averages the channels as they are stored in the HSV image, not the input's RGB
                // values.
                Color cav = Color.FromArgb((int)cList.Average(c => c.R), (int)cList.Average(c => c.G), (int)cList.Average(c => c.B));

                // Keeps the tresh percent of samples nearest the mean, with at least one: tresh 10
                // keeps 10 of 100, tresh 0 keeps 1, and values over 100 keep all of them.
                cList = cList.OrderBy(c => Math.Sqrt((c.R - cav.R) * (c.R - cav.R) + (c.G - cav.G) * (c.G - cav.G) + (c.B - cav.B) * (c.B - cav.B))).Take(Math.Max(1, cList.Count * tresh / 100)).ToList();
               
                cav = Color.FromArgb((int)cList.Average(c => c.R), (int)cList.Average(c => c.G), (int)cList.Average(c => c.B));
                                    

                // The refined colour and the same distance on each channel go to ChangeColor, and
                // its result then masks the unsmoothed input.
                using (Bitmap bmC = new ChangeColor(FilterWorkPlace.CreateNewBitmap, cav.R, cav.G, cav.B, 0, 0, 0, distance, distance, distance, false).Apply(bmHSV))
                {
                    return new Mask().Apply(bmC, bitmap);
                }
            }
        }
    }
}
