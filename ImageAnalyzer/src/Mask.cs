/*
 * Builds a mask bitmap from a brush mask and optional curves. The brush mask is first recolored
 * through Util.FillAreas. If curves are given, they are drawn as filled white polygons on a
 * separate bitmap of the same size and combined with the first result by a per-pixel, per-channel
 * AND.
 */
using System.Collections.Generic;
using System.Drawing;
using Emgu.CV;
using Emgu.CV.Structure;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Linq;

namespace ImageAnalyzer
{
    public class Mask
    {
        public Mask() {}

        public Bitmap Apply(Bitmap bmpBrushMask, List<List<PointF>> curves)
        {
            Bitmap result;

            using (Image<Bgr, byte> dst = Util.FillAreas(bmpBrushMask, Color.White, Color.Black, Color.White))
            {
                if (curves != null && curves.Count > 0)
                {
                    using (Bitmap bmpCurve = new Bitmap(bmpBrushMask.Width, bmpBrushMask.Height, PixelFormat.Format24bppRgb))
                    {
                        PaintCurves(bmpCurve, curves);

                        using (Image<Bgr, byte> imgCurve = new Image<Bgr, byte>(bmpCurve))
                        {
                            dst._And(imgCurve);
                        }
                    }
                }

                // The returned bitmap is a new object that the caller owns, while the intermediate
                // images are released by the using blocks.
                result = dst.ToBitmap();
            }

            return result;
        }

        private void PaintCurves(Bitmap maskMap, List<List<PointF>> curves)
        {
            using (Graphics g = Graphics.FromImage(maskMap))
            {
                using (SolidBrush brush = new SolidBrush(Color.White))
                {
                    foreach (List<PointF> LinePoints in curves)
                    {
                        using (GraphicsPath gp = new GraphicsPath())
                        {
                            // Curve points are fractions of the image size: a point (0.5, 0.25) on
                            // a 200 x 100 mask becomes pixel (100, 25), with the int cast dropping
                            // any fraction.
                            var scaledList = ScalePointList(LinePoints, maskMap.Width, maskMap.Height);
                            gp.AddLines(scaledList.ToArray());
                            gp.CloseFigure();
                            g.FillPath(brush, gp);
                        }
                    }
                }
            }
        }

        private IEnumerable<Point> ScalePointList(List<PointF> LinePoints, int sX, int sY)
        {
            return LinePoints.Select(p => new Point((int)((p.X * sX)), (int)((p.Y * sY))));
        }
    }
}
