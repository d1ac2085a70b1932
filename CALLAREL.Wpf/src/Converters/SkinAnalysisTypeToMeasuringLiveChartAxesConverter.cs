/*
 * Turns a bound SkinAnalysisType into the list of LiveCharts axes for a measurement chart,
 * choosing an X or a Y axis set through the AxisType property. Every axis starts from
 * GetCommonAxis, so text size and label colour are shared. An X request gets one axis whose
 * default labels count from one in whole steps, with Elasticity and Barrier given a seconds title
 * and their own labels or limits. A Y request gets a measurement axis whose title and range are
 * picked by two switches on the type. A secondary axis at the end position is added only for Pores
 * and Spots.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Windows.Data;
using LiveChartsCore;
using LiveChartsCore.Drawing;
using LiveChartsCore.Measure;
using LiveChartsCore.SkiaSharpView;
using LiveChartsCore.SkiaSharpView.Drawing;
using LiveChartsCore.SkiaSharpView.Painting;
using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.Localization;
using CALLAREL.Standard.Helpers;
using SkiaSharp;

#endregion

namespace CALLAREL.Wpf.Converters;

/// <summary>
/// Builds LiveCharts axes for a skin analysis type. An X request yields one axis. A Y request
/// yields a measurement axis, plus a second axis for Pores and Spots.
/// </summary>
public sealed class SkinAnalysisTypeToMeasuringLiveChartAxesConverter : IValueConverter
{
    #region Properties & Indexers

    /// <summary>
    /// Selects the branch Convert takes: X gives a one-element list, Y gives one or two axes, and
    /// any other value returns an empty list.
    /// </summary>
    public AxisType AxisType { get; set; }

    #endregion

    #region Interface Implementations

    #region IValueConverter

    public object? Convert(object? value, Type targetType, object? parameter, System.Globalization.CultureInfo culture)
    {
        // Any value that is not a SkinAnalysisType, including null, makes the converter return
        // null rather than a list.
        if (value is SkinAnalysisType skinAnalysisType)
        {
            List<Axis> axes = [];

            switch (AxisType)
            {
                case AxisType.X:
                    Axis xAxis = GetAxisXAxis(skinAnalysisType);
                    axes.Add(xAxis);

                    break;

                case AxisType.Y:
                    axes.AddRange(GetAxisYAxes(skinAnalysisType));

                    break;
            }

            return axes;
        }

        return null;
    }

    /// <summary>
    /// Only one-way binding is supported; converting axes back always throws.
    /// </summary>
    public object? ConvertBack(object? value, Type targetType, object? parameter, System.Globalization.CultureInfo culture)
    {
        throw new NotImplementedException();
    }

    #endregion

    #endregion

    #region Methods

    /// <summary>
    /// Starts from the formatted axis but replaces its name padding with a small top gap. It then
    /// sets defaults that most types keep, and the switch below overrides them only for Elasticity
    /// and Barrier.
    /// </summary>
    private Axis GetAxisXAxis(SkinAnalysisType skinAnalysisType)
    {
        Axis xAxis = GetFormattedAxis();
        xAxis.NamePadding = new Padding(0, 5, 0, 0);
        xAxis.NameTextSize = 18;
        xAxis.NamePaint = new SolidColorPaint(new SKColor(139, 139, 139));
        // The default labeler shifts each value by one, so a point at 0 is labelled 1 and a point
        // at 4 is labelled 5.
        xAxis.Labeler = GetAxisChartLabelPrecise;
        xAxis.MinStep = 1;
        xAxis.UnitWidth = 1;
        // ForceStepToMin makes MinStep the step actually used, so default axes label every unit
        // and Elasticity labels every 100.
        xAxis.ForceStepToMin = true;

        switch (skinAnalysisType)
        {
            case SkinAnalysisType.Elasticity:
                xAxis.Name = UIText.Label_Seconds.ToUpper();
                xAxis.MinStep = 100;
                // Replaces the plus-one labeler; together with the step of 100, a value of 300 is
                // labelled 3.
                xAxis.Labeler = milliseconds => (milliseconds / 100).ToString(LocalizationHelper.BackendLanguageCultureInfo);
                break;

            case SkinAnalysisType.Barrier:
                xAxis.Name = UIText.Label_Seconds.ToUpper();
                // Barrier keeps the plus-one labeler, so the upper limit of 19 is labelled 20.
                xAxis.MaxLimit = 21 - 2;
                break;

            // These types keep the defaults set above; listing them behaves the same as the
            // default branch.
            case SkinAnalysisType.Moisture:
            case SkinAnalysisType.Pigmentation:
            case SkinAnalysisType.Redness:
            case SkinAnalysisType.Temperature:
            case SkinAnalysisType.Microcirculation:
            case SkinAnalysisType.PhValue:
            case SkinAnalysisType.Pores:
            case SkinAnalysisType.Complexion:
            case SkinAnalysisType.Spots:
            case SkinAnalysisType.Wrinkles:
            case SkinAnalysisType.CrowsFeet:
            case SkinAnalysisType.Scaliness:
            case SkinAnalysisType.Sebufix:
            case SkinAnalysisType.Porphyrin:
            default:
                break;
        }

        return xAxis;
    }
    
    /// <summary>
    /// Formats with the backend language culture rather than the converter's culture argument. For
    /// example, 2.5 becomes 3.5 written with that culture's decimal separator.
    /// </summary>
    private static string GetAxisChartLabelPrecise(double x)
    {
        return (x + 1).ToString(LocalizationHelper.BackendLanguageCultureInfo);
    }

    /// <summary>
    /// The measurement axis is added first, so it is always at index 0. The secondary axis is built
    /// on every call but appended only for Pores and Spots, so every other type returns a
    /// single-axis list.
    /// </summary>
    private List<Axis> GetAxisYAxes(SkinAnalysisType skinAnalysisType)
    {
        List<Axis> yAxes = [];

        // Measuring only axis
        var measureAxis = GetFormattedAxis();
        var secondaryAxis = GetSecondaryAxis();
        secondaryAxis.Position = AxisPosition.End;
        yAxes.Add(measureAxis);

        // axis refers to the same object as measureAxis, so the title and limits set below change
        // the axis already held in yAxes.
        Axis axis = measureAxis;

        // Unit suffixes are appended to the localized label; types not listed get an empty title.
        string title = skinAnalysisType switch
                       {
                           SkinAnalysisType.Moisture         => UIText.Label_MoistureValue,
                           SkinAnalysisType.Barrier             => UIText.Label_TEWLIndex,
                           SkinAnalysisType.Sebum            => UIText.Label_SebumValue,
                           SkinAnalysisType.Elasticity => UIText.Label_PenetrationDepth + LocalizationHelper.UnitsPercent,
                           SkinAnalysisType.Redness       => UIText.Label_RednessValue,
                           SkinAnalysisType.Pigmentation     => UIText.Label_PigmentationValue,
                           SkinAnalysisType.Temperature      => UIText.Label_Temperature + LocalizationHelper.UnitsDegreeCelsius,
                           SkinAnalysisType.Microcirculation => UIText.Label_TemperatureDifference + LocalizationHelper.UnitsDegreeCelsius,
                           SkinAnalysisType.PhValue              => UIText.Label_PhValue,
                           SkinAnalysisType.Pores       => UIText.Label_FinePores + LocalizationHelper.UnitsSquareMillimeters,
                           SkinAnalysisType.Complexion => UIText.Label_ComplexionEvenness + LocalizationHelper.UnitsCubicMillimeters,
                           SkinAnalysisType.Spots      => UIText.Label_DistinctSpots + LocalizationHelper.UnitsSquareMillimeters,
                           SkinAnalysisType.Wrinkles           => UIText.Label_Wrinkles + LocalizationHelper.UnitsSquareMillimeters,
                           SkinAnalysisType.CrowsFeet          => UIText.Label_CrowsFeet + LocalizationHelper.UnitsSquareMillimeters,
                           SkinAnalysisType.Scaliness    => UIText.Label_AmountScaliness + LocalizationHelper.UnitsSquareMillimeters,
                           SkinAnalysisType.Sebufix          => UIText.Label_SebumArea + LocalizationHelper.UnitsSquareMillimeters,
                           SkinAnalysisType.Porphyrin       => UIText.Label_Fluorescence + LocalizationHelper.UnitsSquareMillimeters,
                           _ => string.Empty
                       };

        axis.Name = title;

        // Fixed limits keep the axis from scaling to the data. Elasticity clears them so
        // LiveCharts fits the range itself, and unlisted types fall back to 0 to 100.
        switch (skinAnalysisType)
        {
            case SkinAnalysisType.Moisture:
                axis.MinLimit = 0;
                axis.MaxLimit = 99;
                break;

            case SkinAnalysisType.Barrier:
                axis.MinLimit = 0;
                axis.MaxLimit = 22;
                break;
            
            case SkinAnalysisType.Sebum:
                axis.MinLimit = 0;
                axis.MaxLimit = 99;
                break;
            
            case SkinAnalysisType.Elasticity:
                axis.MinLimit = null;
                axis.MaxLimit = null;
                break;
            
            case SkinAnalysisType.Redness:
                axis.MinLimit = 0;
                axis.MaxLimit = 99;
                break;
            
            case SkinAnalysisType.Pigmentation:
                axis.MinLimit = 0;
                axis.MaxLimit = 99;
                break;

            case SkinAnalysisType.Temperature:
                // Temperature is the only range here that does not start at 0.
                axis.MinLimit = 29;
                axis.MaxLimit = 36;
                break;

            case SkinAnalysisType.Microcirculation:
                axis.MinLimit = 0;
                axis.MaxLimit = 2;
                break;

            case SkinAnalysisType.PhValue:
                axis.MinLimit = 0;
                axis.MaxLimit = 14;
                break;

            case SkinAnalysisType.Pores:
                axis.MinLimit = 0;
                axis.MaxLimit = 9;
                break;

            case SkinAnalysisType.Complexion:
                axis.MinLimit = 0;
                axis.MaxLimit = 48;
                break;
            
            case SkinAnalysisType.Spots:
                axis.MinLimit = 0;
                axis.MaxLimit = 12;
                break;
            
            case SkinAnalysisType.Wrinkles:
                axis.MinLimit = 0;
                axis.MaxLimit = 28;
                break;
            
            case SkinAnalysisType.CrowsFeet:
                axis.MinLimit = 0;
                axis.MaxLimit = 28;
                break;
            
            case SkinAnalysisType.Scaliness:
                axis.MinLimit = 0;
                axis.MaxLimit = 39;
                break;
            
            case SkinAnalysisType.Sebufix:
                axis.MinLimit = 0;
                axis.MaxLimit = 15;
                break;
            
            case SkinAnalysisType.Porphyrin:
                axis.MinLimit = 0;
                axis.MaxLimit = 9;
                break;
            
            default:
                axis.MinLimit = 0;
                axis.MaxLimit = 100;
                break;
        }
        
        switch (skinAnalysisType)
        {
            // The secondary limits are independent of the primary ones: for Pores the measurement
            // axis spans 0 to 9 while this axis spans 0 to 13.
            case SkinAnalysisType.Pores: // First axis = fine pores, second axis = coarse pores
            {
                secondaryAxis.Name = UIText.Label_CoarsePores + LocalizationHelper.UnitsSquareMillimeters;
                secondaryAxis.MinLimit = 0;
                secondaryAxis.MaxLimit = 13;
                yAxes.Add(secondaryAxis);
                break;
            }
            
            case SkinAnalysisType.Spots: // First axis = distinct spots, second axis = spot structures
            {
                secondaryAxis.Name = UIText.Label_SpotStructures + LocalizationHelper.UnitsSquareMillimeters;
                secondaryAxis.MinLimit = 0;
                secondaryAxis.MaxLimit = 50;
                yAxes.Add(secondaryAxis);
                break;
            }

            default:
                break;
        }

        return yAxes;
    }

    /// <summary>
    /// Shared base for every axis. Null limits let LiveCharts fit the range to the data unless the
    /// caller sets limits afterwards.
    /// </summary>
    private Axis GetCommonAxis()
    {
        return new Axis
        {
            TextSize = 16,
            MinLimit = null,
            MaxLimit = null,
            LabelsPaint = new SolidColorPaint(new SKColor(139, 139, 139)),
            NamePadding = new Padding(0, 0, 0, 0)
        };
    }
    
    /// <summary>
    /// Gives the axis name a negative right padding and a gray 18-point style. GetAxisXAxis later
    /// replaces this padding with its own.
    /// </summary>
    private void SetLabelNamePadding(Axis axis)
    {
        axis.NamePadding = new Padding(0, 0, -10, 0);
        axis.NameTextSize = 18;
        axis.NamePaint = new SolidColorPaint(new SKColor(139, 139, 139));
    }
    
    /// <summary>
    /// Applied to the secondary axis so it draws no separator lines of its own over those of the
    /// measurement axis.
    /// </summary>
    private void SetReducedSeparatorLines(Axis axis)
    {
        SetLabelNamePadding(axis);
        axis.ShowSeparatorLines = false;
    }
    
    /// <summary>
    /// Base style for both the X axis and the measurement Y axis: common settings plus the name
    /// padding and paint.
    /// </summary>
    private Axis GetFormattedAxis()
    {
        Axis axis = GetCommonAxis();
        SetLabelNamePadding(axis);
        return axis;
    }
    
    private Axis GetSecondaryAxis()
    {
        Axis secondaryAxis = GetCommonAxis();
        SetReducedSeparatorLines(secondaryAxis);
        return secondaryAxis;
    }

    #endregion
}
