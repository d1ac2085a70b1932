/*
 * Draws the image in OnRender rather than through a template. It first fills the whole area with
 * the background, or with transparent when there is none, which also makes the whole area
 * hit-testable. It then draws the image scaled by the smaller of the width and height ratios.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace JALDATIX.Wpf.UI.Handy.Controls
{
    /// <summary>
    /// Shows an image as large as fits, centred and with its aspect ratio kept.
    /// </summary>
    public class ImageViewer : Control
    {
        public static readonly DependencyProperty ImageSourceProperty = DependencyProperty.Register(nameof(ImageSource), typeof(ImageSource), typeof(ImageViewer), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

        public ImageSource ImageSource
        {
            get => (ImageSource)GetValue(ImageSourceProperty);
            set => SetValue(ImageSourceProperty, value);
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            drawingContext.DrawRectangle(Background ?? Brushes.Transparent, null, new Rect(RenderSize));
            var image = ImageSource;
            // An empty or zero-sized image draws only the background, which also avoids dividing
            // by zero below.
            if (image == null || image.Width <= 0 || image.Height <= 0) return;
            // For example, a 200×100 image in a 300×300 control gives min(1.5, 3) = 1.5, so it is
            // drawn 300×150 at (0, 75).
            var scale = Math.Min(ActualWidth / image.Width, ActualHeight / image.Height);
            var size = new Size(image.Width * scale, image.Height * scale);
            drawingContext.DrawImage(image, new Rect(new Point((ActualWidth - size.Width) / 2, (ActualHeight - size.Height) / 2), size));
        }
    }
}
