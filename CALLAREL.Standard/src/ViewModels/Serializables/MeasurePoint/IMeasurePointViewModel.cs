/*
 * View model for one measure point of one skin analysis. It exposes the measure point, the
 * defining value and the list of defining values, unit, interpretation ranges, physical and
 * optional visual location, a remark and the count of measurements. Four events announce changes
 * to defining values, the interpretation range, the current interpretation and the
 * interpretations. The generic form narrows MeasurePoint to a concrete measure point type.
 */
namespace CALLAREL.Standard.ViewModels.Serializables.MeasurePoint
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Input;

    using CALLAREL.DataModel.Definitions.Enums;
    using CALLAREL.DataModel.Serializables.MeasurePoint;

    using CALLAREL.Standard.ViewModels.Serializables.MeasurementInterpretation;

    public interface IMeasurePointViewModel
    {
        event EventHandler DefiningValuesChanged;

        event EventHandler InterpretationRangeChanged;

        event EventHandler CurrentInterpretationChanged;

        event EventHandler InterpretationsChanged;

        public IMeasurePoint MeasurePoint { get; }

        public double? DefiningValue { get; }

        public SkinAnalysisType SkinAnalysisType { get; }

        public MeasurementInterpretationRangeViewModel InterpretationRange { get; }

        public ValueUnit? Unit { get; }

        public bool IsMeasurementValuesHidden { get; }

        public PhysicalMeasurePoint PhysicalMeasurePoint { get; }

        public PhysicalMeasurePoint? VisualMeasurePoint { get; }

        public string? Remark { get; set; }

        public int NumberOfMeasurements { get; }

        public bool AllMeasurementsPopulated { get; }

        public List<MeasurementInterpretationRangeViewModel> Interpretations { get; }

        public List<double?> DefiningValues { get; }

        public ICommand ClearValuesCommand { get; }

        public ICommand DeleteLastValueCommand { get; }

        /// <summary>
        /// ClearValues and DeleteLastValue pair with ClearValuesCommand and DeleteLastValueCommand,
        /// so the same actions can be called directly or bound.
        /// </summary>
        void ClearValues();

        void DeleteLastValue();
    }

    public interface IMeasurePointViewModel<TMeasurePoint> : IMeasurePointViewModel
        where TMeasurePoint : IMeasurePoint
    {
        /// <summary>
        /// Hides the base MeasurePoint with the narrower type, so an implementing class has to
        /// provide both the typed and the IMeasurePoint property.
        /// </summary>
        new TMeasurePoint MeasurePoint { get; }
    }
}
