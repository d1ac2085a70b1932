/*
 * Builds the LiveCharts axis list that a WPF chart binds to, from an analysis history container.
 * The AxisType property decides whether Convert returns one X axis labelled with the values' dates
 * or one Y axis scaled to the interpretation type. The Y axis takes its name, limits, tick text
 * size and integer labels from switches on InterpretationType and InterpretationCategory, then has
 * its limits widened by 10% of the maximum. Both axes start from DefaultAxis and get their
 * padding, name styling and separators from SetFirstAxisProperties (X) or SetSecondAxisProperties
 * (Y).
 */
using System.Globalization;
using System.Windows.Data;
using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.Localization;
using CALLAREL.Standard.ViewModels.Container;
using Axis = LiveChartsCore.SkiaSharpView.Axis;

namespace CALLAREL.Wpf.Converters;

/// <summary>
/// Selects which axis the converter builds; each converter instance is fixed to one of them.
/// </summary>
public enum AxisType
{
    X,
    Y
}

public sealed class AnalysisHistoryToLiveChartsAxesConverter : IValueConverter
{
    /// <summary>
    /// If this holds a value other than X or Y, Convert returns an empty list rather than null.
    /// </summary>
    public AxisType AxisType { get; set; }

    public object? Convert(
        object? value,
        Type targetType,
        object? parameter,
        CultureInfo culture)
    {
        // Any other value, including null, yields null instead of an axis list.
        if (value is AnalysisHistoryContainerBase analysisContainer)
        {
            List<Axis> axesCollection = new();
            switch (AxisType)
            {
                case AxisType.X:
                    axesCollection.Add(XAxis(analysisContainer));
                    break;

                case AxisType.Y:
                    axesCollection.AddRange(YAxes(analysisContainer));
                    break;
            }

            return axesCollection;
        }

        return null;
    }

    /// <summary>
    /// One-way converter: converting back always throws.
    /// </summary>
    public object? ConvertBack(
        object? value,
        Type targetType,
        object? parameter,
        CultureInfo culture) =>
        throw new NotImplementedException();

    private Axis XAxis(AnalysisHistoryContainerBase analysisContainer)
    {
        Axis axis = BaseXAxis();

        // Above five values, only the first and last points get a date and the rest get empty
        // strings. For example, 7 values give [d1, "", "", "", "", "", d7]. With five or fewer
        // values, every point is labelled.
        int maxCountWithAllLabels = 5;

        if (analysisContainer.Values.Count() > maxCountWithAllLabels)
        {
            List<string> values = new();
            int index = 1;

            foreach (var item in analysisContainer.Values)
            {
                // The index counts from 1, so it equals Values.Count() on the final item.
                if (index == 1 || index == analysisContainer.Values.Count())
                {
                    values.Add(item.TimeStamp.ToShortDateString() ?? string.Empty);
                }
                else
                {
                    values.Add(string.Empty);
                }

                ++index;
            }

            axis.Labels = values;
        }
        else
        {
            axis.Labels = analysisContainer.Values.Select(t => t.TimeStamp.ToShortDateString() ?? string.Empty).ToList();
        }

        // Forcing the step to count − 1 puts ticks only at the first and last positions. For
        // example, 4 values give a step of 3, which matches the thinned labels above.
        axis.MinStep = analysisContainer.Values.Count() - 1;
        axis.ForceStepToMin = true;

        return axis;
    }

