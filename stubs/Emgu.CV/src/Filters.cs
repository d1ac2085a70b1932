// Stand-in for Emgu.CV (OpenCV wrapper): filters, morphology, thresholds, histogram equalisation, resize and colour conversion on planes, done on managed arrays.
using System;
using Emgu.CV.CvEnum;
using Emgu.CV.Structure;

namespace Emgu.CV
{
    // Every function works on one channel held as a row-major double[rows * cols] plane.
    internal static class Filters
    {
        // Index of an outside pixel: reflect-101 (gfedcb|abcdefgh|gfedcba, OpenCV's default) or replicate.
        public static int Border(int i, int n, bool replicate)
        {
            if (n == 1) return 0;
            if (replicate) return i < 0 ? 0 : i >= n ? n - 1 : i;
            while (i < 0 || i >= n)
                i = i < 0 ? -i : 2 * n - 2 - i;
            return i;
        }

        // Separable correlation with kernel kx along rows and ky along columns, anchors at the centres.
        public static double[] SepFilter(double[] p, int rows, int cols, double[] kx, double[] ky)
        {
            var tmp = new double[p.Length];
            var line = new double[cols + kx.Length - 1];
            for (int r = 0; r < rows; r++)
            {
                for (int i = 0; i < line.Length; i++) line[i] = p[r * cols + Border(i - kx.Length / 2, cols, false)];
                for (int c = 0; c < cols; c++)
                {
                    double s = 0;
                    for (int k = 0; k < kx.Length; k++) s += kx[k] * line[c + k];
                    tmp[r * cols + c] = s;
                }
            }
            var res = new double[p.Length];
            var col = new double[rows + ky.Length - 1];
            for (int c = 0; c < cols; c++)
            {
                for (int i = 0; i < col.Length; i++) col[i] = tmp[Border(i - ky.Length / 2, rows, false) * cols + c];
                for (int r = 0; r < rows; r++)
                {
                    double s = 0;
                    for (int k = 0; k < ky.Length; k++) s += ky[k] * col[r + k];
                    res[r * cols + c] = s;
                }
            }
            return res;
        }

        // Box mean over kw x kh with anchor at (kw/2, kh/2), by running sums, so large kernels stay cheap.
        public static double[] Box(double[] p, int rows, int cols, int kw, int kh, bool replicate)
        {
            var tmp = new double[p.Length];
            var line = new double[cols + kw - 1];
            for (int r = 0; r < rows; r++)
            {
                for (int i = 0; i < line.Length; i++) line[i] = p[r * cols + Border(i - kw / 2, cols, replicate)];
                double s = 0;
                for (int k = 0; k < kw; k++) s += line[k];
                for (int c = 0; c < cols; c++)
                {
                    tmp[r * cols + c] = s;
                    if (c + kw < line.Length) s += line[c + kw] - line[c];
                }
            }
            var res = new double[p.Length];
            var col = new double[rows + kh - 1];
            double scale = 1.0 / (kw * kh);
            for (int c = 0; c < cols; c++)
            {
                for (int i = 0; i < col.Length; i++) col[i] = tmp[Border(i - kh / 2, rows, replicate) * cols + c];
                double s = 0;
                for (int k = 0; k < kh; k++) s += col[k];
                for (int r = 0; r < rows; r++)
                {
                    res[r * cols + c] = s * scale;
                    if (r + kh < col.Length) s += col[r + kh] - col[r];
                }
            }
            return res;
        }

        // Normalised Gaussian weights; sigma <= 0 is derived from the size as OpenCV documents it.
        public static double[] GaussianKernel(int n, double sigma)
        {
            // A size below 1 throws here, unlike OpenCV's GaussianBlur, which accepts a size of 0
            // and derives the kernel size from sigma.
            if (n < 1 || n % 2 == 0) throw new ArgumentException("Gaussian kernel size must be odd and positive: " + n);
            // This stub always builds the weights from the exponential, while OpenCV uses fixed
            // tables for sizes 3, 5 and 7 when sigma is 0 or less. For size 3 it gives about 0.24,
            // 0.52, 0.24 (sigma 0.8) where OpenCV gives 0.25, 0.5, 0.25.
            if (sigma <= 0) sigma = 0.3 * ((n - 1) * 0.5 - 1) + 0.8;
            var k = new double[n];
            double sum = 0;
            for (int i = 0; i < n; i++)
            {
                double x = i - (n - 1) / 2.0;
                sum += k[i] = Math.Exp(-x * x / (2 * sigma * sigma));
            }
            for (int i = 0; i < n; i++) k[i] /= sum;
            return k;
        }

        public static double[] Gaussian(double[] p, int rows, int cols, int kw, int kh, double sigmaX, double sigmaY)
        {
            if (sigmaY <= 0) sigmaY = sigmaX;
            return SepFilter(p, rows, cols, GaussianKernel(kw, sigmaX), GaussianKernel(kh, sigmaY));
        }

