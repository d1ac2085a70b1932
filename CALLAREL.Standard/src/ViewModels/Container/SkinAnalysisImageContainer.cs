/*
 * Extends the image container base with the physical measure point the images refer to. Every
 * other argument, including the two optional remarks, is passed unchanged to the base constructor.
 */
using CALLAREL.DataModel.Definitions.Enums;
using System;

namespace CALLAREL.Standard.ViewModels.Container
{
    public class SkinAnalysisImageContainer : AnalysisImageContainerBase
    {
        #region measure point

        PhysicalMeasurePoint runtime_measurePoint;

        /// <summary>
        /// Get the <see cref="PhysicalMeasurePoint"/> which the images refer to.
        /// </summary>
        public PhysicalMeasurePoint MeasurePoint { get => runtime_measurePoint; internal set => SetProperty(ref runtime_measurePoint, value, nameof(MeasurePoint)); }

        #endregion

        #region ctor

        public SkinAnalysisImageContainer
        (
            PhysicalMeasurePoint measurePoint,
            SkinAnalysisType analysisType,
            ImageType imageType,
            DateTime timeStamp,
            string imagePath,
            string? skinAreaRemark = null,
            string? imageRemark = null
        )
            : base(analysisType, imageType, timeStamp, imagePath, skinAreaRemark, imageRemark)
        {
            // Runs after the base constructor, so all inherited properties are already set when
            // MeasurePoint is assigned and its change raised.
            MeasurePoint = measurePoint;
        }

        #endregion
    }
}
