using JALDATIX.Standard.Classes;
using CALLAREL.DataModel.Definitions.Enums;
using System;

namespace CALLAREL.Standard.ViewModels.Container
{
    /// <summary>
    /// Shared image data for one analysis image; subclasses add what the image refers to, a measure
    /// point or an angle.
    /// </summary>
    public abstract class AnalysisImageContainerBase : Notifier
    {
        #region analysis type

        SkinAnalysisType runtime_analysisType;

        /// <summary>
        /// Get the <see cref="SkinAnalysisType"/> for which the images have been taken.
        /// </summary>
        public SkinAnalysisType SkinAnalysisType { get => runtime_analysisType; internal set => SetProperty(ref runtime_analysisType, value, nameof(SkinAnalysisType)); }

        #endregion

        #region image type

        ImageType runtime_imageType;

        /// <summary>
        /// Get the <see cref="ImageType"/> of the images.
        /// </summary>
        public ImageType ImageType { get => runtime_imageType; internal set => SetProperty(ref runtime_imageType, value, nameof(ImageType)); }

        #endregion

        #region timestamp       

        DateTime runtime_timeStamp;

        /// <summary>
        /// Get the <see cref="DateTime"/> of the date when the images have been taken.
        /// </summary>
        public DateTime TimeStamp { get => runtime_timeStamp; internal set => SetProperty(ref runtime_timeStamp, value, nameof(TimeStamp)); }

        #endregion

        #region image path

        string runtime_imagePath;

        /// <summary>
        /// Get the image <see cref="string"/> which refers to an image.
        /// </summary>
        public string ImagePath { get => runtime_imagePath; internal set => SetProperty(ref runtime_imagePath, value, nameof(ImagePath)); }

        #endregion

        #region skin area remark

        string? runtime_skinAreaRemark;

        /// <summary>
        /// Get the remark/description about the positioning of the skin area, 
        /// e.g. "Left edge of trapezoid".
        /// </summary>
        public string? SkinAreaRemark { get => runtime_skinAreaRemark; internal set => SetProperty(ref runtime_skinAreaRemark, value, nameof(SkinAreaRemark)); }

        #endregion    

        #region image remark

        string? runtime_imageRemark;

        /// <summary>
        /// Get the image remark/description about, e.g. the start/end time of analysis,
        /// depending on the <see cref="ImageType"/>.
        /// </summary>
        public string? ImageRemark { get => runtime_imageRemark; internal set => SetProperty(ref runtime_imageRemark, value, nameof(ImageRemark)); } 

        #endregion

        #region convenience properties

        /// <summary>
        /// Whitespace-only remarks count as absent, e.g. SkinAreaRemark " " with ImageRemark null
        /// gives false.
        /// </summary>
        public bool HasAnyRemark => !string.IsNullOrWhiteSpace(SkinAreaRemark) || !string.IsNullOrWhiteSpace(ImageRemark);

        #endregion

        #region ctor

        /// <summary>
        /// Both remarks are optional and default to null; HasAnyRemark raises no notice of its own
        /// when they are set.
        /// </summary>
        public AnalysisImageContainerBase
        (
            SkinAnalysisType analysisType,
            ImageType imageType,
            DateTime timeStamp,
            string imagePath,
            string? skinAreaRemark = null,
            string? imageRemark = null
        )
        {
            SkinAnalysisType = analysisType;
            ImageType = imageType;
            TimeStamp = timeStamp;
            ImagePath = imagePath;
            SkinAreaRemark = skinAreaRemark;
            ImageRemark = imageRemark;
        }

        #endregion
    }
}
