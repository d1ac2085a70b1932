using Newtonsoft.Json;
using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.DataModel.Serializables.MeasurementInterpretation;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CALLAREL.DataModel.Serializables.MeasurePoint
{
    /// <summary>
    /// Measure point with two defining values, each averaged from the measured dual values.
    /// </summary>
    [Serializable]
    public class DualValueMeasurePoint : MeasurePointBase
    {
        [field: NonSerialized]
        public event EventHandler SecondDefiningValueChanged;

        [NonSerialized]
        private Boolean _isSecondDefiningValueChanged;

        #region PROPERTIES

        /// <summary>
        /// List of all measured dual values.
        /// </summary>
        public List<DualValueSet> DualValues { get; internal set; }

        /// <summary>
        /// Average value of the second measured dual values.
        /// </summary>
        public Double? SecondDefiningValue { get; internal set; }

        [JsonIgnore]
        public MeasurementInterpretationRange SecondInterpretationRange { get; internal set; }

        #endregion PROPERTIES

        #region CONSTRUCTORS

        public DualValueMeasurePoint(SkinAnalysisType skinAnalysisType, MeasurementInterpretationRange interpretationRange,
            MeasurementInterpretationRange secondInterpretationRange, PhysicalMeasurePoint physicalMeasurePoint,
            PhysicalMeasurePoint? visualMeasurePoint = null, Boolean isMeasurementValuesHidden = false)
            : base(skinAnalysisType, interpretationRange, physicalMeasurePoint, visualMeasurePoint, isMeasurementValuesHidden)
        {
            // init 
            DualValues = new List<DualValueSet>();

            // The second range receives the current second value, which is still null during
            // construction.
            SecondInterpretationRange = secondInterpretationRange;
            OnSecondInterpretationRangeChanged();
        }

        #endregion CONSTRUCTORS

        public override List<Serializables.MeasurementInterpretation.MeasurementInterpretationRange> Interpretations
        {
            get
            {
                List<Serializables.MeasurementInterpretation.MeasurementInterpretationRange> interpretations = new();
                interpretations.Add(InterpretationRange);
                interpretations.Add(SecondInterpretationRange);
                return interpretations;
            }
        }

        public override List<Double?> DefiningValues
        {
            get
            {
                List<Double?> value = new();
                value.Add(DefiningValue);
                value.Add(SecondDefiningValue);
                return value;
            }
        }

        public override int NumberOfMeasurements
        {
            get => DualValues.Count;
        }

        /// <summary>
        /// Both averages come from the same pairs, so they are either both set or both null.
        /// </summary>
        protected override Double? CalculateAverage()
        {
            if (DualValues.Count > 0)
            {
                // The second average is set here as a side effect; when it differs from the
                // previous one, the second-value change handler is called once the first average
                // is set too.
                SetSecondDefiningValue(DualValues.Select(x => x.SecondValue).Average());
                return DualValues.Select(x => x.FirstValue).Average();
            }
            else
            {
                SetSecondDefiningValue(null);
                return null;
            }
        }

        /// <summary>
        /// Appends new dual value, calculates average.
        /// </summary>
        /// <param name="firstValue">First defining value.</param>
        /// <param name="secondValue">Second defining value.</param>
        public void AppendValue(Double firstValue, Double secondValue)
        {
            DualValues.Add(new DualValueSet(firstValue, secondValue));

            CalculateDefiningValue();
        }

        /// <summary>
        /// Sets dual value, calculates average.
        /// </summary>
        /// <param name="firstValue">First defining value.</param>
        /// <param name="secondValue">Second defining value.</param>
        public void SetValue(Double firstValue, Double secondValue)
        {
            DualValues.Clear();

            DualValues.Add(new DualValueSet(firstValue, secondValue));

            CalculateDefiningValue();
        }

        /// <summary>
        /// Recalculation after clearing turns the defining value to null and raises the change
        /// event if it was set before.
        /// </summary>
        protected override void ValuesCleared()
        {
            DualValues.Clear();

            SetSecondDefiningValue(null);
            CalculateDefiningValue();
        }

        /// <summary>
        /// Removing from an empty list is skipped, but a recalculation still runs, which raises the
        /// calculated event.
        /// </summary>
        public override void DeleteLastValue()
        {
            if (DualValues.Count > 0)
            {
                DualValues.RemoveAt(DualValues.Count - 1);
            }

            CalculateDefiningValue();
        }

        /// <summary>
        /// Called when SecondDefiningValue has changed.
        /// </summary>
        protected virtual void OnSecondDefiningValueChanged()
        {
            // The range value is only updated when a second range is set.
            if (SecondInterpretationRange != null)
            {
                SecondInterpretationRange.Value = SecondDefiningValue;
            }

            SecondDefiningValueChanged?.Invoke(this, EventArgs.Empty);
            OnDefiningValuesChanged();
        }

        private void SetSecondDefiningValue(Double? value)
        {
            _isSecondDefiningValueChanged |= SecondDefiningValue != value;
            SecondDefiningValue = value;
        }

        protected override void OnDefiningValueCalculated()
        {
            base.OnDefiningValueCalculated();

            if (_isSecondDefiningValueChanged)
            {
                _isSecondDefiningValueChanged = false;
                OnSecondDefiningValueChanged();
            }
        }

        /// <summary>
        /// Called when SecondInterpretationRange has changed.
        /// </summary>
        protected virtual void OnSecondInterpretationRangeChanged()
        {
            if (SecondInterpretationRange != null)
            {
                SecondInterpretationRange.Value = SecondDefiningValue;
            }
        }
    }
}
