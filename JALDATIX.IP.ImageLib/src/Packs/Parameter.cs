/*
 * Holds the settings for blob analysis: colour channel and filter sizes, plus area,
 * colour-distance, eccentricity and circularity ranges that are each switched on by a Check flag.
 * It also holds the drawing colour and thickness. The constructor fills in the defaults. The
 * attributes group and describe the properties for a property grid, and the class is marked
 * serializable so that settings can be stored.
 */
using System;
using System.ComponentModel;

namespace JALDATIX.IP.ImageLib.Packs
{
    [Serializable]
    public class Parameter
    {
        /// <summary>
        /// Starts as AnalysisTyp.undef.
        /// </summary>
        [Category( "General"), Description("Für welche Analyse sollen die Parameter gelten?")]
        public AnalysisTyp Analysis { get; set; }
        #region Settings
        [ Category("Blob"), Description("save image?")]
        public bool SaveBitmap { get; set; }

        /// <summary>
        /// Check flags default to false, and Min and Max values without an explicit default start
        /// at 0.
        /// </summary>
        [Category("Blob")]
        public bool AreaCheck {get; set;}

        [ Category("Blob")]
        public int AreaMin { get; set; }

        [Category("Blob")]
        public int AreaMax { get; set; }

        [Category("Blob"), DisplayName("DeltaECheck"), Description("Delta E von AverageBlobColor und AverageBackColor")]
        public bool DeltaECheck { get; set; }

        [ Category("Blob")]
        public double DeltaEMin { get; set; }

        [Category("Blob")]
        public double DeltaEMax { get; set; }

        [Category("Blob"), DisplayName("EccentricityCheck"), Description("Moments of the second order model the object as ellipse:\n0~kreisförmig und 1~linienförmig")]
        public bool EccentricityCheck { get; set; }

        [Category("Blob")]
        public double EccentricityMin { get; set; }

        [Category("Blob")]
        public double EccentricityMax { get; set; }

        [Category("Blob"), Description("Perimeter²/Area")]
        public bool CircularityCheck { get; set; }

        [Category("Blob")]
        public double CircularityMin { get; set; }

        [Category("Blob")]
        public double CircularityMax { get; set; }

        /// <summary>
        /// Defaults to Blue, which BlobsDetection also uses for channels it does not handle
        /// separately.
        /// </summary>
        [Category("Filter")]
        public ColorChannel ColorChannel { get; set; }
        [Category("Filter")]
        public ColorChannel ColorChannel_2 { get; set; }
        [Category("Filter"), DisplayName("Blur")]
        
        public int BlurKernelSize { get; set; }
        [Category("Filter"), DisplayName("Shade Correction")]
        public int ShadeCorrectionKernelSize { get; set; }
        /// <summary>
        /// BlobsDetection casts this to byte as its threshold, so only 0 to 255 pass unchanged; the
        /// default of 144 fits.
        /// </summary>
        [Category("Filter")]
        public int ThresholdKernelSize { get; set; }
        [Category("Filter")]
        public int ThresholdOffset { get; set; }
        #endregion
        #region Colors
        [Category("Filter")]
        public int Contrasted { get; set; }

        
        /// <summary>
        /// Defaults are red 255, green 255 and blue 0, which is yellow, with a thickness of 1.
        /// </summary>
        public int DrawColorRed { get; set; }
        public int DrawColorGreen { get; set; }
        public int DrawColorBlue { get; set; }
        public int DrawThickness { get; set; }
        #endregion

        public Parameter()
        {
            Analysis = AnalysisTyp.undef;

            SaveBitmap = false;

            DrawColorBlue = 0;
            DrawColorRed = 255;
            DrawColorGreen = 255;
            DrawThickness = 1;
            // Area limits default to 50 and 100000.
            AreaMin = 50;
            AreaMax = 100000;
            ColorChannel = ColorChannel.Blue;
            BlurKernelSize = 14;
            ShadeCorrectionKernelSize = 457;
            ThresholdKernelSize = 144;
            ThresholdOffset = 4;
        }
    }
}
