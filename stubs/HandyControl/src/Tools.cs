// Stand-in for HandyControl: HandyControl.Tools, the library's language setting and hatch brushes.
using System.Windows;
using System.Windows.Media;
using HandyControl.Data;

namespace HandyControl.Tools
{
    public class ConfigHelper
    {
        public static ConfigHelper Instance { get; } = new ConfigHelper();

        /// <summary>The two-letter language of the library's own texts.</summary>
        public string Lang { get; private set; } = "en";

        public void SetLang(string lang) => Lang = lang;
    }

    /// <summary>
    /// WideDownwardDiagonal: lines 3 units wide going down to the right, every 8 units, on the
    /// background colour. The brush is not frozen.
    /// </summary>
    public class HatchBrushGenerator
    {
        public DrawingBrush GetHatchBrush(HatchStyle hatchStyle, Color foreground, Color background)
        {
            var lines = new GeometryGroup();
            lines.Children.Add(new LineGeometry(new Point(-4, 4), new Point(4, 12)));
            lines.Children.Add(new LineGeometry(new Point(0, 0), new Point(8, 8)));
            lines.Children.Add(new LineGeometry(new Point(4, -4), new Point(12, 4)));
            var tile = new DrawingGroup();
            tile.Children.Add(new GeometryDrawing(new SolidColorBrush(background), null, new RectangleGeometry(new Rect(0, 0, 8, 8))));
            tile.Children.Add(new GeometryDrawing(null, new Pen(new SolidColorBrush(foreground), 3), lines));
            return new DrawingBrush(tile)
            {
                TileMode = TileMode.Tile,
                Viewbox = new Rect(0, 0, 8, 8),
                ViewboxUnits = BrushMappingMode.Absolute,
                Viewport = new Rect(0, 0, 8, 8),
                ViewportUnits = BrushMappingMode.Absolute,
            };
        }
    }
}
