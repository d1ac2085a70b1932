/*
 * Draws a ring-shaped pie chart of measurement interpretation ranges, with one equal-angle slice
 * per range, on three canvases: slices, ideal-range bands and labels. A click on a slice opens a
 * drawer for that range. Setting InterpretationRanges first reorders the list in place through
 * GroupRanges and then redraws through DrawPie, while changing HighlightLastSlice only redraws.
 * Each slice's outline comes from CreatePieSlice, which builds a ring segment between two radii
 * and shifts it outward along its bisector using ComputeCartesianCoordinate. Brushes, font and
 * effect are read from application resources once in the constructor and reused on every redraw,
 * and settings loaded there decide which slices react to the mouse.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Shapes;
using JALDATIX.Standard.Helpers;
using JALDATIX.Wpf.UI.Controls;
using HandyControl.Data;
using HandyControl.Tools;
using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.DataModel.Serializables.Settings;
using CALLAREL.Standard.Containers;
using CALLAREL.Standard.Definitions.Constants;
using CALLAREL.Standard.Helpers;
using CALLAREL.Standard.ViewModels.Serializables.MeasurementInterpretation;

namespace CALLAREL.Wpf.Controls
{
  /// <summary>
  /// Custom control for visualizing interpretation ranges in a diagram.
  /// </summary>
  public partial class AnalysisReportGraphControl : UserControl, INotifyPropertyChanged
  {
    #region Defines

    private const double _diameter = 500;

    /// <summary>
    /// All slice points are computed around (250, 250), half of _diameter.
    /// </summary>
    private const double _center = _diameter / 2;

    /// <summary>
    /// Radius where a uniform value of 0 lands; _outerRadius is where 1 lands, so the scale spans
    /// 200 units.
    /// </summary>
    private const double _innerRadius = 40;

    private const double _outerRadius = 240;

    private const double _minFill = 10;

    /// <summary>
    /// Smallest radius the value fill is drawn to, so a value at the very bottom of its range,
    /// which would map to 40, still shows a 10-unit band.
    /// </summary>
    private const double _minFillRadius = 50;

    /// <summary>
    /// Used twice in CreatePieSlice: added to both radii, and used as the length of an outward
    /// shift along the slice bisector.
    /// </summary>
    private const double _pushOutDistance = 10;

    /// <summary>
    /// Angular gap between neighbouring slices: half of it is added to each start and the full
    /// amount is removed from each span, so 0 makes slices touch.
    /// </summary>
    private const double _startEndMargin = 0;

    /// <summary>
    /// Rotates slice 0 to start at 90°, which is the 3 o'clock position because 0° is at the top
    /// and angles grow clockwise. ComputeCartesianCoordinate subtracts the same constant to turn
    /// that convention into cos/sin form, and its shift only lines up with CreatePieSlice's points
    /// while this stays 90.
    /// </summary>
    private const double _originAngleOffset = 90;

    #endregion

    #region Events

    public event PropertyChangedEventHandler? PropertyChanged;

    #endregion

    #region Utilities

    /// <summary>
    /// These brushes are read from application resources in the constructor and reused for every
    /// slice on each redraw.
    /// </summary>
    private Brush _backgroundBrush;

    private Brush _highlightBrush;

    private Brush _overlayBrush;

    private Brush _valueBrush;

    private Brush _textBrush;

    private Brush _indicatorBrush;

    private FontFamily _fontFamily;

    private Effect _textEffect;

    /// <summary>
    /// When false, no slice accepts mouse input, so no slice can open the interpretation drawer.
    /// </summary>
    private bool _showInterpretation;

    /// <summary>
    /// Loaded only when advanced settings are active. While it is null, every slice stays clickable
    /// as long as _showInterpretation is true.
    /// </summary>
    private AnalysisSettings? _analysisSettings;

    private MeasurementInterpretationRangeViewModel _ClickedInterpretationRange;

    /// <summary>
    /// Set when a slice is clicked, just before the drawer opens. PropertyChanged is raised on
    /// every set, even when the same range is assigned again.
    /// </summary>
    public MeasurementInterpretationRangeViewModel ClickedInterpretationRange
    {
      get => _ClickedInterpretationRange;
      set
      {
        _ClickedInterpretationRange = value;
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ClickedInterpretationRange)));
      }
    }

    #endregion

    #region Dependency Properties

    /// <summary>
    /// Gets or sets the interpretation ranges.
    /// </summary>
    public List<MeasurementInterpretationRangeViewModel>? InterpretationRanges
    {
      get => (List<MeasurementInterpretationRangeViewModel>?)GetValue(InterpretationRangesProperty);
      set => SetValue(InterpretationRangesProperty, value);
    }

    /// <summary>
    /// Gets or sets the brush for the value.
    /// </summary>
    public Brush ValueBrush
    {
      get => (Brush)GetValue(ValueBrushProperty);
      set => SetValue(ValueBrushProperty, value);
    }

    /// <summary>
    /// Gets or sets the brush for the ideal range.
    /// </summary>
    public Brush IdealRangeBrush
    {
      get => (Brush)GetValue(IdealRangeBrushProperty);
      set => SetValue(IdealRangeBrushProperty, value);
    }

    /// <summary>
    /// Gets or sets the brush for the worst range.
    /// </summary>
    public Brush WorstRangeBrush
    {
      get => (Brush)GetValue(WorstRangeBrushProperty);
      set => SetValue(WorstRangeBrushProperty, value);
    }

    /// <summary>
    /// Gets or sets a value indicating whether to highlight the last visible slice in the pie diagram.
    /// </summary>
    public bool HighlightLastSlice
    {
      get => (bool)GetValue(HighlightLastSliceProperty);
      set => SetValue(HighlightLastSliceProperty, value);
    }

    /// <summary>
    /// A new value regroups and then redraws. GroupRanges reorders this same list object in place,
    /// so the caller's list sees the new order.
    /// </summary>
    public static readonly DependencyProperty InterpretationRangesProperty = DependencyProperty.Register(
                        nameof(InterpretationRanges),
                        typeof(List<MeasurementInterpretationRangeViewModel>),
                        typeof(AnalysisReportGraphControl),
                        new FrameworkPropertyMetadata(null, OnInterpretationRangesChangedCallback));

    public static readonly DependencyProperty ValueBrushProperty = DependencyProperty.Register(
                        nameof(ValueBrush),
                        typeof(Brush),
                        typeof(AnalysisReportGraphControl),
                        new FrameworkPropertyMetadata(null));

    public static readonly DependencyProperty IdealRangeBrushProperty = DependencyProperty.Register(
                        nameof(IdealRangeBrush),
                        typeof(Brush),
                        typeof(AnalysisReportGraphControl),
                        new FrameworkPropertyMetadata(null));

    public static readonly DependencyProperty WorstRangeBrushProperty = DependencyProperty.Register(
                        nameof(WorstRangeBrush),
                        typeof(Brush),
                        typeof(AnalysisReportGraphControl),
                        new FrameworkPropertyMetadata(null));

    /// <summary>
    /// Defaults to true. A change redraws the pie without regrouping.
    /// </summary>
    public static readonly DependencyProperty HighlightLastSliceProperty = DependencyProperty.Register(
                        nameof(HighlightLastSlice),
                        typeof(bool),
                        typeof(AnalysisReportGraphControl),
                        new FrameworkPropertyMetadata(true, OnHighlightLastSliceChangedCallback));

    #endregion

    #region Lifecycle

    /// <summary>
    /// Initializes a new instance of the <see cref="AnalysisReportGraphControl"/> class.
    /// </summary>
    public AnalysisReportGraphControl()
    {
      // Settings are read only when advanced settings are active. Otherwise interpretation is
      // always shown and _analysisSettings stays null, which DrawPie treats as no
      // per-interpretation filter.
      if (SettingsHelper.IsAdvancedSettingsActive == true)
      {
        _analysisSettings = SettingsHelper.LoadApplicationSetting<AnalysisSettings>()!;
        _showInterpretation = _analysisSettings.ShowInterpretation;
      }
      else
      {
        _showInterpretation = true;
      }

      // FindResource throws if a key is missing, and each as cast yields null if the resource has
      // another type. The Color lookup below uses a direct cast and throws on a type mismatch.
      _backgroundBrush = Application.Current.FindResource("BlackBrush5p") as Brush;
      _highlightBrush = Application.Current.FindResource("RedLightBrush") as Brush;
      _overlayBrush = Application.Current.FindResource("BlackBrush2p") as Brush;
      _valueBrush = Application.Current.FindResource("TopLeftPrimaryHueMidToLightGradientBrush") as Brush;
      _textBrush = Application.Current.FindResource("WhiteBrush") as Brush;
      _fontFamily = Application.Current.FindResource("PrimaryFontFamily") as FontFamily;
      _textEffect = Application.Current.FindResource("TextSoftDropShadowEffect") as Effect;
      var indicatorColor = (Color)Application.Current.FindResource("GreenLightColor");
      var hatchBrushGenerator = new HatchBrushGenerator();
      _indicatorBrush = hatchBrushGenerator.GetHatchBrush(HatchStyle.WideDownwardDiagonal, indicatorColor, Colors.Transparent);
      _indicatorBrush.Opacity = 0.5;
      // IdealRangeBrush gets the same hatch style and colour as the indicator brush, also at half
      // opacity.
      var idealRangeBrush = hatchBrushGenerator.GetHatchBrush(HatchStyle.WideDownwardDiagonal, indicatorColor, Colors.Transparent);
      idealRangeBrush.Opacity = 0.5;

      this.ValueBrush = Application.Current.FindResource("TopLeftPrimaryHueMidToLightGradientBrush") as Brush;
      this.IdealRangeBrush = idealRangeBrush;
      this.WorstRangeBrush = Application.Current.FindResource("RedLightBrush") as Brush;

      this.Loaded += AnalysisReportGraphControl_Loaded;

      InitializeComponent();
    }

    private void AnalysisReportGraphControl_Loaded(object sender, RoutedEventArgs e)
    {

    }

    /// <summary>
    /// Called when the interpretation ranges change.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The event arguments.</param>
    private static void OnInterpretationRangesChangedCallback(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
      if (sender is AnalysisReportGraphControl analysisReport)
      {
        analysisReport.InterpretationRangesPropertyChanged();
      }
    }

    /// <summary>
    /// Called when the HighlightLastSlice property changes.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The event arguments.</param>
    private static void OnHighlightLastSliceChangedCallback(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
      if (sender is AnalysisReportGraphControl analysisReport)
      {
        analysisReport.HighlightLastSliceChanged();
      }
    }

    /// <summary>
    /// Handles changes to the interpretation ranges.
    /// </summary>
    protected virtual void InterpretationRangesPropertyChanged()
    {
      // Grouping must finish before DrawPie reads the list, because slice angles follow list
      // indices.
      GroupRanges();

      UpdateInterpretationRanges();
    }

    /// <summary>
    /// Handles changes to the HighlightLastSlice property.
    /// </summary>
    protected virtual void HighlightLastSliceChanged()
    {
      // Only redraws; the ranges keep the order GroupRanges already gave them.
      UpdateInterpretationRanges();
    }

    /// <summary>
    /// Updates the interpretation ranges on the pie chart.
    /// </summary>
    private void UpdateInterpretationRanges()
    {
      DrawPie();

      this.InvalidateArrange();
    }

    #endregion

    #region Operational

    /// <summary>
    /// For each configured pair, finds the first range matching the pair's first interpretation. If
    /// that exists, it finds the first range matching the second interpretation and moves it to sit
    /// directly before the first. Example: with pair (A, B) and list [A, X, B], removing B gives
    /// [A, X], A is at index 0, and inserting B there gives [B, A, X]. Identifiers that are not
    /// SkinTypeInterpretation never match, and a pair missing either member leaves the list as it
    /// is.
    /// </summary>
    private void GroupRanges()
    {
      if (InterpretationRanges == null) { return; }

      foreach (var interpretationGroup in ApplicationConstants.INTERPRETATION_GROUPS)
      {
        var leftRange = InterpretationRanges.Where(x =>
        {
          if (x.Identifier is SkinTypeInterpretation interpretation)
          {
            return interpretation == interpretationGroup.FirstInterpretation;
          }
          return false;
        }).FirstOrDefault();
        if (leftRange != null)
        {
          var rightRange = InterpretationRanges.Where(x =>
          {
            if (x.Identifier is SkinTypeInterpretation interpretation)
            {
              return interpretation == interpretationGroup.SecondInterpretation;
            }
            return false;
          }).FirstOrDefault();
          if (rightRange != null)
          {
            InterpretationRanges.Remove(rightRange);

            var index = InterpretationRanges.IndexOf(leftRange);
            InterpretationRanges.Insert(index, rightRange);
          }
        }
      }
    }

    /// <summary>
    /// Draws the pie chart based on the interpretation ranges.
    /// </summary>
    private void DrawPie()
    {
      // The canvases are cleared before the null check, so a null list still removes the previous
      // drawing.
      Canvas_Pie.Children.Clear();
      Canvas_Indicator.Children.Clear();
      Canvas_Text.Children.Clear();
      if (InterpretationRanges == null) { return; }

      // Slices share the circle equally: 4 ranges give 90° each, with slice 0 from 90° to 180° and
      // slice 3 from 360° to 450°. A single range spans 315° instead of 360°, so its start and end
      // points differ. With 0 ranges the loop body never runs.
      var count = InterpretationRanges.Count;
      var angle = 360.0 / count;
      if (count < 2)
      {
        angle = 315.0 / count;
      }

      for (int i = 0; i < count; i++)
      {
        var startAngle = i * angle + _originAngleOffset + (_startEndMargin / 2);
        var endAngle = startAngle + angle - _startEndMargin;

        var interpretationRange = InterpretationRanges![i];
        var indicatorLowerLimit = interpretationRange.GetUniformLowerLimitOfIdealInterpretation();
        var indicatorUpperLimit = interpretationRange.GetUniformUpperLimitOfIdealInterpretation();
        // Maps the uniform ideal limits onto the ring: a lower limit of 0.25 gives 40 + 200 × 0.25
        // = 90, and an upper limit of 0.75 gives 190.
        var indicatorInnerRadius = _innerRadius + (_outerRadius - _innerRadius) * indicatorLowerLimit;
        var indicatorOuterRadius = _innerRadius + (_outerRadius - _innerRadius) * indicatorUpperLimit;

        // Built for every range, but added to Canvas_Indicator only when the range is strict.
        var arcIndicator = CreatePieSlice(startAngle, endAngle, indicatorInnerRadius, indicatorOuterRadius, out _, out _);
        arcIndicator.Fill = _indicatorBrush;

        var arc = CreatePieSlice(startAngle, endAngle, _innerRadius, _outerRadius, out _, out _);
        arc.Fill = _backgroundBrush;
        // Applies only with three or more slices. WPF scales the dash pattern by StrokeThickness,
        // so 4 and 6 mean 12-unit dashes and 18-unit gaps.
        if (HighlightLastSlice && count > 2 && i == count - 1)
        {
          arc.StrokeThickness = 3;
          arc.StrokeDashArray = new DoubleCollection(new List<double>() { 4, 6 });
          arc.StrokeLineJoin = PenLineJoin.Round;
          arc.StrokeDashCap = PenLineCap.Round;
          arc.Stroke = _highlightBrush;
        }

        // Full-size overlay that takes the mouse; it stays transparent until hovered and carries
        // the range as DataContext for the click handler. Its out line reaches the outer corner at
        // the start angle.
        var backgroundCover = CreatePieSlice(startAngle, endAngle, _innerRadius, _outerRadius, out LineSegment? line, out _);
        backgroundCover.Fill = _overlayBrush;

        // A value of 0.5 fills to 40 + 200 × 0.5 = 140, while a value of 0 maps to 40 and is
        // raised to 50.
        var value = interpretationRange.GetUniformRelativePositionOfValueInRange();
        var fillValue = _innerRadius + (_outerRadius - _innerRadius) * value;
        if (fillValue < _minFillRadius) { fillValue = _minFillRadius; }
        var angleFill = CreatePieSlice(startAngle, endAngle, _innerRadius, fillValue, out _, out Point innerStartPoint);
        angleFill.Fill = _valueBrush;

        var pathFigure = new PathFigure();
        // innerStartPoint comes from the fill slice and line comes from the cover slice. Both share
        // the start angle and inner radius, so the label path runs from the inner start corner
        // straight out along the slice's leading edge.
        pathFigure.StartPoint = innerStartPoint;
        pathFigure.Segments.Add(line);

        var textElement = new TextOnPathElement();
        textElement.FontFamily = _fontFamily;
        textElement.TextSidePadding = 8;
        textElement.BaseLineOffset = -18;
        // Both bounds are exclusive: with 4 slices, only the one starting at 270° sets
        // IsTextUpsideDown, and starts of 180° and 360° do not.
        if (startAngle > 180 && startAngle < 360)
        {
          textElement.IsTextUpsideDown = true;
        }
        textElement.ContentAlignment = HorizontalAlignment.Right;
        textElement.FontSize = 16;
        textElement.FontWeight = FontWeights.Medium;
        textElement.Foreground = _textBrush;
        textElement.Effect = _textEffect;
        textElement.PathFigure = pathFigure;
        textElement.Text = interpretationRange.Identifier.GetDisplayAttributeStringFromEnum().ToUpper();

        // The fill, indicator and label ignore hit testing, so the pointer reaches the cover
        // wherever they overlap it.
        backgroundCover.Cursor = Cursors.Hand;
        backgroundCover.Opacity = 0;
        angleFill.IsHitTestVisible = false;
        arcIndicator.IsHitTestVisible = false;
        textElement.IsHitTestVisible = false;
        
        backgroundCover.MouseEnter += OverlaySlice_MouseEnter;
        backgroundCover.MouseLeave += OverlaySlice_MouseLeave;
        backgroundCover.DataContext = interpretationRange;
        backgroundCover.MouseUp += OverlaySlice_MouseUp;

        // Disabling hit testing on the cover is the only way a slice is made unclickable. That
        // happens when interpretation display is off, or when settings are loaded and this
        // SkinTypeInterpretation is not in ShownInterpretations. Other identifier types stay
        // clickable.
        if (!_showInterpretation)
        {
          backgroundCover.IsHitTestVisible = false;
        }
        else if (_analysisSettings is not null && interpretationRange.Identifier is SkinTypeInterpretation interpretation)
        {
          if (!_analysisSettings.ShownInterpretations.Contains(interpretation))
          {
            backgroundCover.IsHitTestVisible = false;
          }
        }

        // The order of adding sets the z-order within Canvas_Pie: background first, then the value
        // fill, then the cover on top.
        Canvas_Pie.Children.Add(arc);
        Canvas_Pie.Children.Add(angleFill);
        Canvas_Pie.Children.Add(backgroundCover);
        if (interpretationRange.IsRangeStrict)
        {
          Canvas_Indicator.Children.Add(arcIndicator);
        }
        Canvas_Text.Children.Add(textElement);
      }
    }

    private void OverlaySlice_MouseUp(object sender, MouseButtonEventArgs e)
    {
      // Only covers carry a range as DataContext, so only a cover click stores that range and
      // opens the drawer.
      if (sender is Path arc && arc.DataContext is MeasurementInterpretationRangeViewModel interpretationRangeVm)
      {
        ClickedInterpretationRange = interpretationRangeVm;
        Drawer_AnalysisInterpretation.IsOpen = true;
      }
    }

    private void OverlaySlice_MouseEnter(object sender, MouseEventArgs e)
    {
      // Hover reveals the cover by raising its opacity from 0 to 1, and MouseLeave sets it back to
      // 0.
      if (sender is Path arc)
      {
        arc.Opacity = 1;
      }
    }

    private void OverlaySlice_MouseLeave(object sender, MouseEventArgs e)
    {
      if (sender is Path arc)
      {
        arc.Opacity = 0;
      }
    }

    /// <summary>
    /// Creates a pie slice based on the specified parameters.
    /// </summary>
    /// <param name="startAngle">The starting angle of the pie slice.</param>
    /// <param name="endAngle">The ending angle of the pie slice.</param>
    /// <param name="innerRadius">The inner radius of the pie slice.</param>
    /// <param name="outerRadius">The outer radius of the pie slice.</param>
    /// <returns>The created pie slice as a Path object.</returns>
    private Path CreatePieSlice(double startAngle, double endAngle, double innerRadius, double outerRadius, out LineSegment? line, out Point innerStartPoint)
    {
      // Builds a closed ring segment. It starts at the inner point of endAngle, sweeps
      // counterclockwise to the inner point of startAngle, draws a line out to the outer point of
      // startAngle, then sweeps clockwise to the outer point of endAngle; IsClosed draws the end
      // edge back. Points use x = center + sin·r and y = center − cos·r, so 0° points straight up
      // and angles grow clockwise.
      var figure = new PathFigure();
      figure.IsClosed = true;

      var arcAngle = Math.Abs(endAngle - startAngle);
      // movingAngle is the bisector when endAngle exceeds startAngle. For example, 90° to 180°
      // gives 135°, and the offset there is about (7.07, 7.07), shifting the slice 10 units down
      // and to the right.
      var movingAngle = endAngle - arcAngle / 2;
      var offset = this.ComputeCartesianCoordinate(movingAngle, _pushOutDistance);
      // Both radii also grow by 10, on top of the shift, so the full ring runs from 50 to 250
      // before the offset is added.
      innerRadius += _pushOutDistance;
      outerRadius += _pushOutDistance;

      // Calc the end point and the end of the inner arc.
      var edgePointX1 = _center + Math.Sin((endAngle * Math.PI) / 180) * innerRadius;
      var edgePointY1 = _center - Math.Cos((endAngle * Math.PI) / 180) * innerRadius;
      var arcEndPoint1 = new Point(edgePointX1, edgePointY1);
      arcEndPoint1.Offset(offset.X, offset.Y);

      // Calc the start point and the start of the inner arc.
      var edgePointX0 = _center + Math.Sin(startAngle * Math.PI / 180) * innerRadius;
      var edgePointY0 = _center - Math.Cos(startAngle * Math.PI / 180) * innerRadius;
      var innerArcSize = new Size(innerRadius, innerRadius);
      var innerArcEndPoint = new Point(edgePointX0, edgePointY0); // innerArcEndPoint
      innerArcEndPoint.Offset(offset.X, offset.Y);
      // IsLargeArc is set once the span reaches 180°, as for a single 315° slice, so the arc goes
      // the long way round between its endpoints.
      ArcSegment arc = new ArcSegment()
      {
        IsLargeArc = arcAngle >= 180,
        Point = innerArcEndPoint,
        Size = innerArcSize,
        SweepDirection = SweepDirection.Counterclockwise
      };
      // Handed back already shifted by the offset, like every other point, so DrawPie can start
      // the label path at this inner corner.
      innerStartPoint = innerArcEndPoint;

      // Calc the start of the outer arc.
      var edgePointX2 = _center + Math.Sin((startAngle * Math.PI) / 180) * outerRadius;
      var edgePointY2 = _center - Math.Cos((startAngle * Math.PI) / 180) * outerRadius;
      var arcStartPoint2 = new Point(edgePointX2, edgePointY2);
      arcStartPoint2.Offset(offset.X, offset.Y);
      line = new LineSegment()
      {
        Point = arcStartPoint2
      };

      // Calc the end point and the end of the outer arc.
      var edgePointX3 = _center + Math.Sin((endAngle * Math.PI) / 180) * outerRadius;
      var edgePointY3 = _center - Math.Cos((endAngle * Math.PI) / 180) * outerRadius;
      var outerArcSize = new Size(outerRadius, outerRadius);
      var outerArcEndPoint = new Point(edgePointX3, edgePointY3); // outerArcEndPoint
      outerArcEndPoint.Offset(offset.X, offset.Y);
      ArcSegment arc2 = new ArcSegment()
      {
        IsLargeArc = arcAngle >= 180,
        Point = outerArcEndPoint,
        Size = outerArcSize,
        SweepDirection = SweepDirection.Clockwise
      };

      figure.StartPoint = arcEndPoint1;
      figure.Segments.Add(arc);
      figure.Segments.Add(line);
      figure.Segments.Add(arc2);

      var geometry = new PathGeometry();
      geometry.Figures.Add(figure);

      return new Path { Data = geometry };
    }

    private Path CreateIndicatorLineArc(double startAngle, double endAngle, double radius)
    {
      // Uses the same placement as CreatePieSlice but draws only one open arc at a single radius:
      // from the endAngle point counterclockwise to the startAngle point, with the same radius
      // growth and bisector shift.
      var figure = new PathFigure();
      figure.IsClosed = false;

      var arcAngle = Math.Abs(endAngle - startAngle);
      var movingAngle = endAngle - arcAngle / 2;
      var offset = this.ComputeCartesianCoordinate(movingAngle, _pushOutDistance);
      radius += _pushOutDistance;

      // Calc the end point and the end of the inner arc.
      var edgePointX1 = _center + Math.Sin((endAngle * Math.PI) / 180) * radius;
      var edgePointY1 = _center - Math.Cos((endAngle * Math.PI) / 180) * radius;
      var arcEndPoint1 = new Point(edgePointX1, edgePointY1);
      arcEndPoint1.Offset(offset.X, offset.Y);

      // Calc the start point and the start of the inner arc.
      var edgePointX0 = _center + Math.Sin(startAngle * Math.PI / 180) * radius;
      var edgePointY0 = _center - Math.Cos(startAngle * Math.PI / 180) * radius;
      var innerArcSize = new Size(radius, radius);
      var innerArcEndPoint = new Point(edgePointX0, edgePointY0); // innerArcEndPoint
      innerArcEndPoint.Offset(offset.X, offset.Y);
      ArcSegment arc = new ArcSegment()
      {
        IsLargeArc = arcAngle >= 180,
        Point = innerArcEndPoint,
        Size = innerArcSize,
        SweepDirection = SweepDirection.Counterclockwise
      };

      figure.StartPoint = arcEndPoint1;
      figure.Segments.Add(arc);

      var geometry = new PathGeometry();
      geometry.Figures.Add(figure);

      return new Path { Data = geometry };
    }

    // Convert angle into Cartesian coordinates, shifted by the origin angle offset.
    private Point ComputeCartesianCoordinate(double angle, double radius)
    {
      // The result is a vector from (0, 0), not a point around _center, and callers use it as a
      // translation. Subtracting 90° turns cos and sin into sin(angle) and −cos(angle), matching
      // CreatePieSlice; angle 135° with radius 10 gives about (7.07, 7.07).
      var angleRad = (Math.PI / 180.0) * (angle - _originAngleOffset);

      // get x and y
      var x = radius * Math.Cos(angleRad);
      var y = radius * Math.Sin(angleRad);

      return new Point(x, y);
    }

    #endregion
  }
}
