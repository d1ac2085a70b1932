using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace JALDATIX.Wpf.UI.Controls
{
    /// <summary>
    /// Draws Text along the straight line from the start to the end of PathFigure, in the control's
    /// font and foreground. The baseline lies BaseLineOffset from the line (negative: on the left of
    /// the reading direction), and the text is aligned by ContentAlignment with TextSidePadding
    /// kept free at the ends. IsTextUpsideDown reads the line from its end, for lines that point
    /// to the left.
    /// </summary>
    public class TextOnPathElement : Control
    {
        public string Text { get; set; }

        public PathFigure PathFigure { get; set; }

        public double TextSidePadding { get; set; }

        public double BaseLineOffset { get; set; }

        public bool IsTextUpsideDown { get; set; }

        public HorizontalAlignment ContentAlignment { get; set; }

        protected override void OnRender(DrawingContext drawingContext)
        {
            if (PathFigure == null || string.IsNullOrEmpty(Text)) return;
            var geometry = new PathGeometry(new[] { PathFigure.Clone() });
            geometry.GetPointAtFractionLength(0, out var start, out _);
            geometry.GetPointAtFractionLength(1, out var end, out _);
            if (IsTextUpsideDown) (start, end) = (end, start);

            var text = new FormattedText(Text, CultureInfo.CurrentUICulture, FlowDirection.LeftToRight,
                new Typeface(FontFamily, FontStyle, FontWeight, FontStretch), FontSize, Foreground, VisualTreeHelper.GetDpi(this).PixelsPerDip);
            var length = (end - start).Length;
            var x = ContentAlignment switch
            {
                HorizontalAlignment.Right => length - TextSidePadding - text.WidthIncludingTrailingWhitespace,
                HorizontalAlignment.Center => (length - text.WidthIncludingTrailingWhitespace) / 2,
                _ => TextSidePadding
            };

            drawingContext.PushTransform(new TranslateTransform(start.X, start.Y));
            drawingContext.PushTransform(new RotateTransform(Vector.AngleBetween(new Vector(1, 0), end - start)));
            drawingContext.DrawText(text, new Point(x, BaseLineOffset - text.Baseline));
            drawingContext.Pop();
            drawingContext.Pop();
        }
    }
}
