/*
 * Holds the settings for one image analysis as a serializable set of auto-properties, with
 * defaults filled in by the constructor. The System.ComponentModel attributes (Category,
 * Description, DisplayName) group and label the properties when they are shown in a property grid.
 * Blob checks come as a flag plus a Min/Max pair, and filter and drawing options are plain values.
 * No property checks its range or how it relates to other properties.
 */
using Emgu.CV;
using Emgu.CV.Structure;
using System;
using System.ComponentModel;

namespace JALDATIX.IP.ImageAnalyzer
{
    /// <summary>
    /// Speichert die zu verwendenden Parameter für die Analyse
    /// </summary>
    [Serializable]
    public class AnalysisParams
    {
        #region --- Properties ---

        /// <summary>
        /// The "General" category keeps the analysis type apart from the "Blob" and "Filter" groups
        /// in a property grid.
        /// </summary>
        [Category("General")]
        [Description("Für welche Analyse sollen die Parameter gelten?")]
        public Common.AnalysisType Analysis
        {
            get;
            set;
        }

        [Category("Blob")]
        [Description("save image?")]
        public bool SaveBitmap
        {
            get;
            set;
        }

        [Category("Blob")]
        public bool AreaCheck
        {
            get;
            set;
        }

        [Category("Blob")]
        public int AreaMin
        {
            get;
            set;
        }

        [Category("Blob")]
        public int AreaMax
        {
            get;
            set;
        }

        /// <summary>
        /// Used together with DeltaEMin and DeltaEMax. The constructor leaves all three unset, so
        /// the check is false and both bounds are 0 by default.
        /// </summary>
        [Category("Blob")]
        [DisplayName("DeltaECheck")]
        [Description("Delta E von AverageBlobColor und AverageBackColor")]
        public bool DeltaECheck
        {
            get;
            set;
        }

        [Category("Blob")]
        public double DeltaEMin
        {
            get;
            set;
        }

        [Category("Blob")]
        public double DeltaEMax
        {
            get;
            set;
        }

        /// <summary>
        /// As the description says, values near 0 mean round and values near 1 mean line-like. The
        /// constructor sets no default for the flag or its bounds.
        /// </summary>
        [Category("Blob")]
        [DisplayName("EccentricityCheck")]
        [Description("Moments of the second order model the object as ellipse:\n0~kreisförmig und 1~linienförmig")]
        public bool EccentricityCheck
        {
            get;
            set;
        }

        [Category("Blob")]
        public double EccentricityMin
        {
            get;
            set;
        }

        [Category("Blob")]
        public double EccentricityMax
        {
            get;
            set;
        }

        /// <summary>
        /// Under the described formula Perimeter²/Area, a perfect circle gives 4π, about 12.57, and
        /// longer shapes give larger values. CircularityMin and CircularityMax therefore start at 0
        /// unless they are set.
        /// </summary>
        [Category("Blob")]
        [Description("Perimeter²/Area")]
        public bool CircularityCheck
        {
            get;
            set;
        }

        [Category("Blob")]
        public double CircularityMin
        {
            get;
            set;
        }

        [Category("Blob")]
        public double CircularityMax
        {
            get;
            set;
        }

        /// <summary>
        /// Has no Category attribute, so a property grid lists it outside the named groups. The
        /// constructor sets it to 10.
        /// </summary>
        public double Contrasted
        {
            get;
            set;
        }
        #region Filter Options

        [Category("Filter")]
        public ColorChannel ColorChannel
        {
            get;
            set;
        }
        /// <summary>
        /// Not set in the constructor, so it keeps the enum's zero-valued member.
        /// </summary>
        [Category("Filter")]
        public ColorChannel SecondColorChannel
        {
            get;
            set;
        }
        /// <summary>
        /// DisplayName shows only "Blur". No code here forces the kernel size to be odd or
        /// positive.
        /// </summary>
        [Category("Filter")]
        [DisplayName("Blur")]
        public int BlurKernelSize
        {
            get;
            set;
        }
        [Category("Filter")]
        [DisplayName("Shade Correction")]
        public int ShadeCorrectionKernelSize
        {
            get;
            set;
        }
        [Category("Filter")]
        public int ThresholdKernelSize
        {
            get;
            set;
        }
        [Category("Filter")]
        public int ThresholdOffset
        {
            get;
            set;
        }
        #endregion

        /// <summary>
        /// The drawing properties come in two sets (plain and "2"). Each color is stored as
        /// separate integer components with no range check.
        /// </summary>
        public int DrawColorRed
        {
            get;
            set;
        }
        public int DrawColorGreen
        {
            get;
            set;
        }
        public int DrawColorBlue
        {
            get;
            set;
        }
        public int DrawThickness
        {
            get;
            set;
        }
        public int DrawColorRed2
        {
            get;
            set;
        }
        public int DrawColorGreen2
        {
            get;
            set;
        }
        public int DrawColorBlue2
        {
            get;
            set;
        }
        public int DrawThickness2
        {
            get;
            set;
        }
        #endregion Properties

        #region Construktor
        /// <summary>
        /// Properties not assigned here keep their C# defaults, so every "Check" flag starts false
        /// and the DeltaE, Eccentricity and Circularity bounds start at 0.
        /// </summary>
        public AnalysisParams()
        {
            SaveBitmap = false;
            DrawColorBlue = 0;
            DrawColorRed = 255;
            DrawColorGreen = 255;
            DrawThickness = 1;
            DrawColorBlue2 = 0;
            DrawColorRed2 = 0;
            DrawColorGreen2 = 255;
            DrawThickness2 = 1;
            AreaMin = 50;
            AreaMax = 100000;
            Contrasted = 10;
            ColorChannel = ColorChannel.Blue;
            BlurKernelSize = 14;
            ShadeCorrectionKernelSize = 457;
            ThresholdKernelSize = 144;
            ThresholdOffset = 4;
        }
        #endregion Construktor
    }
}
