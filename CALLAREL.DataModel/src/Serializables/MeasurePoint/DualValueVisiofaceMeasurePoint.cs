/*
 * Adds to the dual-value image measure point the ROI polygons that were used when analysing the
 * data. The constructor stores a copy of the given list, and clearing the values also drops the
 * ROIs, so they stay null until SetROIs is called again.
 */
using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.DataModel.Serializables.MeasurementInterpretation;
using CALLAREL.DataModel.Serializables.ROI;
using System;
using System.Collections.Generic;

namespace CALLAREL.DataModel.Serializables.MeasurePoint
{
    [Serializable]
    public class DualValueVisiofaceMeasurePoint : DualValueImageMeasurePoint, IVisiofaceMeasurePoint
    {
        #region PROPERTIES

        /// <summary>
        /// List with ROIs that were used for analyzing data.
        /// </summary>
        public List<ROIPolygon> ROIs { get; internal set; }

        #endregion PROPERTIES

        #region CONSTRUCTORS

        public DualValueVisiofaceMeasurePoint(SkinAnalysisType skinAnalysisType, MeasurementInterpretationRange firstInterpretationRange,
            MeasurementInterpretationRange secondInterpretationRange, PhysicalMeasurePoint physicalMeasurePoint, List<ROIPolygon> rois, 
            PhysicalMeasurePoint? visualMeasurePoint = null, Boolean isMeasurementValuesHidden = false)
            : base(skinAnalysisType, firstInterpretationRange, secondInterpretationRange, physicalMeasurePoint, visualMeasurePoint, isMeasurementValuesHidden)
        {
            // init
            SetROIs(rois);
        }

        #endregion CONSTRUCTORS

        #region PUBLIC METHODS

        public void SetROIs(List<ROIPolygon> rois)
        {
            // A null argument leaves the current ROIs unchanged, so a point built with null rois
            // keeps ROIs null.
            if (rois != null)
            {
                // Copies the list but not the polygons: later changes to the caller's list don't
                // affect ROIs, but moving a shared polygon does.
                ROIs = new List<ROIPolygon>(rois);
            }
        }

        protected override void ValuesCleared()
        {
            base.ValuesCleared();

            ROIs = null;
        }

        #endregion PUBLIC METHODS
    }
}
