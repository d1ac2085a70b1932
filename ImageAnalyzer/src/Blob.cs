/*
 * Holds the measured features of one detected region, along with two bitmaps it owns: one for
 * calculation and one in color. Every feature is a plain settable property, so the class computes
 * nothing itself and its values come from whoever fills it. Label is the one property the
 * classifier reads to get training targets and writes to report its results. Clone gives a copy
 * whose bitmaps are independent, and Dispose releases the bitmaps, so each Blob and each clone
 * must be disposed on its own.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
namespace ImageAnalyzer
{
    /// <summary> Features of a detected blob </summary>
    public class Blob : ICloneable, IDisposable
    {
        /// <summary> bitmap for calculation </summary>
        public Bitmap BitmapCalc { get; set; }

        /// <summary> color bitmap </summary>
        public Bitmap BitmapColor { get; set; }

        /// <summary> Klassifikationslable für Zeichnung und Klassifikation </summary>
        public Classification Label { get; set; }

        /// <summary> Kontur </summary>
        public Point[] Contour { get; set; }

        /// <summary>Area (moment-based).</summary>
        public double Area { get; set; }

        /// <summary>Perimeter (moment-based).</summary>
        public double Perimeter { get; set; }

        /// <summary>Circularity (moment-based).</summary>
        public double Circularity { get; set; }

        /// <summary>Histogram average (MONO intensities).</summary>
        public double HistogramAverage { get; set; }

        /// <summary>Histogram deviation (MONO intensities).</summary>
        public double HistogramDeviation { get; set; }

        /// <summary>Histogram Monochrome.</summary>
        public float[] HistogrammValues { get; set; }

        /// <summary>Center of area X.</summary>
        public double CenterX { get; set; }

        /// <summary>Center of area Y.</summary>
        public double CenterY { get; set; }

        /// <summary>eccentricity.</summary>
        public double Eccentricity { get; set; }

        /// <summary> bounding rectangle </summary>
        public Rectangle BoundingRectangle { get; set; }

        /// <summary>Blob standard deviation (weighted color with alpha)</summary>
        public Color StdDeviationBlobRGB { get; set; }

        /// <summary>Blob mean (weighted color with alpha)</summary>
        public Color MeanBlobRGB { get; set; }

        /// <summary>Background mean (weighted color with alpha)</summary>
        public Color MeanBackRGB { get; set; }

        /// <summary> blob average hsv</summary>
        public Color MeanBlobHSV { get; set; }

        /// <summary> background average hsv</summary>
        public Color MeanBackHSV { get; set; }

        /// <summary> farbdifferenz </summary>
        public double DeltaE { get; set; }

        /// <summary>Blob area in pixels.</summary>
        public int PixelArea { get; set; }


        /// <summary>Blob tiefe im Durchschnitt.</summary>
        public double AverageDepth { get; set; }

        /// <summary> Blob Volumen in Pixeln</summary>
        public int Volume { get; set; }

        /// <summary>
        /// The X-prefixed group starting here and the unprefixed group starting at m00 carry the
        /// same set of names. The class only stores them, and Clone copies all of them by value.
        /// </summary>
        public double Xm00 { get; set; }

        public double Xm10 { get; set; }

        public double Xm01 { get; set; }

        public double Xm20 { get; set; }

        public double Xm11 { get; set; }

        public double Xm02 { get; set; }

        public double Xm30 { get; set; }

        public double Xm21 { get; set; }

        public double Xm12 { get; set; }

        public double Xm03 { get; set; }

        public double Xmu20 { get; set; }

        public double Xmu11 { get; set; }

        public double Xmu02 { get; set; }

        public double Xmu30 { get; set; }

        public double Xmu21 { get; set; }

        public double Xmu12 { get; set; }

        public double Xmu03 { get; set; }

        public double Xnu20 { get; set; }

        public double Xnu11 { get; set; }

        public double Xnu02 { get; set; }

        public double Xnu30 { get; set; }

        public double Xnu21 { get; set; }

        public double Xnu12 { get; set; }

        public double Xnu03 { get; set; }

        public double Xhu1 { get; set; }

        public double Xhu2 { get; set; }

        public double Xhu3 { get; set; }

        public double Xhu4 { get; set; }

        public double Xhu5 { get; set; }

        public double Xhu6 { get; set; }

        public double Xhu7 { get; set; }

        /// <summary>
        /// This group is independent of the X-prefixed group above: setting a value in one leaves
        /// the other untouched.
        /// </summary>
        public double m00 { get; set; }

        public double m10 { get; set; }

        public double m01 { get; set; }

        public double m20 { get; set; }

        public double m11 { get; set; }

        public double m02 { get; set; }

        public double m30 { get; set; }

        public double m21 { get; set; }

        public double m12 { get; set; }

        public double m03 { get; set; }

        public double mu20 { get; set; }

        public double mu11 { get; set; }

        public double mu02 { get; set; }

        public double mu30 { get; set; }

        public double mu21 { get; set; }

        public double mu12 { get; set; }

        public double mu03 { get; set; }

        public double nu20 { get; set; }

        public double nu11 { get; set; }

        public double nu02 { get; set; }

        public double nu30 { get; set; }

        public double nu21 { get; set; }

        public double nu12 { get; set; }

        public double nu03 { get; set; }

        public double hu1 { get; set; }

        public double hu2 { get; set; }

        public double hu3 { get; set; }

        public double hu4 { get; set; }

        public double hu5 { get; set; }

        public double hu6 { get; set; }

        public double hu7 { get; set; }


        /// <summary> kopieren </summary>
        public object Clone()
        {
            // MemberwiseClone copies every field, so the numeric features are duplicated but
            // reference members start out shared with the original. The bitmaps are replaced
            // below, while Contour and HistogrammValues stay shared, so changing an element
            // through one Blob shows up in the other.
            Blob clone = (Blob)this.MemberwiseClone();

            if (this.BitmapCalc != null)
            {
                // new Bitmap(existing) creates a separate bitmap, so disposing the original later
                // does not invalidate the clone's image, and vice versa.
                clone.BitmapCalc = new Bitmap(this.BitmapCalc);
            }
            else
            {
                clone.BitmapCalc = null;
            }

            if (this.BitmapColor != null)
            {
                clone.BitmapColor = new Bitmap(this.BitmapColor);
            }
            else
            {
                clone.BitmapColor = null;
            }

            // The caller must cast the result back to Blob, owns the copied bitmaps, and releases
            // them by calling Dispose on the clone.
            return clone;
        }

        /// <summary> gibt die beiden Bitmaps frei </summary>
        public void Dispose()
        {
            // Each bitmap is disposed only when present and then set to null, so a second Dispose
            // call does nothing and a later Clone produces a copy with null bitmaps.
            if (this.BitmapCalc != null)
            {
                this.BitmapCalc.Dispose();
                this.BitmapCalc = null;
            }
            if (this.BitmapColor != null)
            {
                this.BitmapColor.Dispose();
                this.BitmapColor = null;
            }
        }
    }
}
