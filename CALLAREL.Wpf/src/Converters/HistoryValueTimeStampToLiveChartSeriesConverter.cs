/*
 * Turns a bound history of interpretation results into LiveCharts series for a WPF chart, in one
 * direction only. A sequence with one interpretation per timestamp becomes a single white line
 * series whose point labels use a unit-dependent number format, unless any entry hides its value.
 * A sequence with a list of interpretations per timestamp is transposed so that list position j
 * across all timestamps forms series j. Each of those series is drawn as points only, with a
 * tooltip carrying value, remark and date. Any other input yields null.
 */
using LiveChartsCore;
using LiveChartsCore.SkiaSharpView;
using LiveChartsCore.SkiaSharpView.Painting;
using CALLAREL.Standard.Containers;
using CALLAREL.Standard.Helpers;
using CALLAREL.Standard.ViewModels.Container;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows.Data;

namespace CALLAREL.Wpf.Converters
{
    public sealed class HistoryValueTimeStampToLiveChartSeriesConverter : IValueConverter
    {
        public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
        {
            // Single-value case: each history entry holds one interpretation, reached through
            // Value.Interpretation.
            if(value is IEnumerable<HistoryValueTimeStamp<InterpretationRemarkContainer>> vals)
            {
                string valStringFormat = LocalizationStrings.doubleStringFormat;
                bool interpretationIsHidden = false;

                // One hidden entry is enough to suppress labels for the whole series, since the
                // check uses Any.
                if (vals.Any(h => h.Value.Interpretation.IsValueHidden))
                {
                    interpretationIsHidden = true;
                }
                // The four-place format wins if any entry's unit maps to it, so with mixed units
                // every label shares the wider format.
                if (vals.Any(h => ValueUnitHelper.ToStringFormat(h.Value.Interpretation.Unit) == LocalizationStrings.doubleStringFormat4))
                {
                    valStringFormat = LocalizationStrings.doubleStringFormat4;
                }

                List<ISeries> res = new List<ISeries>();
                LineSeries<ValueTimeStamp<double>> series = new();
                List<ValueTimeStamp<double>> values = new();
                foreach (var val in vals)
                {
                    // Points keep input order and timestamp, with the interpretation's number as
                    // the plotted value.
                    values.Add(new(val.TimeStamp, val.Value.Interpretation.Value.Value));
                }
                series.Values = values;

                if (interpretationIsHidden)
                {
                    // A zero label size hides the value text while the point geometries stay
                    // visible.
                    series.DataLabelsSize = 0;
                }
                else
                {
                    // Labels print the plotted Y value with the format chosen above and sit left
                    // of each point.
                    series.DataLabelsFormatter = point => point.Coordinate.PrimaryValue.ToString(valStringFormat);
                    series.DataLabelsSize = 30;
                    series.DataLabelsPaint = new SolidColorPaint(new SKColor(255, 255, 255));
                    series.DataLabelsPosition = LiveChartsCore.Measure.DataLabelsPosition.Left;
                }
                series.GeometrySize = 30;
                series.GeometryStroke = new SolidColorPaint(new SKColor(255, 255, 255), 5);
                series.GeometryFill = new SolidColorPaint(new SKColor(255, 255, 255));

                // The tooltip shows only the measurement date; when Model is null, the
                // interpolated date part is empty.
                series.YToolTipLabelFormatter =
                    point => $"{LocalizationStrings.measurementDate}: {point.Model?.TimeStamp.ToString(LocalizationStrings.dateTimeStringFormat)}";

                series.Stroke = new SolidColorPaint(new SKColor(255, 255, 255), 5);
                series.Fill = null;
                series.LineSmoothness = 0.5;
                series.DataPadding = new LiveChartsCore.Drawing.LvcPoint(2, 1);
                series.AnimationsSpeed = TimeSpan.FromMilliseconds(500);

                res.Add(series);

                // This branch always returns a one-element list, even for an empty input.
                return res;
            }
            else if (value is IEnumerable<HistoryValueTimeStamp<List<InterpretationRemarkContainer>>> mulvals)
            {
                bool interpretationIsHidden = false;

                // Here the hidden check looks inside every list, so one hidden item at any
                // timestamp affects all series.
                if (mulvals.Any(h => h.Value.Any(v => v.Interpretation.IsValueHidden)))
                {
                    interpretationIsHidden = true;
                }
  
                List<ISeries> res = new List<ISeries>();
                // The series count is the longest list. For example, lists of lengths 2, 3 and 1
                // give three series, each with one slot per timestamp (three).
                int seriesCount = mulvals.Any() ? mulvals.Max(h => h.Value.Count) : 0;
                int timestampCount = mulvals.Count();
                
                
                // splitValues[j][t] holds item j of timestamp t; slots a timestamp lacks stay
                // null.
                List<ValueTimeStamp<InterpretationRemarkContainer>[]> splitValues = new();
                for (int i = 0; i < seriesCount; i++)
                {
                    ValueTimeStamp<InterpretationRemarkContainer>?[] slotValues = new ValueTimeStamp<InterpretationRemarkContainer>[timestampCount];
                    for (int j = 0; j < timestampCount; j++)
                    {
                        slotValues[j] = null;
                    }
                    splitValues.Add(slotValues!);
                }

                // timestampIndex follows enumeration order, so slot t matches the t-th entry of
                // mulvals.
                int timestampIndex = 0;
                foreach(HistoryValueTimeStamp<List<InterpretationRemarkContainer>> val in mulvals)
                {
                    // Example: with lists [a,b] at t0 and [c] at t1, series 0 gets a then c, and
                    // series 1 gets b then null.
                    for (int j = 0; j < val.Value.Count; j++)
                    {
                        splitValues[j][timestampIndex] = 
                            new ValueTimeStamp<InterpretationRemarkContainer>(val.TimeStamp, val.Value[j]);
                    }
                    timestampIndex++;
                }

                int alphaOffset = 0;
                foreach (var seriesValues in splitValues)
                {
                    // Points are modeled by the whole container so the tooltip can reach the
                    // remark as well as the value.
                    LineSeries<ValueTimeStamp<InterpretationRemarkContainer>> series = new();


                    List<ValueTimeStamp<InterpretationRemarkContainer>> values = new();

                    // Nulls are copied along with values, which keeps every series the same length
                    // as the timestamp count.
                    var count = seriesValues.Count();
                    for (int i = 0; i < count; i++)
                    {
                        values.Add(seriesValues[i]);
                    }

                    series.Values = values;
                    series.GeometrySize = 30;
                    series.GeometryStroke = new SolidColorPaint(new SKColor(255, 255, 255), 5);
                    series.GeometryFill = new SolidColorPaint(new SKColor(255, 255, 255, 100));

                    // The tooltip shows the value with the four-place format, an optional remark
                    // line, then the date, separated by CRLF.
                    series.YToolTipLabelFormatter =
                        point =>
                        {
                            StringBuilder sb = new StringBuilder();
                            sb.Append(point.Model?.Value.Interpretation.Value.Value.ToString(LocalizationStrings.doubleStringFormat4));
                            // The remark line is added only when the remark is not null.
                            if (point.Model?.Value.Remark is var remark && remark != null)
                                sb.Append($"\r\n{LocalizationStrings.remark}: {remark}");
                            sb.Append($"\r\n{LocalizationStrings.measurementDate}: {point.Model?.TimeStamp.ToString(LocalizationStrings.dateTimeStringFormat)}");
                            return sb.ToString();
                        };

                    if (interpretationIsHidden)
                    {
                        series.DataLabelsSize = 0;
                    }
                    else
                    {
                        series.DataLabelsFormatter = point => point.Coordinate.PrimaryValue.ToString(LocalizationStrings.doubleStringFormat4);
                        series.DataLabelsSize = 0;
                        series.DataLabelsPaint = new SolidColorPaint(new SKColor(255, 255, 255));
                        series.DataLabelsPosition = LiveChartsCore.Measure.DataLabelsPosition.End;
                    }


                    byte alpha = (byte)(255 - alphaOffset);


                    // With no stroke or fill, each series draws only its point geometries, filled
                    // with translucent white.
                    series.Stroke = null;
                    series.Fill = null;
                    series.DataPadding = new LiveChartsCore.Drawing.LvcPoint(0.5f, 1);
                    series.AnimationsSpeed = TimeSpan.FromMilliseconds(500);

                    res.Add(series);
                    alphaOffset += 20;
                }
                // One series per list position; an empty input gives an empty list, because
                // seriesCount is then zero.
                return res;
            }

            return null;
        }

        /// <summary>
        /// Conversion runs only from source to chart; binding back always throws.
        /// </summary>
        public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
