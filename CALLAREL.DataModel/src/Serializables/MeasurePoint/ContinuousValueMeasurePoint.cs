/*
 * Keeps a measure point whose measurements arrive either as series of raw values or as ready
 * defining values. Each series in ValueLists is reduced to one robust value in DefiningValueList.
 * The mean of that list becomes DefiningValue through the base CalculateDefiningValue, which calls
 * CalculateAverage. The Set and Append methods change the lists and then either recalculate or
 * write DefiningValue directly; the variants that take a defining value skip the robust
 * calculation.
 */
using JALDATIX.HMath;
using CALLAREL.DataModel.Definitions.Enums;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CALLAREL.DataModel.Serializables.MeasurePoint
{
    [Serializable]
    public class ContinuousValueMeasurePoint : MeasurePointBase
    {
        /// <summary>
        /// How many trailing values of each series enter the robust average; null uses the whole
        /// series.
        /// </summary>
        private Int32? _numberLastValuesForAverage;

        #region PROPERTIES

        public List<Double> DefiningValueList { get; internal set; }

        public List<List<Double>> ValueLists { get; internal set; }

        #endregion PROPERTIES

        #region CONSTRUCTORS

        public ContinuousValueMeasurePoint(SkinAnalysisType skinAnalysisType, Serializables.MeasurementInterpretation.MeasurementInterpretationRange interpretationRange,
            PhysicalMeasurePoint physicalMeasurePoint, Int32? numberLastValuesForAverage = null, PhysicalMeasurePoint? visualMeasurePoint = null, Boolean isMeasurementValuesHidden = false)
            : base(skinAnalysisType, interpretationRange, physicalMeasurePoint, visualMeasurePoint, isMeasurementValuesHidden)
        {
            ValueLists = new();
            DefiningValueList = new();

            _numberLastValuesForAverage = numberLastValuesForAverage;
        }

        #endregion CONSTRUCTORS

        public override Int32 NumberOfMeasurements
        {
            // Counts defining values, not raw series.
            get => DefiningValueList.Count;
        }

        protected override Double? CalculateAverage()
        {
            // if values are given -> calculate Values properties
            if (ValueLists.Count > 0)
            {
                // The list is rebuilt from the series on every calculation, so a value added with
                // AppendDefiningValue is kept only while ValueLists is empty.
                DefiningValueList.Clear();

                foreach (var values in ValueLists)
                {
                    // Number of leading values skipped so only the last N remain; for a series of
                    // 10 values and N = 4 this is 6, so the last 4 are averaged.
                    var leftOutLastValues = _numberLastValuesForAverage.HasValue ? values.Count() - _numberLastValuesForAverage.Value : 0;
                    // When N exceeds the series length, e.g. N = 15 for 10 values, the difference
                    // is -5 and is clamped to 0 so the whole series is used.
                    leftOutLastValues = leftOutLastValues < 0 ? 0 : leftOutLastValues;

                    var robustEstimate = MathHelper.CalculateRobustAverage(values.Skip(leftOutLastValues).ToArray());
                    var robustValue = robustEstimate.RobustAverage;

                    DefiningValueList.Add(robustValue);
                }
            }

            // With no series and no directly appended values the result is null, which makes
            // AllMeasurementsPopulated false.
            if (DefiningValueList.Count > 0)
            {
                return DefiningValueList.Average();
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Appends new values. Calculates new defining values based on them.
        /// </summary>
        /// <param name="values">Values to append.</param>
        public void AppendValues(List<Double> values)
        {
            ValueLists.Add(values);

            CalculateDefiningValue();
        }

        /// <summary>
        /// Set new values and calculates defining values.
        /// </summary>
        public void SetValues(List<Double> values)
        {
            ValueLists.Clear();
            ValueLists.Add(values);

            CalculateDefiningValue();
        }

        /// <summary>
        /// Appends new defining value to DefiningValueList.
        /// Calculates average from DefiningValueList and sets in DefiningValue property.
        /// </summary>
        public void AppendDefiningValue(Double value)
        {
            DefiningValueList.Add(value);

            CalculateDefiningValue();
        }

        /// <summary>
        /// Sets the given value directly as DefiningValue.
        /// </summary>
        public void SetDefiningValue(Double value)
        {
            // Bypasses CalculateAverage and the lists, so DefiningValueCalculated is not raised
            // and the next recalculation overwrites this value.
            DefiningValue = value;

            OnDefiningValueChanged();
        }

        public void SetValuesAndDefiningValue(List<Double> values, Double definingValue)
        {
            ValueLists.Clear();
            ValueLists.Add(values);

            DefiningValueList.Clear();
            DefiningValueList.Add(definingValue);

            // The given value stands even if the robust average of the values differs, until
            // CalculateDefiningValue runs again.
            DefiningValue = definingValue;

            OnDefiningValueChanged();
        }

        public void AppendValuesAndDefiningValue(List<Double> values, double definingValue)
        {
            ValueLists.Add(values);

            DefiningValueList.Add(definingValue);
            // Averaged directly over the stored defining values, without recomputing robust values
            // for the series.
            DefiningValue = DefiningValueList.Average();

            OnDefiningValueChanged();
        }

        protected override void ValuesCleared()
        {
            ValueLists.Clear();
            DefiningValueList.Clear();
        }

        public override void DeleteLastValue()
        {
            if(ValueLists.Count > 0)
            {
                ValueLists.RemoveAt(ValueLists.Count - 1);
            }

            if(DefiningValueList.Count > 0)
            {
                DefiningValueList.RemoveAt(DefiningValueList.Count - 1);
            }

            // With defining values left, the mean is taken directly and no change event is raised;
            // only when none remain does the full calculation run, which yields null or rebuilds
            // from the remaining series.
            if(DefiningValueList.Count > 0)
            {
                DefiningValue = DefiningValueList.Average();
            }
            else
            {
                CalculateDefiningValue();
            }
        }
    }
}
