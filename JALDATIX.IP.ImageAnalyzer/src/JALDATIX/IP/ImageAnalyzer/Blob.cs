using Emgu.CV;
using Emgu.CV.CvEnum;
using Emgu.CV.Structure;
using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace JALDATIX.IP.ImageAnalyzer
{
    /// <summary>
    /// Holds the figures of one detected object: its grey and colour crops, class label, outline,
    /// size, shape, colour figures against the background, depth values and two full sets of image
    /// moments. It owns its two bitmaps and releases them in Dispose. Clone gives the copy new
    /// bitmaps but shares the two arrays. All other members are plain values with no checks, so
    /// their ranges and consistency depend entirely on whoever fills them.
    /// </summary>
    public class Blob : ICloneable, IDisposable
    {
        /// <summary>
        /// Grey crop of the object. It is copied by Clone and released by Dispose, and it may be
        /// null.
        /// </summary>
        private Bitmap bitmapCalc;
        /// <summary>
        /// Colour crop of the object. It follows the same ownership rules as the grey crop.
        /// </summary>
        private Bitmap bitmapColor;
        private Classification label;
        /// <summary>
        /// Outline points of the object. The array is shared between a blob and its clones.
        /// </summary>
        private Point[] contour;
        private double area;
        private double perimeter;
        private double circularity;
        private double histogramAverage;
        private double histogramDeviation;
        /// <summary>
        /// Histogram counts of the object. Like the contour, this array is shared between a blob
        /// and its clones.
        /// </summary>
        private float[] histogrammValues;
        private double centerX;
        private double centerY;
        private double eccentricity;
        private Rectangle boundingRectangle;
        private Color stdDeviationBlobRGB;
        private Color meanBlobRGB;
        private Color meanBackRGB;
        private Color meanBlobHSV;
        private Color meanBackHSV;
        private double deltaE;
        /// <summary>
        /// Area counted in whole pixels, kept next to the double Area. The class itself does
        /// nothing to keep the two values the same.
        /// </summary>
        private int pixelArea;
        private double averageDepth;
        /// <summary>
        /// Stored as an int even though it is called the sum of pixel depths. A large object with
        /// deep pixels could need more room than an int holds, and the class does not check for
        /// this.
        /// </summary>
        private int volume;
        /// <summary>
        /// The Xm, Xmu, Xnu and Xhu fields form a second, separate moment set alongside the m, mu,
        /// nu and hu fields further down. Nothing in this class links or compares the two sets.
        /// </summary>
        private double xm00;
        private double xm10;
        private double xm01;
        private double xm20;
        private double xm11;
        private double xm02;
        private double xm30;
        private double xm21;
        private double xm12;
        private double xm03;
        private double xmu20;
        private double xmu11;
        private double xmu02;
        private double xmu30;
        private double xmu21;
        private double xmu12;
        private double xmu03;
        private double xnu20;
        private double xnu11;
        private double xnu02;
        private double xnu30;
        private double xnu21;
        private double xnu12;
        private double xnu03;
        private double xhu1;
        private double xhu2;
        private double xhu3;
        private double xhu4;
        private double xhu5;
        private double xhu6;
        private double xhu7;
        /// <summary>
        /// Backing fields for the m, mu, nu and hu properties. The Value suffix is needed because
        /// those properties use the short lower-case names themselves.
        /// </summary>
        private double m00Value;
        private double m10Value;
        private double m01Value;
        private double m20Value;
        private double m11Value;
        private double m02Value;
        private double m30Value;
        private double m21Value;
        private double m12Value;
        private double m03Value;
        private double mu20Value;
        private double mu11Value;
        private double mu02Value;
        private double mu30Value;
        private double mu21Value;
        private double mu12Value;
        private double mu03Value;
        private double nu20Value;
        private double nu11Value;
        private double nu02Value;
        private double nu30Value;
        private double nu21Value;
        private double nu12Value;
        private double nu03Value;
        private double hu1Value;
        private double hu2Value;
        private double hu3Value;
        private double hu4Value;
        private double hu5Value;
        private double hu6Value;
        private double hu7Value;

        /// <summary>
        /// Gets or sets grayscale <see cref="Bitmap"/> of the blob
        /// </summary>
        public Bitmap BitmapCalc
        {
            get 
            {  
                // The getter returns the stored bitmap itself, not a copy, so a caller that
                // disposes the returned image also leaves this blob holding a disposed bitmap.
                return bitmapCalc;               
            }
            set 
            {
                // The setter takes ownership without releasing the previous bitmap. A caller who
                // replaces the image must dispose the old one, or it stays alive until it is
                // collected.
                bitmapCalc = value;
            }
        }
        /// <summary>
        /// Gets or sets RGB <see cref="Bitmap"/> of the blob
        /// </summary>
        public Bitmap BitmapColor
        {
            get { return bitmapColor; }
            // As with BitmapCalc, assigning a new colour image does not dispose the old one, and
            // the blob will dispose whatever image it holds when it is disposed.
            set { bitmapColor = value; }
        }
        /// <summary>
        /// Gets or sets <see cref="Classification"/> of the blob
        /// </summary>
        public Classification Label
        {
            get { return label; }
            set { label = value; }
        }
        /// <summary>
        /// Gets or sets the <see cref="Point"/>-array that represents the outline coordinates of the <see cref="Blob"/>
        /// </summary>
        public Point[] Contour
        {
            get { return contour; }
            // The array is stored by reference, so changes the caller later makes to it show up in
            // this blob and in any of its clones.
            set { contour = value; }
        }
        /// <summary>
        /// Gets or sets the area of the blob
        /// </summary>
        public double Area
        {
            get { return area; }
            set { area = value; }
        }
        /// <summary>
        /// Gets or sets the perimeter of the blob
        /// </summary>
        public double Perimeter
        {
            get { return perimeter; }
            set { perimeter = value; }
        }
        /// <summary>
        /// Gets or sets the circularity (formfactor) of the blob
        /// </summary>
        public double Circularity
        {
            get { return circularity; }
            set { circularity = value; }
        }
        /// <summary>
        /// Gets or sets the histogram average of the pixelvalues of the blob
        /// </summary>
        public double HistogramAverage
        {
            get { return histogramAverage; }
            set { histogramAverage = value; }
        }
        /// <summary>
        /// Gets or sets the histogram standarddeviation of the pixelvalues of the blob
        /// </summary>
        public double HistogramDeviation
        {
            get { return histogramDeviation; }
            set { histogramDeviation = value; }
        }
        /// <summary>
        /// Gets or sets the histogram values of the blob
        /// </summary>
        public float[] HistogrammValues
        {
            get { return histogrammValues; }
            // The array is stored by reference, just like the contour, and is not copied when the
            // blob is cloned.
            set { histogrammValues = value; }
        }
        /// <summary>
        /// Gets or sets a center in X direction of the blob
        /// </summary>
        public double CenterX
        {
            get { return centerX; }
            set { centerX = value; }
        }
        /// <summary>
        /// Gets or sets a center in Y direction of the blob
        /// </summary>
        public double CenterY
        {
            get { return centerY; }
            set { centerY = value; }
        }
        /// <summary>
        /// Gets or sets the eccentricity of the blob
        /// </summary>
        public double Eccentricity
        {
            get { return eccentricity; }
            set { eccentricity = value; }
        }
        /// <summary>
        /// Gets or sets the bounding rectangle of the blob
        /// </summary>
        public Rectangle BoundingRectangle
        {
            get { return boundingRectangle; }
            set { boundingRectangle = value; }
        }
        /// <summary>
        /// Gets or sets the standard deviation of the three RGB colors of the blob 
        /// </summary>
        public Color StdDeviationBlobRGB
        {
            get { return stdDeviationBlobRGB; }
            set { stdDeviationBlobRGB = value; }
        }
        /// <summary>
        /// Gets or sets the mean of the three RGB colors of the blob
        /// </summary>
        public Color MeanBlobRGB
        {
            get { return meanBlobRGB; }
            set { meanBlobRGB = value; }
        }
        /// <summary>
        /// Gets or sets the mean of the three RGB colors of the background
        /// </summary>
        public Color MeanBackRGB
        {
            get { return meanBackRGB; }
            set { meanBackRGB = value; }
        }
        /// <summary>
        /// Gets or sets the mean of the three HSV values of the blob
        /// </summary>
        public Color MeanBlobHSV
        {
            get { return meanBlobHSV; }
            set { meanBlobHSV = value; }
        }
        /// <summary>
        /// Gets or sets the mean of the three HSV values of the background
        /// </summary>
        public Color MeanBackHSV
        {
            get { return meanBackHSV; }
            set { meanBackHSV = value; }
        }
        /// <summary>
        /// Gets or sets the color difference between background and blob minus standarddeviation pf blob
        /// </summary>
        public double DeltaE
        {
            get { return deltaE; }
            set { deltaE = value; }
        }
        /// <summary>
        /// Gets or sets the area of the blob in square pixel
        /// </summary>
        public int PixelArea
        {
            get { return pixelArea; }
            set { pixelArea = value; }
        }
        /// <summary>
        /// Gets or sets the average z-depth of the pixel in the blob
        /// </summary>
        public double AverageDepth
        {
            get { return averageDepth; }
            set { averageDepth = value; }
        }
        /// <summary>
        /// Gets or sets the volume of the blob, which is the sum of the pixeldepth
        /// </summary>
        public int Volume
        {
            get { return volume; }
            set { volume = value; }
        }
        /// <summary>
        /// Gets or sets the xm00 component of the Image-moment of the blob
        /// </summary>
        public double Xm00
        {
            get { return xm00; }
            set { xm00 = value; }
        }
        /// <summary>
        /// Gets or sets the xm10 component of the Image-moment of the blob
        /// </summary>
        public double Xm10
        {
            get { return xm10; }
            set { xm10 = value; }
        }
        /// <summary>
        /// Gets or sets the xm01 component of the Image-moment of the blob
        /// </summary>
        public double Xm01
        {
            get { return xm01; }
            set { xm01 = value; }
        }
        /// <summary>
        /// Gets or sets the xm20 component of the Image-moment of the blob
        /// </summary>
        public double Xm20
        {
            get { return xm20; }
            set { xm20 = value; }
        }
        /// <summary>
        /// Gets or sets the xm11 component of the Image-moment of the blob
        /// </summary>
        public double Xm11
        {
            get { return xm11; }
            set { xm11 = value; }
        }
        /// <summary>
        /// Gets or sets the xm02 component of the Image-moment of the blob
        /// </summary>
        public double Xm02
        {
            get { return xm02; }
            set { xm02 = value; }
        }
        /// <summary>
        /// Gets or sets the xm30 component of the Image-moment of the blob
        /// </summary>
        public double Xm30
        {
            get { return xm30; }
            set { xm30 = value; }
        }
        /// <summary>
        /// Gets or sets the xm21 component of the Image-moment of the blob
        /// </summary>
        public double Xm21
        {
            get { return xm21; }
            set { xm21 = value; }
        }
        /// <summary>
        /// Gets or sets the xm12 component of the Image-moment of the blob
        /// </summary>
        public double Xm12
        {
            get { return xm12; }
            set { xm12 = value; }
        }
        /// <summary>
        /// Gets or sets the xm03 component of the Image-moment of the blob
        /// </summary>
        public double Xm03
        {
            get { return xm03; }
            set { xm03 = value; }
        }
        /// <summary>
        /// Gets or sets the xmu20 component of the Image-moment of the blob
        /// </summary>
        public double Xmu20
        {
            get { return xmu20; }
            set { xmu20 = value; }
        }
        /// <summary>
        /// Gets or sets the xmu11 component of the Image-moment of the blob
        /// </summary>
        public double Xmu11
        {
            get { return xmu11; }
            set { xmu11 = value; }
        }
        /// <summary>
        /// Gets or sets the xmu02 component of the Image-moment of the blob
        /// </summary>
        public double Xmu02
        {
            get { return xmu02; }
            set { xmu02 = value; }
        }
        /// <summary>
        /// Gets or sets the xmu30 component of the Image-moment of the blob
        /// </summary>
        public double Xmu30
        {
            get { return xmu30; }
            set { xmu30 = value; }
        }
        /// <summary>
        /// Gets or sets the xmu21 component of the Image-moment of the blob
        /// </summary>
        public double Xmu21
        {
            get { return xmu21; }
            set { xmu21 = value; }
        }
        /// <summary>
        /// Gets or sets the xmu12 component of the Image-moment of the blob
        /// </summary>
        public double Xmu12
        {
            get { return xmu12; }
            set { xmu12 = value; }
        }
        /// <summary>
        /// Gets or sets the xmu03 component of the Image-moment of the blob
        /// </summary>
        public double Xmu03
        {
            get { return xmu03; }
            set { xmu03 = value; }
        }
        /// <summary>
        /// Gets or sets the xnu20 component of the Image-moment of the blob
        /// </summary>
        public double Xnu20
        {
            get { return xnu20; }
            set { xnu20 = value; }
        }
        /// <summary>
        /// Gets or sets the xnu11 component of the Image-moment of the blob
        /// </summary>
        public double Xnu11
        {
            get { return xnu11; }
            set { xnu11 = value; }
        }
        /// <summary>
        /// Gets or sets the xnu02 component of the Image-moment of the blob
        /// </summary>
        public double Xnu02
        {
            get { return xnu02; }
            set { xnu02 = value; }
        }
        /// <summary>
        /// Gets or sets the xnu30 component of the Image-moment of the blob
        /// </summary>
        public double Xnu30
        {
            get { return xnu30; }
            set { xnu30 = value; }
        }
        /// <summary>
        /// Gets or sets the xnu21 component of the Image-moment of the blob
        /// </summary>
        public double Xnu21
        {
            get { return xnu21; }
            set { xnu21 = value; }
        }
        /// <summary>
        /// Gets or sets the xnu12 component of the Image-moment of the blob
        /// </summary>
        public double Xnu12
        {
            get { return xnu12; }
            set { xnu12 = value; }
        }
        /// <summary>
        /// Gets or sets the xnu03 component of the Image-moment of the blob
        /// </summary>
        public double Xnu03
        {
            get { return xnu03; }
            set { xnu03 = value; }
        }
        /// <summary>
        /// Gets or sets the xhu1 component of the Image-moment of the blob
        /// </summary>
        public double Xhu1
        {
            get { return xhu1; }
            set { xhu1 = value; }
        }
        /// <summary>
        /// Gets or sets the xhu2 component of the Image-moment of the blob
        /// </summary>
        public double Xhu2
        {
            get { return xhu2; }
            set { xhu2 = value; }
        }
        /// <summary>
        /// Gets or sets the xhu3 component of the Image-moment of the blob
        /// </summary>
        public double Xhu3
        {
            get { return xhu3; }
            set { xhu3 = value; }
        }
        /// <summary>
        /// Gets or sets the xhu4 component of the Image-moment of the blob
        /// </summary>
        public double Xhu4
        {
            get { return xhu4; }
            set { xhu4 = value; }
        }
        /// <summary>
        /// Gets or sets the xhu5 component of the Image-moment of the blob
        /// </summary>
        public double Xhu5
        {
            get { return xhu5; }
            set { xhu5 = value; }
        }
        /// <summary>
        /// Gets or sets the xhu6 component of the Image-moment of the blob
        /// </summary>
        public double Xhu6
        {
            get { return xhu6; }
            set { xhu6 = value; }
        }
        /// <summary>
        /// Gets or sets the xhu7 component of the Image-moment of the blob
        /// </summary>
        public double Xhu7
        {
            get { return xhu7; }
            set { xhu7 = value; }
        }
        /// <summary>
        /// Gets or sets the m00 -moment of the blob
        /// </summary>
        public double m00
        {
            get { return m00Value; }
            set { m00Value = value; }
        }
        /// <summary>
        /// Gets or sets the m10 component of the moment of the blob
        /// </summary>
        public double m10
        {
            get { return m10Value; }
            set { m10Value = value; }
        }
        /// <summary>
        /// Gets or sets the m01 component of the moment of the blob
        /// </summary>
        public double m01
        {
            get { return m01Value; }
            set { m01Value = value; }
        }
        /// <summary>
        /// Gets or sets the m20 component of the moment of the blob
        /// </summary>
        public double m20
        {
            get { return m20Value; }
            set { m20Value = value; }
        }
        /// <summary>
        /// Gets or sets the m11 component of the moment of the blob
        /// </summary>
        public double m11
        {
            get { return m11Value; }
            set { m11Value = value; }
        }
        /// <summary>
        /// Gets or sets the m02 component of the moment of the blob
        /// </summary>
        public double m02
        {
            get { return m02Value; }
            set { m02Value = value; }
        }
        /// <summary>
        /// Gets or sets the m30 component of the moment of the blob
        /// </summary>
        public double m30
        {
            get { return m30Value; }
            set { m30Value = value; }
        }
        /// <summary>
        /// Gets or sets the m21 component of the moment of the blob
        /// </summary>
        public double m21
        {
            get { return m21Value; }
            set { m21Value = value; }
        }
        /// <summary>
        /// Gets or sets the m12 component of the moment of the blob
        /// </summary>
        public double m12
        {
            get { return m12Value; }
            set { m12Value = value; }
        }
        /// <summary>
        /// Gets or sets the m03 component of the moment of the blob
        /// </summary>
        public double m03
        {
            get { return m03Value; }
            set { m03Value = value; }
        }
        /// <summary>
        /// Gets or sets the mu20 component of the moment of the blob
        /// </summary>
        public double mu20
        {
            get { return mu20Value; }
            set { mu20Value = value; }
        }
        /// <summary>
        /// Gets or sets the mu11 component of the moment of the blob
        /// </summary>
        public double mu11
        {
            get { return mu11Value; }
            set { mu11Value = value; }
        }
        /// <summary>
        /// Gets or sets the mu02 component of the moment of the blob
        /// </summary>
        public double mu02
        {
            get { return mu02Value; }
            set { mu02Value = value; }
        }
        /// <summary>
        /// Gets or sets the mu30 component of the moment of the blob
        /// </summary>
        public double mu30
        {
            get { return mu30Value; }
            set { mu30Value = value; }
        }
        /// <summary>
        /// Gets or sets the mu21 component of the moment of the blob
        /// </summary>
        public double mu21
        {
            get { return mu21Value; }
            set { mu21Value = value; }
        }
        /// <summary>
        /// Gets or sets the mu12 component of the moment of the blob
        /// </summary>
        public double mu12
        {
            get { return mu12Value; }
            set { mu12Value = value; }
        }
        /// <summary>
        /// Gets or sets the mu03 component of the moment of the blob
        /// </summary>
        public double mu03
        {
            get { return mu03Value; }
            set { mu03Value = value; }
        }
        /// <summary>
        /// Gets or sets the nu20 component of the moment of the blob
        /// </summary>
        public double nu20
        {
            get { return nu20Value; }
            set { nu20Value = value; }
        }
        /// <summary>
        /// Gets or sets the nu11 component of the moment of the blob
        /// </summary>
        public double nu11
        {
            get { return nu11Value; }
            set { nu11Value = value; }
        }
        /// <summary>
        /// Gets or sets the nu02 component of the moment of the blob
        /// </summary>
        public double nu02
        {
            get { return nu02Value; }
            set { nu02Value = value; }
        }
        /// <summary>
        /// Gets or sets the nu30 component of the moment of the blob
        /// </summary>
        public double nu30
        {
            get { return nu30Value; }
            set { nu30Value = value; }
        }
        /// <summary>
        /// Gets or sets the nu21 component of the moment of the blob
        /// </summary>
        public double nu21
        {
            get { return nu21Value; }
            set { nu21Value = value; }
        }
        /// <summary>
        /// Gets or sets the nu12 component of the moment of the blob
        /// </summary>
        public double nu12
        {
            get { return nu12Value; }
            set { nu12Value = value; }
        }
        /// <summary>
        /// Gets or sets the nu03 component of the moment of the blob
        /// </summary>
        public double nu03
        {
            get { return nu03Value; }
            set { nu03Value = value; }
        }
        /// <summary>
        /// Gets or sets the hu1 component of the moment of the blob
        /// </summary>
        public double hu1
        {
            get { return hu1Value; }
            set { hu1Value = value; }
        }
        /// <summary>
        /// Gets or sets the hu2 component of the moment of the blob
        /// </summary>
        public double hu2
        {
            get { return hu2Value; }
            set { hu2Value = value; }
        }
        /// <summary>
        /// Gets or sets the hu3 component of the moment of the blob
        /// </summary>
        public double hu3
        {
            get { return hu3Value; }
            set { hu3Value = value; }
        }
        /// <summary>
        /// Gets or sets the hu4 component of the moment of the blob
        /// </summary>
        public double hu4
        {
            get { return hu4Value; }
            set { hu4Value = value; }
        }
        /// <summary>
        /// Gets or sets the hu5 component of the moment of the blob
        /// </summary>
        public double hu5
        {
            get { return hu5Value; }
            set { hu5Value = value; }
        }
        /// <summary>
        /// Gets or sets the hu6 component of the moment of the blob
        /// </summary>
        public double hu6
        {
            get { return hu6Value; }
            set { hu6Value = value; }
        }
        /// <summary>
        /// Gets or sets the hu7 component of the moment of the blob
        /// </summary>
        public double hu7
        {
            get { return hu7Value; }
            set { hu7Value = value; }
        }


        #region Members

        /// <summary>
        /// Gibt eine Kopie der aktuellen <see cref="Blob"/>n-Instanz zurück.
        /// </summary>
        /// <returns>Neue Kopie der Instanz</returns>
        public Object Clone()
        {
            // MemberwiseClone copies every field as is, so the copy first shares the same Bitmap
            // objects and the same contour and histogram arrays as this instance. The two bitmaps
            // are replaced below. Contour and HistogrammValues stay shared, so changing an element
            // of either array through one blob also changes it in the other.
            Blob copyblob = (Blob)this.MemberwiseClone();
            if (BitmapCalc != null)
            {
                // A new Bitmap is built so that the copy owns its own image. Without this,
                // disposing either blob would release the image the other one still points to.
                copyblob.BitmapCalc = new Bitmap(BitmapCalc);
            }
            else
            {
                // The memberwise copy already holds null here. The assignment only states that a
                // missing grey image stays missing in the copy.
                copyblob.BitmapCalc = null;
            }
            if (BitmapColor != null)
            {
                // Same reason as for the grey image: the copy gets its own colour bitmap, so each
                // blob can be disposed without touching the other's image.
                copyblob.BitmapColor = new Bitmap(BitmapColor);
            }
            else
            {
                // The copy keeps no colour image when this blob has none. Callers must therefore
                // check BitmapColor for null on a copy just as they would on the original.
                copyblob.BitmapColor = null;
            }
            // The result is typed as Object because of ICloneable, so callers cast it back to
            // Blob. The copy owns two new bitmaps and must be disposed on its own.
            return copyblob;
        }
        /// <summary>
        /// Gib den nicht verwalteten Speicher von <see cref="Blob"/> wieder frei
        /// und führt anwendungsspezifische Aufgaben durch.
        /// Gibt Speicher, der von verwalteten und nicht verwalteten Ressourcen belegt wird, frei. 
        /// </summary>
        public void Dispose()
        {
            // Each bitmap is released and then set to null. A second call to Dispose then finds
            // nothing to release and does no work, and later reads of the property return null
            // instead of a disposed image.
            if (BitmapCalc != null)
            {
                // Dispose releases the GDI+ image behind the bitmap. This also happens to a bitmap
                // that was handed in through the setter and may still be in use elsewhere, so a
                // caller that shares a bitmap with a blob must not use it after the blob is
                // disposed.
                BitmapCalc.Dispose();
                BitmapCalc = null;
            }
            // The colour image is checked on its own, so a blob that has only one of the two
            // images can still be disposed.
            if (BitmapColor != null)
            {
                BitmapColor.Dispose();
                BitmapColor = null;
            }
        }
        #endregion
    }
}