        // Laplacian with aperture 1: kernel [0 1 0; 1 -4 1; 0 1 0], reflect-101 border.
        public static double[] Laplacian(double[] p, int rows, int cols, double scale, double delta)
        {
            var res = new double[p.Length];
            for (int r = 0; r < rows; r++)
                for (int c = 0; c < cols; c++)
                {
                    double v = p[Border(r - 1, rows, false) * cols + c] + p[Border(r + 1, rows, false) * cols + c]
                             + p[r * cols + Border(c - 1, cols, false)] + p[r * cols + Border(c + 1, cols, false)]
                             - 4 * p[r * cols + c];
                    res[r * cols + c] = v * scale + delta;
                }
            return res;
        }

        // Erosion (min) or dilation (max) with a 3x3 rectangle; pixels outside the image take no part.
        public static double[] Morph(double[] p, int rows, int cols, bool erode, int iterations)
        {
            Func<double, double, double> pick = erode ? (Func<double, double, double>)Math.Min : Math.Max;
            for (int it = 0; it < iterations; it++)
            {
                var tmp = new double[p.Length];
                for (int r = 0; r < rows; r++)
                    for (int c = 0; c < cols; c++)
                    {
                        double v = p[r * cols + c];
                        if (c > 0) v = pick(v, p[r * cols + c - 1]);
                        if (c < cols - 1) v = pick(v, p[r * cols + c + 1]);
                        tmp[r * cols + c] = v;
                    }
                var res = new double[p.Length];
                for (int r = 0; r < rows; r++)
                    for (int c = 0; c < cols; c++)
                    {
                        double v = tmp[r * cols + c];
                        if (r > 0) v = pick(v, tmp[(r - 1) * cols + c]);
                        if (r < rows - 1) v = pick(v, tmp[(r + 1) * cols + c]);
                        res[r * cols + c] = v;
                    }
                p = res;
            }
            return p;
        }

        // T = (mean of the block, stored at the image depth) - C;
        // Binary: src > T ? max : 0, BinaryInv: src > T ? 0 : max. Border replicated, as OpenCV does here.
        public static double[] AdaptiveThreshold(double[] p, int rows, int cols, double maxValue,
            ThresholdType thresholdType, int blockSize, double c, DepthType depth)
        {
            if (blockSize < 3 || blockSize % 2 == 0) throw new ArgumentException("blockSize must be odd and > 1: " + blockSize);
            double[] mean = Box(p, rows, cols, blockSize, blockSize, true);
            var res = new double[p.Length];
            for (int i = 0; i < p.Length; i++)
            {
                bool above = p[i] > Arr.Saturate(mean[i], depth) - c;
                res[i] = above == (thresholdType == ThresholdType.Binary) ? maxValue : 0;
            }
            return res;
        }

        // Histogram equalisation of a 0..255 plane: the cumulative histogram, less the lowest occupied bin, scaled to 0..255.
        public static double[] EqualizeHist(double[] p)
        {
            var hist = new int[256];
            foreach (double v in p) hist[(int)Math.Max(0, Math.Min(255, v))]++;
            int i0 = 0;
            while (i0 < 255 && hist[i0] == 0) i0++;
            var lut = new double[256];
            if (hist[i0] == p.Length)
                lut[i0] = i0;
            else
            {
                double scale = 255.0 / (p.Length - hist[i0]), sum = 0;
                for (int i = i0 + 1; i < 256; i++) lut[i] = Math.Round((sum += hist[i]) * scale);
            }
            var res = new double[p.Length];
            for (int i = 0; i < p.Length; i++) res[i] = lut[(int)Math.Max(0, Math.Min(255, p[i]))];
            return res;
        }

        // Bicubic resize (Keys kernel, a = -0.75, pixel centres aligned, edge pixels replicated), rows first then columns.
        public static double[] ResizeCubic(double[] p, int rows, int cols, int newRows, int newCols)
        {
            CubicTaps(cols, newCols, out int[] xi, out double[] xw);
            CubicTaps(rows, newRows, out int[] yi, out double[] yw);
            var tmp = new double[rows * newCols];
            for (int r = 0; r < rows; r++)
                for (int c = 0; c < newCols; c++)
                {
                    double s = 0;
                    for (int k = 0; k < 4; k++) s += xw[c * 4 + k] * p[r * cols + xi[c * 4 + k]];
                    tmp[r * newCols + c] = s;
                }
            var res = new double[newRows * newCols];
            for (int r = 0; r < newRows; r++)
                for (int c = 0; c < newCols; c++)
                {
                    double s = 0;
                    for (int k = 0; k < 4; k++) s += yw[r * 4 + k] * tmp[yi[r * 4 + k] * newCols + c];
                    res[r * newCols + c] = s;
                }
            return res;
        }

