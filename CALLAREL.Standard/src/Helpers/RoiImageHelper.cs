using JALDATIX.IP.ImageAnalyzer;
using CALLAREL.Standard.Containers;
using CALLAREL.Standard.ViewModels.Serializables.ROI;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;

namespace CALLAREL.Standard.Helpers
{
    /// <summary>
    /// Image steps shared by the analyses that work inside regions of interest of an image.
    /// </summary>
    internal static class RoiImageHelper
    {
        /// <summary>
        /// White inside the polygons, black outside; the whole image when there are none.
        /// </summary>
        public static Bitmap CreateMask(Size size, IEnumerable<ROIPolygonViewModel> rois)
        {
            // The mask library takes points as fractions of the image size.
            var curves = (rois ?? []).Select(r => r.Points.Select(p => new PointF(p.X / size.Width, p.Y / size.Height)).ToList()).ToList();
            using var brush = new Bitmap(size.Width, size.Height, PixelFormat.Format24bppRgb);
            return new Mask().Apply(brush, curves);
        }

        /// <summary>
        /// The smallest rectangle around the polygons; the whole image when there are none.
        /// </summary>
        public static Rectangle GetBounds(Size size, IEnumerable<ROIPolygonViewModel> rois)
        {
            var points = (rois ?? []).SelectMany(r => r.Points).ToList();
            return points.Count == 0 ? new Rectangle(Point.Empty, size)
                : Rectangle.FromLTRB((int)points.Min(p => p.X), (int)points.Min(p => p.Y), (int)points.Max(p => p.X), (int)points.Max(p => p.Y));
        }

        /// <summary>
        /// Runs the blob detection inside the regions of interest.
        /// </summary>
        public static BlobDetect DetectBlobs(Bitmap image, IEnumerable<ROIPolygonViewModel> rois, AnalysisParams parameter)
        {
            using var mask = CreateMask(image.Size, rois);
            var detect = new BlobDetect(parameter, image, mask);
            detect.Calculate();
            return detect;
        }

        /// <summary>
        /// Share of the masked area covered by the blobs that match, in percent.
        /// </summary>
        public static double AreaPercent(this BlobDetect detect, Func<Blob, bool> match)
            => detect.countMaskPixel == 0 ? 0 : 100 * detect.BlobList.Where(match).Sum(b => b.Area) / detect.countMaskPixel;
    
        /// <summary>
        /// Complexion evenness: the colour spread (standard deviation) inside the regions, so an
        /// even complexion gives a low value. The result image is the contrast-enhanced skin.
        /// </summary>
        public static BasicImageAnalysisValueContainer AnalyseComplexion(Bitmap image, IEnumerable<ROIPolygonViewModel> rois)
        {
            using var mask = CreateMask(image.Size, rois);
            var uniformity = new Uniformity(image, mask);
            uniformity.Calculate();
            new SkinContrastImage().Calculate(image, out var resultImage);
            return new BasicImageAnalysisValueContainer(uniformity.HistogramSD, new Bitmap(image), resultImage);
        }
    }
}
