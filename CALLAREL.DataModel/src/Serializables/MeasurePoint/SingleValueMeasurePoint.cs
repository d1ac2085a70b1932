/*
 * Keeps repeated measurements of one quantity as a list of doubles and reports their count and
 * mean to the base class. Each change to the list (append, set, clear, delete last) is followed by
 * CalculateDefiningValue from the base class, so the derived value always reflects the current
 * list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.DataModel.Serializables.MeasurementInterpretation;

namespace CALLAREL.DataModel.Serializables.MeasurePoint
{
    [Serializable]
    public class SingleValueMeasurePoint : MeasurePointBase, ISingleValueMeasurePoint
    {
        #region Measurement Properties
        public List<double> Values { get; internal set; }
        #endregion

        #region Constructor
        public SingleValueMeasurePoint(SkinAnalysisType skinAnalysisType,
            MeasurementInterpretationRange interpretationRange,
            PhysicalMeasurePoint physicalMeasurePoint,
            PhysicalMeasurePoint? visualMeasurePoint = null,
            bool isMeasurementValuesHidden = false) :
            base(skinAnalysisType, interpretationRange, physicalMeasurePoint, visualMeasurePoint, isMeasurementValuesHidden)
        {
            this.Values = new List<double>();
        }
        #endregion

        #region Methods
        public override int NumberOfMeasurements
        {
            get
            {
                return this.Values.Count;
            }
        }

        /// <summary>
        /// Returns null for an empty list instead of calling Average, which would throw; values 2,
        /// 4 and 9 give 5.
        /// </summary>
        protected override double? CalculateAverage()
        {
            if (this.Values.Count > 0)
            {
                return this.Values.Average();
            }
            return null;
        }

        public void AppendValue(double value)
        {
            this.Values.Add(value);
            this.CalculateDefiningValue();
        }

        /// <summary>
        /// Discards all earlier values, so after the call Values holds exactly this one number.
        /// </summary>
        public void SetValue(double value)
        {
            this.Values.Clear();
            this.Values.Add(value);
            this.CalculateDefiningValue();
        }

        protected override void ValuesCleared()
        {
            this.Values.Clear();
            this.CalculateDefiningValue();
        }

        /// <summary>
        /// On an empty list nothing is removed, but the defining value is still recalculated.
        /// </summary>
        public override void DeleteLastValue()
        {
            if (this.Values.Count > 0)
            {
                this.Values.RemoveAt(this.Values.Count - 1);
            }
            this.CalculateDefiningValue();
        }
        #endregion
    }
}