        private static void CubicTaps(int src, int dst, out int[] idx, out double[] wt)
        {
            const double A = -0.75;
            Func<double, double> w = d =>
            {
                d = Math.Abs(d);
                return d <= 1 ? ((A + 2) * d - (A + 3)) * d * d + 1
                     : d < 2 ? ((A * d - 5 * A) * d + 8 * A) * d - 4 * A : 0;
            };
            idx = new int[dst * 4];
            wt = new double[dst * 4];
            double scale = (double)src / dst;
            for (int i = 0; i < dst; i++)
            {
                double f = (i + 0.5) * scale - 0.5;
                int s = (int)Math.Floor(f);
                double t = f - s;
                for (int k = 0; k < 4; k++)
                {
                    idx[i * 4 + k] = Border(s - 1 + k, src, true);
                    wt[i * 4 + k] = w(t + 1 - k);
                }
            }
        }

        // Colour conversion from Bgr or Hsv through B, G, R on the 8-bit scale (Hsv: H 0..180, S and V 0..255).
        public static double[][] ConvertColor(Type from, Type to, double[][] p)
        {
            if (from == to) return p;
            double[][] bgr =
                from == typeof(Bgr) ? p :
                from == typeof(Hsv) ? HsvToBgr(p) :
                throw new NotSupportedException("Colour " + from.Name);
            if (to == typeof(Bgr)) return bgr;
            if (to == typeof(Rgb)) return new[] { bgr[2], bgr[1], bgr[0] };
            if (to == typeof(Hsv)) return BgrToHsv(bgr);
            if (to == typeof(Gray))
            {
                var g = new double[bgr[0].Length];
                for (int i = 0; i < g.Length; i++) g[i] = 0.299 * bgr[2][i] + 0.587 * bgr[1][i] + 0.114 * bgr[0][i];
                return new[] { g };
            }
            throw new NotSupportedException("Colour " + to.Name);
        }

        private static double[][] BgrToHsv(double[][] bgr)
        {
            int n = bgr[0].Length;
            double[] h = new double[n], s = new double[n], v = new double[n];
            for (int i = 0; i < n; i++)
            {
                double b = bgr[0][i], g = bgr[1][i], r = bgr[2][i];
                double max = Math.Max(r, Math.Max(g, b)), diff = max - Math.Min(r, Math.Min(g, b)), hue = 0;
                if (diff > 0)
                {
                    hue = max == r ? 60 * (g - b) / diff : max == g ? 120 + 60 * (b - r) / diff : 240 + 60 * (r - g) / diff;
                    if (hue < 0) hue += 360;
                }
                hue = Math.Round(hue / 2);
                h[i] = hue >= 180 ? hue - 180 : hue;
                s[i] = max > 0 ? diff * 255 / max : 0;
                v[i] = max;
            }
            return new[] { h, s, v };
        }

        private static double[][] HsvToBgr(double[][] hsv)
        {
            int n = hsv[0].Length;
            double[] b = new double[n], g = new double[n], r = new double[n];
            for (int i = 0; i < n; i++)
            {
                double h = hsv[0][i] * 2 / 60.0, s = hsv[1][i] / 255.0, v = hsv[2][i];
                h -= 6 * Math.Floor(h / 6);
                int sector = Math.Min(5, (int)h);
                double f = h - sector, pp = v * (1 - s), q = v * (1 - s * f), t = v * (1 - s * (1 - f));
                switch (sector)
                {
                    case 0: r[i] = v; g[i] = t; b[i] = pp; break;
                    case 1: r[i] = q; g[i] = v; b[i] = pp; break;
                    case 2: r[i] = pp; g[i] = v; b[i] = t; break;
                    case 3: r[i] = pp; g[i] = q; b[i] = v; break;
                    case 4: r[i] = t; g[i] = pp; b[i] = v; break;
                    default: r[i] = v; g[i] = pp; b[i] = q; break;
                }
            }
            return new[] { b, g, r };
        }

        // Colour histogram equalisation: Y of YCrCb (8-bit, offset 128) is equalised, Cr and Cb kept.
        public static double[][] EqualizeBgr(double[][] bgr)
        {
            int n = bgr[0].Length;
            double[] y = new double[n], cr = new double[n], cb = new double[n];
            Func<double, double> to8 = x => Arr.Saturate(x, DepthType.Cv8U);
            for (int i = 0; i < n; i++)
            {
                double yy = 0.299 * bgr[2][i] + 0.587 * bgr[1][i] + 0.114 * bgr[0][i];
                cr[i] = to8((bgr[2][i] - yy) * 0.713 + 128);
                cb[i] = to8((bgr[0][i] - yy) * 0.564 + 128);
                y[i] = to8(yy);
            }
            y = EqualizeHist(y);
            double[] b = new double[n], g = new double[n], r = new double[n];
            for (int i = 0; i < n; i++)
            {
                r[i] = y[i] + 1.403 * (cr[i] - 128);
                g[i] = y[i] - 0.714 * (cr[i] - 128) - 0.344 * (cb[i] - 128);
                b[i] = y[i] + 1.773 * (cb[i] - 128);
            }
            return new[] { b, g, r };
        }
    }
}
