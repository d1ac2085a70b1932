/*
 * Adds a list of ROI polygons to the image measure point. The constructor copies the given list
 * into a new one, so later changes to the caller's list are not seen here. Clearing the values
 * disposes the image sets through the base class and drops the ROIs altogether.
 */
using System;
using System.Collections.Generic;
using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.DataModel.Serializables.MeasurementInterpretation;
using CALLAREL.DataModel.Serializables.ROI;

namespace CALLAREL.DataModel.Serializables.MeasurePoint
{
    [Serializable]
    public class SingleValueVisiofaceMeasurePoint : SingleValueImageMeasurePoint, IVisiofaceMeasurePoint
    {
        #region Measurement Properties
        public List<ROIPolygon> ROIs { get; internal set; }
        #endregion

        #region Constructor
        public SingleValueVisiofaceMeasurePoint(SkinAnalysisType skinAnalysisType,
            MeasurementInterpretationRange interpretationRange,
            PhysicalMeasurePoint physicalMeasurePoint,
            List<ROIPolygon> rois,
            PhysicalMeasurePoint? visualMeasurePoint = null,
            bool isMeasurementValuesHidden = false) :
            base(skinAnalysisType, interpretationRange, physicalMeasurePoint, visualMeasurePoint, isMeasurementValuesHidden)
        {
            this.SetROIs(rois);
        }
        #endregion

        #region Methods
        /// <summary>
        /// A null argument leaves ROIs untouched, so a point constructed with null rois keeps ROIs
        /// as null.
        /// </summary>
        public void SetROIs(List<ROIPolygon> rois)
        {
            if (rois != null)
            {
                this.ROIs = new List<ROIPolygon>(rois);
            }
        }

        /// <summary>
        /// The base class clears images and values first; ROIs is then set to null rather than
        /// emptied, so code reading ROIs after a clear must expect null.
        /// </summary>
        protected override void ValuesCleared()
        {
            base.ValuesCleared();
            this.ROIs = null;
        }
        #endregion
    }
}
