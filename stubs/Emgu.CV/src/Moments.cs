// Stand-in for Emgu.CV (OpenCV wrapper): spatial, central and normalised moments of a polygon or an image, and the Hu invariants, done on managed arrays.
using System;
using System.Drawing;
using Emgu.CV.Structure;

namespace Emgu.CV
{
    public class Moments
    {
        public double M00 { get; private set; }
        public double M10 { get; private set; }
        public double M01 { get; private set; }
        public double M20 { get; private set; }
        public double M11 { get; private set; }
        public double M02 { get; private set; }
        public double M30 { get; private set; }
        public double M21 { get; private set; }
        public double M12 { get; private set; }
        public double M03 { get; private set; }
        public double Mu20 { get; private set; }
        public double Mu11 { get; private set; }
        public double Mu02 { get; private set; }
        public double Mu30 { get; private set; }
        public double Mu21 { get; private set; }
        public double Mu12 { get; private set; }
        public double Mu03 { get; private set; }
        public double Nu20 { get; private set; }
        public double Nu11 { get; private set; }
        public double Nu02 { get; private set; }
        public double Nu30 { get; private set; }
        public double Nu21 { get; private set; }
        public double Nu12 { get; private set; }
        public double Nu03 { get; private set; }

        public MCvPoint2D64f GravityCenter => new MCvPoint2D64f(M10 / M00, M01 / M00);

        // Moments of the area inside a closed polygon, by Green's theorem; the sign is made independent of the orientation.
        internal static Moments OfPolygon(Point[] pts)
        {
            double[] m = new double[10]; // m00 m10 m01 m20 m11 m02 m30 m21 m12 m03
            for (int i = 0; i < pts.Length && pts.Length > 2; i++)
            {
                double x0 = pts[i].X, y0 = pts[i].Y, x1 = pts[(i + 1) % pts.Length].X, y1 = pts[(i + 1) % pts.Length].Y;
                double a = x0 * y1 - x1 * y0;
                m[0] += a / 2;
                m[1] += a * (x0 + x1) / 6;
                m[2] += a * (y0 + y1) / 6;
                m[3] += a * (x0 * x0 + x0 * x1 + x1 * x1) / 12;
                m[4] += a * (x0 * y1 + 2 * x0 * y0 + 2 * x1 * y1 + x1 * y0) / 24;
                m[5] += a * (y0 * y0 + y0 * y1 + y1 * y1) / 12;
                m[6] += a * (x0 * x0 * x0 + x0 * x0 * x1 + x0 * x1 * x1 + x1 * x1 * x1) / 20;
                m[7] += a * (x0 * x0 * (3 * y0 + y1) + 2 * x0 * x1 * (y0 + y1) + x1 * x1 * (y0 + 3 * y1)) / 60;
                m[8] += a * (y0 * y0 * (3 * x0 + x1) + 2 * y0 * y1 * (x0 + x1) + y1 * y1 * (x0 + 3 * x1)) / 60;
                m[9] += a * (y0 * y0 * y0 + y0 * y0 * y1 + y0 * y1 * y1 + y1 * y1 * y1) / 20;
            }
            // When the signed area sums to zero, as for an outline whose lobes cancel, the other
            // sums are kept as they are; OpenCV instead returns every moment as zero once the
            // absolute area is within FLT_EPSILON. For a non-zero area, the sign flip here gives
            // the same values as OpenCV.
            if (m[0] < 0)
                for (int k = 0; k < m.Length; k++) m[k] = -m[k];
            return From(m);
        }

        // Moments of a single-channel plane, x = column, y = row.
        internal static Moments OfPlane(double[] p, int rows, int cols)
        {
            double[] m = new double[10];
            for (int y = 0; y < rows; y++)
                for (int x = 0; x < cols; x++)
                {
                    double v = p[y * cols + x];
                    if (v == 0) continue;
                    double vx = v * x, vxx = vx * x, vy = v * y, vyy = vy * y;
                    m[0] += v; m[1] += vx; m[2] += vy;
                    m[3] += vxx; m[4] += vx * y; m[5] += vyy;
                    m[6] += vxx * x; m[7] += vxx * y; m[8] += vyy * x; m[9] += vyy * y;
                }
            return From(m);
        }

        private static Moments From(double[] m)
        {
            var r = new Moments { M00 = m[0], M10 = m[1], M01 = m[2], M20 = m[3], M11 = m[4], M02 = m[5], M30 = m[6], M21 = m[7], M12 = m[8], M03 = m[9] };
            // With M00 = 0 the centre is taken as (0, 0) and the normalised moments as 0, as OpenCV does.
            double inv = Math.Abs(r.M00) > double.Epsilon ? 1 / r.M00 : 0, cx = r.M10 * inv, cy = r.M01 * inv;
            r.Mu20 = r.M20 - cx * r.M10;
            r.Mu11 = r.M11 - cx * r.M01;
            r.Mu02 = r.M02 - cy * r.M01;
            r.Mu30 = r.M30 - 3 * cx * r.M20 + 2 * cx * cx * r.M10;
            r.Mu21 = r.M21 - 2 * cx * r.M11 - cy * r.M20 + 2 * cx * cx * r.M01;
            r.Mu12 = r.M12 - 2 * cy * r.M11 - cx * r.M02 + 2 * cy * cy * r.M10;
            r.Mu03 = r.M03 - 3 * cy * r.M02 + 2 * cy * cy * r.M01;
            double s2 = inv * inv, s3 = s2 * Math.Sqrt(Math.Abs(inv)); // nu_pq = mu_pq / m00^(1 + (p+q)/2)
            r.Nu20 = r.Mu20 * s2; r.Nu11 = r.Mu11 * s2; r.Nu02 = r.Mu02 * s2;
            r.Nu30 = r.Mu30 * s3; r.Nu21 = r.Mu21 * s3; r.Nu12 = r.Mu12 * s3; r.Nu03 = r.Mu03 * s3;
            return r;
        }

        internal double[] Hu()
        {
            double n20 = Nu20, n02 = Nu02, n11 = Nu11, n30 = Nu30, n21 = Nu21, n12 = Nu12, n03 = Nu03;
            double a = n30 + n12, b = n21 + n03, c = n30 - 3 * n12, d = 3 * n21 - n03;
            return new[]
            {
                n20 + n02,
                (n20 - n02) * (n20 - n02) + 4 * n11 * n11,
                c * c + d * d,
                a * a + b * b,
                c * a * (a * a - 3 * b * b) + d * b * (3 * a * a - b * b),
                (n20 - n02) * (a * a - b * b) + 4 * n11 * a * b,
                d * a * (a * a - 3 * b * b) - c * b * (3 * a * a - b * b),
            };
        }
    }
}
