// Stand-in for LiveChartsCore.SkiaSharpView.WPF: CartesianChart, drawn by LiveCharts' SkiaSharp chart as a picture.
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using LiveChartsCore.Kernel.Sketches;
using LiveChartsCore.SkiaSharpView.SKCharts;
using SkiaSharp;

namespace LiveChartsCore.SkiaSharpView.WPF
{
    /// <summary>
    /// Draws its series and axes with LiveCharts' SkiaSharp chart (SKCartesianChart) as a picture of
    /// the control's size, again when they are replaced or the size changes. It neither animates
    /// nor answers the mouse.
    /// </summary>
    public class CartesianChart : FrameworkElement
    {
        public static readonly DependencyProperty SeriesProperty = Register(nameof(Series), typeof(IEnumerable<ISeries>));

        public static readonly DependencyProperty XAxesProperty = Register(nameof(XAxes), typeof(IEnumerable<ICartesianAxis>));

        public static readonly DependencyProperty YAxesProperty = Register(nameof(YAxes), typeof(IEnumerable<ICartesianAxis>));

        public IEnumerable<ISeries> Series
        {
            get => (IEnumerable<ISeries>)GetValue(SeriesProperty);
            set => SetValue(SeriesProperty, value);
        }

        public IEnumerable<ICartesianAxis> XAxes
        {
            get => (IEnumerable<ICartesianAxis>)GetValue(XAxesProperty);
            set => SetValue(XAxesProperty, value);
        }

        public IEnumerable<ICartesianAxis> YAxes
        {
            get => (IEnumerable<ICartesianAxis>)GetValue(YAxesProperty);
            set => SetValue(YAxesProperty, value);
        }

        /// <summary>
        /// Only a new Series, XAxes or YAxes value triggers a redraw here. Adding to or editing a
        /// collection that is already set draws nothing new, unlike LiveCharts, which watches its
        /// series collections and their values.
        /// </summary>
        private static DependencyProperty Register(string name, Type type)
            => DependencyProperty.Register(name, type, typeof(CartesianChart), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

        protected override void OnRender(DrawingContext drawingContext)
        {
            int width = (int)ActualWidth, height = (int)ActualHeight;
            if (width <= 0 || height <= 0 || Series == null) return;

            var chart = new SKCartesianChart { Width = width, Height = height, Series = Series, Background = SKColors.Transparent };
            if (XAxes != null) chart.XAxes = XAxes;
            if (YAxes != null) chart.YAxes = YAxes;
            using var stream = new MemoryStream();
            chart.SaveImage(stream, SKEncodedImageFormat.Png, 100);
            stream.Position = 0;
            drawingContext.DrawImage(BitmapFrame.Create(stream, BitmapCreateOptions.None, BitmapCacheOption.OnLoad), new Rect(0, 0, width, height));
        }
    }
}
