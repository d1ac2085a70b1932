/*
 * Builds LiveCharts axes for a skin analysis chart from a SkinAnalysisType, and the AxisType
 * property decides whether the result is the single X axis or the Y axes. Every axis starts from
 * CreateBaseXAxis, which sets the shared grey labels and text size. The Y path then adds title
 * styling from CreateBaseYAxis, and switches on the analysis type set names, limits, steps and
 * labelers. Each successful conversion returns a new List<Axis>, and ConvertBack is not supported.
 */
#region Using

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;
using LiveChartsCore;
using LiveChartsCore.Drawing;
using LiveChartsCore.Kernel;
using LiveChartsCore.Measure;
using LiveChartsCore.SkiaSharpView;
using LiveChartsCore.SkiaSharpView.Drawing.Geometries;
using LiveChartsCore.SkiaSharpView.Painting;
using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.Localization;
using SkiaSharp;

#endregion

namespace CALLAREL.Wpf.Converters
{
    /// <summary>
    /// <c>FacialSkinTypeAnalysisTypeToLiveChartAxesConverter</c> 是面部皮肤分析类型转换为 LiveCharts 坐标轴的转换器.
    /// <br></br>
    /// 使用前需要指定转换器的坐标轴类型.
    /// </summary>
    public sealed class FacialSkinTypeAnalysisTypeToLiveChartAxesConverter : IValueConverter
    {
        #region Public - Properties

        /// <summary>
        /// 坐标轴类型.
        /// </summary>
        public AxisType AxisType { get; set; }

        #endregion

        #region Public - Methods

        /// <inheritdoc />
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A value that is not a SkinAnalysisType gives null rather than an empty list.
            if (value is SkinAnalysisType analysisType)
            {
                var axes = new List<Axis>();
                // AxisType has to be set before the converter is used; a value other than X or Y
                // matches neither case, and an empty list is returned.
                switch (AxisType)
                {
                    case AxisType.X:
                        {
                            axes.Add(CreateXAxis(analysisType));
                            break;
                        }
                    case AxisType.Y:
                        {
                            axes.AddRange(CreateYAxes(analysisType));
                            break;
                        }
                }

                return axes;
            }
            return null;
        }

