using Newtonsoft.Json;
using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.DataModel.Serializables.ROI;
using System;
using System.Collections.Generic;

namespace CALLAREL.DataModel.Serializables.MeasurePoint
{
    /// <summary>
    /// Abstract implementation of IMeasurePoint;
    /// Derivated classes based on Continuous Measurement and Point Measurement.
    /// </summary>
    [Serializable]
    public abstract class MeasurePointBase : IMeasurePoint
    {
        #region EVENTS

        /// <summary>
        /// The events are excluded from binary serialization so subscribers are not carried along
        /// with the data.
        /// </summary>
        [field: NonSerialized]
        public event EventHandler DefiningValueChanged;

        [field: NonSerialized]
        public event EventHandler DefiningValuesChanged;

        [field: NonSerialized]
        public event EventHandler DefiningValueCalculated;

        #endregion EVENTS

        #region PROPERTIES

        [JsonIgnore]
        public Double? DefiningValue { get; internal set; }

        public SkinAnalysisType SkinAnalysisType { get; internal set; }

        [JsonIgnore]
        public Serializables.MeasurementInterpretation.MeasurementInterpretationRange InterpretationRange { get; internal set; }

        public ValueUnit? Unit { get; internal set; }

        [JsonIgnore]
        public Boolean IsMeasurementValuesHidden { get; internal set; }

        public PhysicalMeasurePoint PhysicalMeasurePoint { get; internal set; }

        public PhysicalMeasurePoint? VisualMeasurePoint { get; internal set; }

        public string Remark { get; set; }

        [JsonIgnore]
        public Boolean AllMeasurementsPopulated
        {
            // This only tells whether an average exists; it says nothing about how many
            // measurements were taken.
            get => DefiningValue != null;
        }

        #endregion PROPERTIES

        public virtual List<Serializables.MeasurementInterpretation.MeasurementInterpretationRange> Interpretations
        {
            get
            {
                List<Serializables.MeasurementInterpretation.MeasurementInterpretationRange> interpretations = new();
                // The list always holds exactly one entry, even when the range is null.
                interpretations.Add(InterpretationRange);
                return interpretations;
            }
        }

        public virtual List<Double?> DefiningValues
        {
            get
            {
                List<Double?> value = new();
                value.Add(DefiningValue);
                return value;
            }
        }

        public abstract int NumberOfMeasurements { get; }

        #region CONSTRUCTORS

        public MeasurePointBase(SkinAnalysisType skinAnalysisType, Serializables.MeasurementInterpretation.MeasurementInterpretationRange interpretationRange,
            PhysicalMeasurePoint physicalMeasurePoint, PhysicalMeasurePoint? visualMeasurePoint = null, Boolean isMeasurementValuesHidden = false)
        {
            SkinAnalysisType = skinAnalysisType;
            InterpretationRange = interpretationRange;
            // The constructor runs this so the range receives the current value, still null here,
            // and the unit is copied from the range.
            OnInterpretationRangeChanged();

            PhysicalMeasurePoint = physicalMeasurePoint;
            VisualMeasurePoint = visualMeasurePoint;

            IsMeasurementValuesHidden = isMeasurementValuesHidden;
        }

        #endregion CONSTRUCTORS

        /// <summary>
        /// Sets new interpretation range for this measure point.
        /// </summary>
        public void SetInterpretationRange(Serializables.MeasurementInterpretation.MeasurementInterpretationRange interpretationRange)
        {
            InterpretationRange = interpretationRange;
            OnInterpretationRangeChanged();
        }

        /// <summary>
        /// Clear all measurements values and defining values.
        /// </summary>
        public virtual void ClearValues()
        {
            ValuesCleared();
        }

        /// <summary>
        /// Calculates average value, sets new defining value and raise appropriate events.
        /// </summary>
        public void CalculateDefiningValue()
        {
            // The calculated event fires on every call; the changed event fires only when the new
            // average differs from the old one, null included.
            var oldValue = DefiningValue;
            DefiningValue = CalculateAverage();
            OnDefiningValueCalculated();

            if (DefiningValue != oldValue)
            {
                OnDefiningValueChanged();
            }
        }

        protected abstract void ValuesCleared();

        protected abstract Double? CalculateAverage();

        /// <summary>
        /// Called when DefiningValue has changed.
        /// </summary>
        protected virtual void OnDefiningValueChanged()
        {
            // A null range is allowed here; the value is then only passed on through the events.
            if (InterpretationRange != null)
            {
                InterpretationRange.Value = DefiningValue;
            }
            DefiningValueChanged?.Invoke(this, EventArgs.Empty);

            OnDefiningValuesChanged();
        }

        /// <summary>
        /// Called when DefiningValue or SecondDefiningValue values has changed.
        /// </summary>
        protected virtual void OnDefiningValuesChanged()
        {
            DefiningValuesChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Called when InterpretationRange has changed.
        /// </summary>
        protected virtual void OnInterpretationRangeChanged()
        {
            // A null range is allowed here, and then Unit keeps its previous value.
            if (InterpretationRange != null)
            {
                InterpretationRange.Value = DefiningValue;
                Unit = InterpretationRange.Unit;
            }
        }

        /// <summary>
        /// Called when DefiningValue has been calculated.
        /// </summary>
        protected virtual void OnDefiningValueCalculated()
        {
            DefiningValueCalculated?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Deletes last value from defining values, so it could calculate correct values.
        /// </summary>
        public abstract void DeleteLastValue();
    }
}
