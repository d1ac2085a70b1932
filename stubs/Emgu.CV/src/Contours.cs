// Stand-in for Emgu.CV (OpenCV wrapper): border following (Suzuki-Abe) to find contours, and drawing/filling of contours, done on managed arrays.
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Emgu.CV
{
    internal static class Contours
    {
        // Neighbour directions E, NE, N, NW, W, SW, S, SE: counter-clockwise on screen (rows grow downwards).
        private static readonly int[] DRow = { 0, -1, -1, -1, 0, 1, 1, 1 };
        private static readonly int[] DCol = { 1, 1, 0, -1, -1, -1, 0, 1 };

        // Borders of the non-zero regions of the plane. Outer borders run through the region's edge pixels,
        // hole borders through the region pixels around the hole. externalOnly keeps the outer borders
        // that lie in no hole; only the end points of straight (incl. diagonal) runs are kept.
        public static List<Point[]> Find(double[] plane, int rows, int cols, bool externalOnly)
        {
            int w = cols + 2;
            var f = new int[w * (rows + 2)]; // zero frame around the image
            for (int r = 0; r < rows; r++)
                for (int c = 0; c < cols; c++)
                    if (plane[r * cols + c] != 0) f[(r + 1) * w + c + 1] = 1;
            var off = new int[8];
            for (int d = 0; d < 8; d++) off[d] = DRow[d] * w + DCol[d];

            // Per border number: hole or outer, and its parent border; 1 is the frame, counted as a hole.
            var isHole = new List<bool> { false, true };
            var parent = new List<int> { 0, 0 };
            var result = new List<Point[]>();
            int nbd = 1;
            for (int i = 1; i <= rows; i++)
            {
                int lnbd = 1;
                for (int j = 1; j <= cols; j++)
                {
                    int p = i * w + j;
                    if (f[p] == 0) continue;
                    bool outer = f[p] == 1 && f[p - 1] == 0;
                    bool hole = !outer && f[p] >= 1 && f[p + 1] == 0;
                    if (outer || hole)
                    {
                        if (hole && f[p] > 1) lnbd = f[p];
                        nbd++;
                        isHole.Add(hole);
                        parent.Add(outer != isHole[lnbd] ? parent[lnbd] : lnbd);
                        List<Point> pts = Follow(f, p, outer ? 4 : 0, nbd, off, w);
                        if (!externalOnly || (outer && parent[nbd] == 1))
                            result.Add(Compress(pts));
                    }
                    if (f[p] != 1) lnbd = Math.Abs(f[p]);
                }
            }
            return result;
        }

        // Follows one border from pixel p, whose zero neighbour lies in direction from, labelling it with nbd.
        private static List<Point> Follow(int[] f, int p, int from, int nbd, int[] off, int w)
        {
            var pts = new List<Point>();
            int d1 = -1;
            for (int k = 0; k < 8 && d1 < 0; k++)
            {
                int d = (from - k + 8) & 7; // clockwise search
                if (f[p + off[d]] != 0) d1 = d;
            }
            if (d1 < 0)
            {
                f[p] = -nbd;
                pts.Add(new Point(p % w - 1, p / w - 1));
                return pts;
            }
            int p1 = p + off[d1], p3 = p, back = d1; // back: direction from p3 to the previous pixel
            while (true)
            {
                int d = back, p4 = -1;
                bool eastZero = false;
                for (int k = 0; k < 8; k++) // counter-clockwise search, starting after the previous pixel
                {
                    d = (d + 1) & 7;
                    if (f[p3 + off[d]] != 0) { p4 = p3 + off[d]; break; }
                    if (d == 0) eastZero = true;
                }
                if (eastZero) f[p3] = -nbd;
                else if (f[p3] == 1) f[p3] = nbd;
                pts.Add(new Point(p3 % w - 1, p3 / w - 1));
                if (p4 == p && p3 == p1) return pts;
                back = (d + 4) & 7;
                p3 = p4;
            }
        }

        private static Point[] Compress(List<Point> pts)
        {
            int n = pts.Count;
            if (n <= 2) return pts.ToArray();
            var res = new List<Point>();
            for (int k = 0; k < n; k++)
            {
                Point a = pts[(k + n - 1) % n], b = pts[k], c = pts[(k + 1) % n];
                if (b.X - a.X != c.X - b.X || b.Y - a.Y != c.Y - b.Y) res.Add(b);
            }
            if (res.Count == 0) res.Add(pts[0]);
            return res.ToArray();
        }

        // Fills the polygon (scanlines through pixel centres) and draws its outline, so the border pixels belong to it.
        public static void Fill(Array img, Point[] pts, double[] color)
        {
            int rows = img.GetLength(0), cols = img.GetLength(1);
            if (pts.Length == 0) return;
            int minY = int.MaxValue, maxY = int.MinValue;
            foreach (Point q in pts) { minY = Math.Min(minY, q.Y); maxY = Math.Max(maxY, q.Y); }
            var xs = new List<double>();
            for (int y = Math.Max(0, minY); y <= Math.Min(rows - 1, maxY); y++)
            {
                xs.Clear();
                for (int k = 0; k < pts.Length; k++)
                {
                    Point a = pts[k], b = pts[(k + 1) % pts.Length];
                    if ((a.Y <= y && y < b.Y) || (b.Y <= y && y < a.Y))
                        xs.Add(a.X + (double)(y - a.Y) * (b.X - a.X) / (b.Y - a.Y));
                }
                xs.Sort();
                for (int k = 0; k + 1 < xs.Count; k += 2)
                    for (int x = Math.Max(0, (int)Math.Ceiling(xs[k])); x <= Math.Min(cols - 1, (int)Math.Floor(xs[k + 1])); x++)
                        Paint(img, y, x, color);
            }
            Outline(img, pts, color, 1);
        }

        // Closed polyline with 8-connected (Bresenham) segments; thickness > 1 stamps a disc of diameter thickness on each point.
        public static void Outline(Array img, Point[] pts, double[] color, int thickness)
        {
            int rows = img.GetLength(0), cols = img.GetLength(1);
            double rad = thickness / 2.0;
            int ir = thickness > 1 ? (int)rad : 0;
            for (int k = 0; k < pts.Length; k++)
            {
                Point a = pts[k], b = pts[(k + 1) % pts.Length];
                int dx = Math.Abs(b.X - a.X), dy = -Math.Abs(b.Y - a.Y), sx = a.X < b.X ? 1 : -1, sy = a.Y < b.Y ? 1 : -1, err = dx + dy;
                int x = a.X, y = a.Y;
                while (true)
                {
                    for (int oy = -ir; oy <= ir; oy++)
                        for (int ox = -ir; ox <= ir; ox++)
                            if ((ir == 0 || ox * ox + oy * oy <= rad * rad) && y + oy >= 0 && y + oy < rows && x + ox >= 0 && x + ox < cols)
                                Paint(img, y + oy, x + ox, color);
                    if (x == b.X && y == b.Y) break;
                    int e2 = 2 * err;
                    if (e2 >= dy) { err += dy; x += sx; }
                    if (e2 <= dx) { err += dx; y += sy; }
                }
            }
        }

        private static void Paint(Array img, int y, int x, double[] color)
        {
            for (int c = 0; c < img.GetLength(2); c++) Arr.Set(img, y, x, c, color[c]);
        }
    }
}
