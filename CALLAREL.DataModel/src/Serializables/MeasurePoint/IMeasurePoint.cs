using System;
using System.Collections.Generic;
using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.DataModel.Serializables.MeasurementInterpretation;

namespace CALLAREL.DataModel.Serializables.MeasurePoint
{
    /// <summary>
    /// One measurement position: its values, interpretation and events for when its value changes.
    /// </summary>
    public interface IMeasurePoint
    {
        /// <summary>
        ///     Gibt den repräsentativen Wert dieses Messpunktes zurück. 
        ///     Hierbei ist der alle Einzelmesswerte per Average zusammengeführt.
        /// </summary>
        Double? DefiningValue { get; }

        /// <summary>
        ///     Gibt die Analysemethode wierder, die zur Analyse dieses Messpunktes verwendet wird.
        /// </summary>
        SkinAnalysisType SkinAnalysisType { get; }

        /// <summary>
        ///     Gibt den für diese Methode relevanten Interpretationsbereich zurück.
        /// </summary>
        MeasurementInterpretationRange InterpretationRange { get; }

        /// <summary>
        ///     Gibt die Messeinheit des Messwertes wieder 
        /// </summary>
        ValueUnit? Unit { get; }

        /// <summary>
        /// When true, the measured values are not to be shown.
        /// </summary>
        Boolean IsMeasurementValuesHidden { get; }

        PhysicalMeasurePoint PhysicalMeasurePoint { get; }

        /// <summary>
        /// Nullable, unlike PhysicalMeasurePoint, so a point can lack a separate visual position.
        /// </summary>
        PhysicalMeasurePoint? VisualMeasurePoint { get; }

        String Remark { get; set; }

        /// <summary>
        ///      Gibt die Anzahl an Einzelmessungen wieder, auf die der aktuelle Messpunkt basiert. (Anhand Values hochgerechnet) /// </summary>
        Int32 NumberOfMeasurements { get; }

        /// <summary>
        /// True once every expected single measurement has been filled in.
        /// </summary>
        Boolean AllMeasurementsPopulated { get; }

        List<MeasurementInterpretationRange> Interpretations { get; }

        /// <summary>
        /// DefiningValueChanged fires when the single value changes, DefiningValuesChanged when the
        /// list changes, DefiningValueCalculated after a calculation.
        /// </summary>
        event EventHandler DefiningValueChanged;
        event EventHandler DefiningValuesChanged;
        event EventHandler DefiningValueCalculated;
        /// <summary>
        /// Entries are nullable, so a position in the list may hold no value.
        /// </summary>
        List<double?> DefiningValues { get; }

        /// <summary>
        ///     Berechnet den repräsentativen Wert anhand der Methode <see cref="SkinAnalysisType"/> aus den <see cref="Values"/>
        ///     und hinterlegt das Ergebnis in DefiningValue.
        /// </summary>
        void CalculateDefiningValue();

        /// <summary>
        ///     Löscht den zuletzt hinzugefügte Messwert <see cref="Values"/>, <see cref="Interpretations"/> und ggf <see cref="ImageSets"/>.
        /// </summary>
        void DeleteLastValue();

        /// <summary>
        ///     Löscht alle Messwerte des Messpunktes und setzt ggf. um bzw. löscht ggf auch <see cref="Interpretations"/> und <see cref="Subject.ImageSets"/>.
        ///     Dadurch kann der Messpunkt neu befüllt werden.
        /// </summary>
        void ClearValues();
    }
}
