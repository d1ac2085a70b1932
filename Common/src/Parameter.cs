/*
 * Defines the analysis, gender, session and colour-channel enums and a serializable settings class
 * that holds one analysis's blob-filter limits, preprocessing kernel sizes and two overlay pen
 * styles. The Category, DisplayName and Description attributes group and label the properties for
 * property-grid style editors. The constructor supplies the defaults. Serializable lets the whole
 * object go through BinaryFormatter.
 */
using System;
using System.ComponentModel;

//! Namespace Common 
namespace Common
{
    public enum AnalysisType { Original, Transparency, Pores, Spots, Wrinkles, Pigmentation, Redness, Homogeneity}
    public enum Gender { Female, Male}
    public enum Gender_Group { Female, Male, Both }
    public enum SessionType { VisioFace1000D, VisioFace1300D, VisioFace2000D, VisioFaceLite, HandCamera}

    /// <summary>
    /// B, G and R index the channels of a BGR image; V is the value channel of HSV; Sum (all
    /// channels as grey) is what Natural selects.
    /// </summary>
    public enum ColorChannel { Natural, Red, Green, Blue, V, B = 0, G = 1, R = 2, Sum = Natural }

    //! Parameter class 
    [Serializable]
    public class Parameter
    {
        #region general settings
        [Category("General")]
        [Description("Für welche Analyse sollen die Parameter gelten?")]
        public AnalysisType Analysis { get; set; }
        #endregion

        #region Blob

        [Category("Blob")] [Description("save image?")]
        public bool SaveBitmap { get; set; }

        [Category("Blob")]
        public bool AreaCheck { get; set; }
        [Category("Blob")]
        public int AreaMin { get; set; }
        [Category("Blob")]
        public int AreaMax { get; set; }

        [Category("Blob")]
        [DisplayName("DeltaECheck")]
        [Description("Delta E von AverageBlobColor und AverageBackColor")]
        public bool DeltaECheck { get; set; }
        [Category("Blob")]
        public double DeltaEMin { get; set; }
        [Category("Blob")]
        public double DeltaEMax { get; set; }

        [Category("Blob")]
        [DisplayName("EccentricityCheck")]
        [Description("Moments of the second order model the object as ellipse:\n0~kreisförmig und 1~linienförmig")]
        public bool EccentricityCheck { get; set; }
        [Category("Blob")]
        public double EccentricityMin { get; set; }
        [Category("Blob")]
        public double EccentricityMax { get; set; }

        /// <summary>
        /// A perfect circle gives the minimum ratio of 4π, about 12.57, and longer or more ragged
        /// outlines give larger values.
        /// </summary>
        [Category("Blob")]
        [Description("Perimeter²/Area")]
        public bool CircularityCheck { get; set; }
        [Category("Blob")]
        public double CircularityMin { get; set; }
        [Category("Blob")]
        public double CircularityMax { get; set; }

        /// <summary>
        /// Without a Category attribute this and the Draw properties fall into the editor's default
        /// group.
        /// </summary>
        public double Contrasted { get; set; }
        #endregion

        #region filter preprocessing
        /// <summary>
        /// The default is Blue (3). B is 0, so Blue is a different value from B, and a Blue setting
        /// does not index the blue channel of a BGR image.
        /// </summary>
        [Category("Filter")]
        public ColorChannel ColorChannel { get; set; }
        /// <summary>
        /// The constructor does not set this, so it starts at 0, which is Natural, B and Sum at
        /// once.
        /// </summary>
        [Category("Filter")]
        public ColorChannel ColorChannel_2 { get; set; }

        [Category("Filter")]
        [DisplayName("Blur")]
        public int BlurKernelSize { get; set; }
        [Category("Filter")]
        [DisplayName("Shade Correction")]
        public int ShadeCorrectionKernelSize { get; set; }
        [Category("Filter")]
        public int ThresholdKernelSize { get; set; }
        [Category("Filter")]
        public int ThresholdOffset { get; set; }

        #endregion


        /// <summary>
        /// Together these give the first overlay pen; the default of 255, 255, 0 is yellow with a
        /// thickness of 1.
        /// </summary>
        public int DrawColorRed { get; set; }
        public int DrawColorGreen { get; set; }
        public int DrawColorBlue { get; set; }
        public int DrawThickness { get; set; }

        /// <summary>
        /// The second overlay pen defaults to 0, 255, 0, which is green, with a thickness of 1.
        /// </summary>
        public int DrawColorRed2 { get; set; }
        public int DrawColorGreen2 { get; set; }
        public int DrawColorBlue2 { get; set; }
        public int DrawThickness2 { get; set; }


        /// <summary>
        /// Properties left out here keep their type defaults. Every Check flag starts false, and
        /// the DeltaE, Eccentricity and Circularity limits start at 0.
        /// </summary>
        public Parameter()
        {
            //General Settings
            this.Analysis = AnalysisType.Original;

            //OverLayMap
            this.SaveBitmap = false;
            this.DrawColorBlue = 0;
            this.DrawColorRed = 255;
            this.DrawColorGreen = 255;
            this.DrawThickness = 1;

            this.DrawColorBlue2 = 0;
            this.DrawColorRed2 = 0;
            this.DrawColorGreen2 = 255;
            this.DrawThickness2 = 1;

            //Filter Preprocessing
            this.AreaMin = 50;
            this.AreaMax = 100000;
            this.Contrasted = 10;
            this.ColorChannel = Common.ColorChannel.Blue;
            this.BlurKernelSize = 14;
            this.ShadeCorrectionKernelSize = 457;
            this.ThresholdKernelSize = 144;
            this.ThresholdOffset = 4;
        }
    }
}
