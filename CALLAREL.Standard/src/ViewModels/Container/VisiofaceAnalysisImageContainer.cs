/*
 * Extends the image container base with the VisiofaceAngle that the images refer to. The remaining
 * arguments, with both remarks defaulting to null, go straight to the base constructor.
 */
using CALLAREL.DataModel.Definitions.Enums;
using System;

namespace CALLAREL.Standard.ViewModels.Container
{
    public class VisiofaceAnalysisImageContainer : AnalysisImageContainerBase
    {
        #region angle

        VisiofaceAngle runtime_angle;

        /// <summary>
        /// Get the <see cref="VisiofaceAngle"/> which the images refer to.
        /// </summary>
        public VisiofaceAngle Angle { get => runtime_angle; internal set => SetProperty(ref runtime_angle, value, nameof(Angle)); }

        #endregion

        #region ctor

        public VisiofaceAnalysisImageContainer
        (
            VisiofaceAngle angle,
            SkinAnalysisType analysisType,
            ImageType imageType,
            DateTime timeStamp,
            string imagePath,
            string? skinAreaRemark = null,
            string? imageRemark = null
        )
            : base(analysisType, imageType, timeStamp, imagePath, skinAreaRemark, imageRemark)
        {
            // Set last, after the base constructor has filled the shared image properties.
            Angle = angle;
        }

        #endregion
    }
}