    private List<Axis> YAxes(AnalysisHistoryContainerBase analysisContainer)
    {
        List<Axis> axesCollection = new();

        Axis axis = BaseYAxis();

        axis.MinStep = 1;

        // Unlisted interpretation types get an empty name. Percentage and temperature readings get
        // a unit suffix appended to the localized label.
        string name = analysisContainer.InterpretationType switch
        {
            SkinTypeInterpretation.Moisture => UIText.Label_MoistureValue,
            SkinTypeInterpretation.Barrier => UIText.Label_TEWLIndex,
            SkinTypeInterpretation.Pigmentation => UIText.Label_PigmentationValue,
            SkinTypeInterpretation.PigmentationSkinTone => UIText.Label_SkinToneValue,
            SkinTypeInterpretation.Redness => UIText.Label_RednessValue,
            SkinTypeInterpretation.Sebum => UIText.Label_SebumValue,
            SkinTypeInterpretation.SebumCombined => UIText.Label_Sebum,
            SkinTypeInterpretation.Elasticity => UIText.Label_Elasticity + " [%]",
            SkinTypeInterpretation.Temperature => UIText.Label_Temperature + " [°C]",
            SkinTypeInterpretation.Microcirculation => UIText.Label_TemperatureDifference + " [°C]",
            SkinTypeInterpretation.PhValue => UIText.Label_PhValue,
            SkinTypeInterpretation.PoresCoarse => UIText.Label_CoarsePores + " [%]",
            SkinTypeInterpretation.PoresFine => UIText.Label_FinePores + " [%]",
            SkinTypeInterpretation.PoresCombined => UIText.Label_Pores ?? string.Empty,
            SkinTypeInterpretation.Complexion => UIText.Label_ComplexionEvenness + " [%]",
            SkinTypeInterpretation.SpotsDistinct => UIText.Label_DistinctSpots + " [%]",
            SkinTypeInterpretation.SpotStructures => UIText.Label_SpotStructures + " [%]",
            SkinTypeInterpretation.Wrinkles => UIText.Label_Wrinkles + " [%]",
            SkinTypeInterpretation.CrowsFeet => UIText.Label_CrowsFeet + " [%]",
            SkinTypeInterpretation.ScalinessAmount => UIText.Label_Scaliness ?? string.Empty,
            SkinTypeInterpretation.ScalinessEvenness => UIText.Label_ScalinessEvenness ?? string.Empty,
            SkinTypeInterpretation.SebufixSebum => UIText.Label_SebumArea + " [%]",
            SkinTypeInterpretation.Porphyrin => UIText.Label_Fluorescence + " [%]",
            _ => string.Empty
        };

        // ToUpper without a culture argument upper-cases with the current culture.
        axis.Name = name.ToUpper();

        // This is the lower bound before padding. It also sets the first integer label below.
        axis.MinLimit = analysisContainer.InterpretationType switch
        {
            SkinTypeInterpretation.SebumCombined => 1,
            SkinTypeInterpretation.Temperature => 29,
            _ => 0
        };

        // Visioface (severity) readings use their own, mostly smaller scale. Types not listed in that scale
        // fall back to 100.
        axis.MaxLimit = analysisContainer.InterpretationCategory == InterpretationCategory.Visioface
                ? analysisContainer.InterpretationType switch
                {
                    SkinTypeInterpretation.PoresCoarse => 3.2,
                    SkinTypeInterpretation.PoresFine => 3.2,
                    SkinTypeInterpretation.PoresCombined => 12,
                    SkinTypeInterpretation.SpotsDistinct => 6,
                    SkinTypeInterpretation.Wrinkles => 8,
                    SkinTypeInterpretation.Complexion => 8,
                    _ => 100
                }
                : analysisContainer.InterpretationType switch
                {
                    SkinTypeInterpretation.Moisture => 99,
                    SkinTypeInterpretation.Barrier => 22,
                    SkinTypeInterpretation.Pigmentation => 99,
                    SkinTypeInterpretation.PigmentationSkinTone => 15,
                    SkinTypeInterpretation.Redness => 99,
                    SkinTypeInterpretation.Sebum => 99,
                    SkinTypeInterpretation.SebumCombined => 11,
                    SkinTypeInterpretation.Elasticity => 99,
                    SkinTypeInterpretation.Temperature => 36,
                    SkinTypeInterpretation.Microcirculation => 2,
                    SkinTypeInterpretation.PhValue => 14,
                    SkinTypeInterpretation.PoresCoarse => 13,
                    SkinTypeInterpretation.PoresFine => 9,
                    SkinTypeInterpretation.PoresCombined => 12,
                    SkinTypeInterpretation.Complexion => 48,
                    SkinTypeInterpretation.SpotsDistinct => 12,
                    SkinTypeInterpretation.SpotStructures => 50,
                    SkinTypeInterpretation.Wrinkles => 28,
                    SkinTypeInterpretation.CrowsFeet => 28,
                    SkinTypeInterpretation.ScalinessAmount => 39,
                    SkinTypeInterpretation.ScalinessEvenness => 100,
                    SkinTypeInterpretation.SebufixSebum => 15,
                    SkinTypeInterpretation.Porphyrin => 9,
                    _ => 100
                };

        // A text size of 0 hides the tick labels for these three types, while the axis name is
        // still drawn.
        axis.TextSize = analysisContainer.InterpretationType switch
        {
            SkinTypeInterpretation.SebumCombined => 0,
            SkinTypeInterpretation.ScalinessEvenness => 0,
            SkinTypeInterpretation.PoresCombined => 0,
            _ => 28
        };

        // One label is added for each integer from MinLimit to MaxLimit inclusive, before padding,
        // so the labels cover only the unpadded range. For example, Temperature (29 to 36) gives
        // "29" through "36". A Visioface pores maximum of 3.2 stops the loop at "3".
        List<string> labels = new();
        for (int index = (int)axis.MinLimit; index <= axis.MaxLimit; ++index)
        {
            labels.Add(index.ToString());
        }

        axis.Labels = labels;

        axis.MinLimit = axis.MinLimit - (axis.MaxLimit * 0.1);
        axis.MaxLimit = axis.MaxLimit + (axis.MaxLimit * 0.1);

        axesCollection.Add(axis);

        return axesCollection;
    }