        /// <inheritdoc />
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Common X settings show labels 1-based, so index 0 prints "1" and 4 prints "5". They also
        /// keep one unit per step and force the step to MinStep. Only Elasticity and Barrier change
        /// these settings and get a seconds title.
        /// </summary>
        private Axis CreateXAxis(SkinAnalysisType type)
        {
            var xAxis = CreateBaseXAxis();
            xAxis.NamePadding = new Padding(0, 5, 0, 0);
            xAxis.NameTextSize = 18;
            xAxis.NamePaint = new SolidColorPaint(new SKColor(139, 139, 139));
            xAxis.Labeler = value => (value + 1).ToString("0");
            xAxis.MinStep = 1;
            xAxis.UnitWidth = 1;
            xAxis.ForceStepToMin = true;

            switch (type)
            {
                case SkinAnalysisType.Elasticity:
                    {
                        // Elasticity is labelled in seconds, with one label every 100 units, each
                        // showing value/100: 0 shows "0" and 300 shows "3". This labeler replaces
                        // the 1-based one set above.
                        xAxis.Name = UIText.Label_Seconds.ToUpper();
                        xAxis.MinStep = 100;
                        xAxis.Labeler = value => (value / 100).ToString("0");
                        break;
                    }
                case SkinAnalysisType.Barrier:
                    {
                        // Barrier keeps the 1-based labeler but caps the range at 19, so values 0
                        // to 19 are labelled 1 to 20.
                        xAxis.Name = UIText.Label_Seconds.ToUpper();
                        xAxis.MaxLimit = 19;
                        break;
                    }
                // These types, and any other such as Sebum through default, keep the base X
                // settings and have no axis title.
                case SkinAnalysisType.Moisture:
                case SkinAnalysisType.Redness:
                case SkinAnalysisType.Pigmentation:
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
        /// The main axis is always at index 0 of the returned list. Its title, lower limit and
        /// upper limit are each chosen by a separate switch on the type.
        /// </summary>
        private List<Axis> CreateYAxes(SkinAnalysisType type)
        {
            var yAxes = new List<Axis>();
            var yAxesMain = CreateMainYAxis();
            var yAxesExt = CreateExtYAxis();
            // The secondary axis sits on the opposite side. It is only added for Spots and
            // Pores, so for other types the list holds just the main axis.
            yAxesExt.Position = AxisPosition.End;
            yAxes.Add(yAxesMain);

            // The title joins a localized label with a unit where one applies; for example,
            // Temperature becomes Label_Temperature followed by Unit_Degree. A type not listed
            // gets an empty title.
            yAxesMain.Name = type switch
            {
                SkinAnalysisType.Moisture => UIText.Label_MoistureValue
                ,
                SkinAnalysisType.Barrier => UIText.Label_TEWLIndex
                ,
                SkinAnalysisType.Sebum => UIText.Label_SebumValue
                ,
                SkinAnalysisType.Elasticity => UIText.Label_Elasticity + UIText.Unit_Percent
                ,
                SkinAnalysisType.Redness => UIText.Label_RednessValue
                ,
                SkinAnalysisType.Pigmentation => UIText.Label_PigmentationValue
                ,
                SkinAnalysisType.Temperature => UIText.Label_Temperature + UIText.Unit_Degree
                ,
                SkinAnalysisType.Microcirculation => UIText.Label_TemperatureDifference + UIText.Unit_Degree
                ,
                SkinAnalysisType.PhValue => UIText.Label_PhValue
                ,
                SkinAnalysisType.Pores => UIText.Label_FinePores + UIText.Unit_Percent
                ,
                SkinAnalysisType.Complexion => UIText.Label_ComplexionEvenness + UIText.Unit_Point
                ,
                SkinAnalysisType.Spots => UIText.Label_DistinctSpots + UIText.Unit_Percent
                ,
                SkinAnalysisType.Wrinkles => UIText.Label_Wrinkles + UIText.Unit_Percent
                ,
                SkinAnalysisType.CrowsFeet => UIText.Label_CrowsFeet + UIText.Unit_Percent
                ,
                SkinAnalysisType.Scaliness => UIText.Label_AmountScaliness + UIText.Unit_Percent
                ,
                SkinAnalysisType.Sebufix => UIText.Label_SebumArea + UIText.Unit_Percent
                ,
                SkinAnalysisType.Porphyrin => UIText.Label_Fluorescence + UIText.Unit_Percent
                ,
                _ => string.Empty
            };
            // Only Temperature starts above zero, so together with its upper limit of 36 its axis
            // spans 29 to 36; every other type starts at 0.
            yAxesMain.MinLimit = type switch
            {
                SkinAnalysisType.Temperature => 29
                ,
                _ => 0
            };

            // Fixed upper limits per type keep the scale the same from one measurement to the
            // next. Any type not listed here gets 100.
            yAxesMain.MaxLimit = type switch
            {
                SkinAnalysisType.Moisture => 99
                ,
                SkinAnalysisType.Barrier => 22
                ,
                SkinAnalysisType.Sebum => 99
                ,
                SkinAnalysisType.Elasticity => 99
                ,
                SkinAnalysisType.Redness => 99
                ,
                SkinAnalysisType.Pigmentation => 99
                ,
                SkinAnalysisType.Temperature => 36
                ,
                SkinAnalysisType.Microcirculation => 2
                ,
                SkinAnalysisType.PhValue => 14
                ,
                SkinAnalysisType.Pores => 9
                ,
                SkinAnalysisType.Complexion => 48
                ,
                SkinAnalysisType.Spots => 12
                ,
                SkinAnalysisType.Wrinkles => 28
                ,
                SkinAnalysisType.CrowsFeet => 28
                ,
                SkinAnalysisType.Scaliness => 39
                ,
                SkinAnalysisType.Sebufix => 15
                ,
                SkinAnalysisType.Porphyrin => 9
                ,
                _ => 100
            };

            switch (type)
            {
                case SkinAnalysisType.Spots:
                    {
                        // The secondary Spots axis runs from 0 to 50, on a different scale from
                        // the main Spots axis, which ends at 12.
                        yAxesExt.Name = UIText.Label_SpotStructures + UIText.Unit_Percent;
                        yAxesExt.MinLimit = 0;
                        yAxesExt.MaxLimit = 50;
                        yAxes.Add(yAxesExt);
                        break;
                    }
                case SkinAnalysisType.Pores:
                    {
                        // The secondary Pores axis runs from 0 to 13, while the main Pores axis
                        // ends at 9.
                        yAxesExt.Name = UIText.Label_CoarsePores + UIText.Unit_Percent;
                        yAxesExt.MinLimit = 0;
                        yAxesExt.MaxLimit = 13.0;
                        yAxes.Add(yAxesExt);
                        break;
                    }
            }

            return yAxes;
        }

        /// <summary>
        /// Shared starting point for both X and Y axes. The null limits leave the range to
        /// LiveCharts until a caller sets them. Labels are grey at size 16, and the name padding is
        /// zero.
        /// </summary>
        private Axis CreateBaseXAxis()
        {
            var xAxis = new Axis
            {
                TextSize = 16,
                MinLimit = null,
                MaxLimit = null,
                LabelsPaint = new SolidColorPaint { Color = new SKColor(139, 139, 139) },
                NamePadding = new Padding(0, 0, 0, 0)
            };
            return xAxis;
        }

        /// <summary>
        /// Changes the given axis in place and returns the same object. It applies the Y title
        /// styling: a -10 right name padding, size 18 and grey.
        /// </summary>
        private Axis CreateBaseYAxis(Axis axis)
        {
            axis.NamePadding = new Padding(0, 0, -10, 0);
            axis.NameTextSize = 18;
            axis.NamePaint = new SolidColorPaint(new SKColor(139, 139, 139));
            return axis;
        }

        /// <summary>
        /// This overload is called only from CreateExtYAxis. As a result, the secondary axis hides
        /// separator lines, while the main axis keeps the LiveCharts default.
        /// </summary>
        private Axis CreateMainYAxis(Axis axis)
        {
            CreateBaseYAxis(axis);
            axis.ShowSeparatorLines = false;
            return axis;
        }

        /// <summary>
        /// Builds the main Y axis from the base axis plus the Y title styling, leaving separator
        /// lines unchanged.
        /// </summary>
        private Axis CreateMainYAxis()
        {
            var axis = CreateBaseXAxis();
            CreateBaseYAxis(axis);
            return axis;
        }

        private Axis CreateExtYAxis()
        {
            var axis = CreateBaseXAxis();
            CreateMainYAxis(axis);
            return axis;
        }
        #endregion
    }
}
