// Stand-in for Emgu.CV (OpenCV wrapper): the CvInvoke functions the callers use, done on managed arrays.
using System;
using System.Drawing;
using System.Linq;
using Emgu.CV.CvEnum;
using Emgu.CV.Structure;
using Emgu.CV.Util;

namespace Emgu.CV
{
    public static class CvInvoke
    {
        // No OpenCL here; the flag is kept but changes nothing.
        public static bool HaveOpenCLCompatibleGpuDevice => false;
        public static bool UseOpenCL { get; set; }

        // dst = saturate(src1 * alpha + src2 * beta + gamma), at dtype (Default: the depth of src1).
        public static void AddWeighted(IInputArray src1, double alpha, IInputArray src2, double beta, double gamma,
            IOutputArray dst, DepthType dtype = DepthType.Default)
        {
            Array a = Arr.Of(src1).Raw, b = Arr.Of(src2).Raw;
            Produce(a, dst, dtype, (p, c) =>
            {
                double[] q = Arr.Read(b, c);
                for (int i = 0; i < p.Length; i++) p[i] = p[i] * alpha + q[i] * beta + gamma;
                return p;
            });
        }

        // dst = saturate(src1 - src2) at dtype (Default: the depth of src1). A mask is not supported.
        public static void Subtract(IInputArray src1, IInputArray src2, IOutputArray dst, IInputArray mask = null,
            DepthType dtype = DepthType.Default)
        {
            if (mask != null) throw new NotSupportedException("Subtract with a mask is not supported by this stand-in.");
            Array a = Arr.Of(src1).Raw, b = Arr.Of(src2).Raw;
            Produce(a, dst, dtype, (p, c) =>
            {
                double[] q = Arr.Read(b, c);
                for (int i = 0; i < p.Length; i++) p[i] -= q[i];
                return p;
            });
        }

        public static void GaussianBlur(IInputArray src, IOutputArray dst, Size ksize, double sigmaX, double sigmaY = 0,
            BorderType borderType = BorderType.Reflect101)
        {
            Array a = Arr.Of(src).Raw;
            int rows = a.GetLength(0), cols = a.GetLength(1);
            Produce(a, dst, DepthType.Default, (p, c) => Filters.Gaussian(p, rows, cols, ksize.Width, ksize.Height, sigmaX, sigmaY));
        }

        // Only aperture 1 (the 4-neighbour kernel) is supported, the one the callers use.
        public static void Laplacian(IInputArray src, IOutputArray dst, DepthType ddepth, int ksize = 1, double scale = 1,
            double delta = 0, BorderType borderType = BorderType.Reflect101)
        {
            if (ksize != 1) throw new NotSupportedException("Laplacian ksize " + ksize + " is not supported by this stand-in.");
            Array a = Arr.Of(src).Raw;
            int rows = a.GetLength(0), cols = a.GetLength(1);
            Produce(a, dst, ddepth, (p, c) => Filters.Laplacian(p, rows, cols, scale, delta));
        }

        // Borders of the non-zero pixels of channel 0; the image is not changed. A hierarchy is not produced.
        public static void FindContours(IInputOutputArray image, IOutputArray contours, IOutputArray hierarchy,
            RetrType mode, ChainApproxMethod method)
        {
            Array a = Arr.Of(image).Raw;
            var list = (VectorOfVectorOfPoint)contours;
            list.Items.Clear();
            foreach (Point[] pts in Contours.Find(Arr.Read(a, 0), a.GetLength(0), a.GetLength(1), mode == RetrType.External))
                list.Items.Add(new VectorOfPoint(pts));
        }

        // contourIdx < 0 draws all; thickness < 0 fills each contour on its own (no hierarchy / even-odd between contours).
        public static void DrawContours(IInputOutputArray image, IInputArrayOfArrays contours, int contourIdx, MCvScalar color,
            int thickness = 1, LineType lineType = LineType.EightConnected, IInputArray hierarchy = null,
            int maxLevel = int.MaxValue, Point offset = default(Point))
        {
            Array a = Arr.Of(image).Raw;
            var list = (VectorOfVectorOfPoint)contours;
            double[] col = { color.V0, color.V1, color.V2 };
            for (int k = 0; k < list.Size; k++)
            {
                if (contourIdx >= 0 && k != contourIdx) continue;
                Point[] pts = list[k].Points.Select(q => new Point(q.X + offset.X, q.Y + offset.Y)).ToArray();
                if (thickness < 0) Contours.Fill(a, pts, col);
                else Contours.Outline(a, pts, col, Math.Max(1, thickness));
            }
        }

        // Shoelace formula, unsigned (the callers ask for no orientation).
        public static double ContourArea(IInputArray contour, bool oriented = false)
        {
            Point[] p = PointsOf(contour);
            double s = 0;
            for (int i = 0; i < p.Length; i++)
            {
                Point a = p[i], b = p[(i + 1) % p.Length];
                s += (double)a.X * b.Y - (double)b.X * a.Y;
            }
            return Math.Abs(s / 2);
        }

        public static double ArcLength(IInputArray curve, bool isClosed)
        {
            Point[] p = PointsOf(curve);
            double len = 0;
            for (int i = 0; i + 1 < p.Length || (isClosed && i < p.Length && p.Length > 1); i++)
            {
                Point a = p[i], b = p[(i + 1) % p.Length];
                len += Math.Sqrt((double)(b.X - a.X) * (b.X - a.X) + (double)(b.Y - a.Y) * (b.Y - a.Y));
            }
            return len;
        }

        // Smallest upright rectangle holding all points (width = max x - min x + 1).
        public static Rectangle BoundingRectangle(IInputArray points)
        {
            Point[] p = PointsOf(points);
            if (p.Length == 0) return Rectangle.Empty;
            int x0 = p.Min(q => q.X), y0 = p.Min(q => q.Y), x1 = p.Max(q => q.X), y1 = p.Max(q => q.Y);
            return new Rectangle(x0, y0, x1 - x0 + 1, y1 - y0 + 1);
        }

        // A VectorOfPoint gives the moments of the polygon it outlines; an image those of its pixels (channel 0, not binarised).
        public static Moments Moments(IInputArray arr, bool binaryImage = false)
        {
            if (arr is VectorOfPoint v) return Emgu.CV.Moments.OfPolygon(v.ToArray());
            Array a = Arr.Of(arr).Raw;
            return Emgu.CV.Moments.OfPlane(Arr.Read(a, 0), a.GetLength(0), a.GetLength(1));
        }

        public static void HuMoments(Moments m, IOutputArray hu)
        {
            var v = (VectorOfDouble)hu;
            v.Values.Clear();
            v.Values.AddRange(m.Hu());
        }

        private static Point[] PointsOf(IInputArray a) =>
            (a as VectorOfPoint)?.ToArray() ?? throw new NotSupportedException("Expected a VectorOfPoint, got " + a?.GetType().Name);

        // Runs f on every channel plane of src and stores the result in dst (same size and channels) at dtype.
        private static void Produce(Array src, IOutputArray dst, DepthType dtype, Func<double[], int, double[]> f)
        {
            int rows = src.GetLength(0), cols = src.GetLength(1), ch = src.GetLength(2);
            var planes = new double[ch][];
            for (int c = 0; c < ch; c++) planes[c] = f(Arr.Read(src, c), c);
            ICvArray d = Arr.Of(dst);
            d.Allocate(rows, cols, ch, dtype == DepthType.Default ? Arr.DepthOf(src) : dtype);
            Arr.WriteAll(d.Raw, planes);
        }
    }
}