    /// <summary>
    /// This is the shared starting point for both axes: white labels, text size 28, no fixed limits
    /// and no name padding.
    /// </summary>
    private Axis DefaultAxis()
    {
        return new Axis
        {
            TextSize = 28,
            MinLimit = null,
            MaxLimit = null,
            LabelsPaint = new LiveChartsCore.SkiaSharpView.Painting.SolidColorPaint(SkiaSharp.SKColors.White),
            NamePadding = new LiveChartsCore.Drawing.Padding(0, 0, 0, 0)
        };
    }

    /// <summary>
    /// Used for the X axis: 40 units of top padding on the name and the axis, horizontal labels and
    /// no separator lines.
    /// </summary>
    private void SetFirstAxisProperties(Axis axis)
    {
        axis.NamePadding = new LiveChartsCore.Drawing.Padding(0, 40, 0, 0);

        axis.Padding = new LiveChartsCore.Drawing.Padding(0, 40, 0, 0);

        axis.NameTextSize = 28;

        axis.NamePaint = new LiveChartsCore.SkiaSharpView.Painting.SolidColorPaint(SkiaSharp.SKColors.White);

        axis.LabelsRotation = 0;

        axis.SeparatorsPaint = null;
    }

    /// <summary>
    /// Used for the Y axis: 40 units of padding left and right, and faint white separator lines
    /// with alpha 32 of 255.
    /// </summary>
    private void SetSecondAxisProperties(Axis axis)
    {
        axis.NamePadding = new LiveChartsCore.Drawing.Padding(0, 0, 0, 0);

        axis.Padding = new LiveChartsCore.Drawing.Padding(40, 0, 40, 0);

        axis.NameTextSize = 28;

        axis.NamePaint = new LiveChartsCore.SkiaSharpView.Painting.SolidColorPaint(SkiaSharp.SKColors.White);

        axis.SeparatorsPaint = new LiveChartsCore.SkiaSharpView.Painting.SolidColorPaint(new SkiaSharp.SKColor(255,
                                                                 255,
                                                                 255,
                                                                 32));
    }

    /// <summary>
    /// The X axis is DefaultAxis with the first-axis styling applied. XAxis then overwrites its
    /// labels and step.
    /// </summary>
    private Axis BaseXAxis()
    {
        var axis = DefaultAxis();

        SetFirstAxisProperties(axis);

        return axis;
    }

    /// <summary>
    /// The Y axis is DefaultAxis with the second-axis styling. YAxes then sets its name, limits,
    /// labels and text size.
    /// </summary>
    private Axis BaseYAxis()
    {
        var axis = DefaultAxis();

        SetSecondAxisProperties(axis);

        return axis;
    }
}
