// Stand-in for Emgu.CV (OpenCV wrapper): the array interfaces and the element access shared by Image, Mat and CvInvoke, done on managed arrays.
using System;
using Emgu.CV.CvEnum;

namespace Emgu.CV
{
    public interface IInputArray { }
    public interface IOutputArray { }
    public interface IInputOutputArray : IInputArray, IOutputArray { }
    public interface IInputArrayOfArrays : IInputArray { }

    // Image and Mat keep their pixels as T[rows, cols, channels] with T byte, short or double.
    internal interface ICvArray
    {
        Array Raw { get; }
        // Makes Raw rows x cols x channels; a Mat also takes the depth, an Image keeps its own.
        void Allocate(int rows, int cols, int channels, DepthType depth);
    }

    internal static class Arr
    {
        public static DepthType DepthOf(Type t) =>
            t == typeof(byte) ? DepthType.Cv8U :
            t == typeof(short) ? DepthType.Cv16S :
            t == typeof(double) ? DepthType.Cv64F :
            throw new NotSupportedException("Depth " + t.Name + " is not supported by this stand-in.");

        public static DepthType DepthOf(Array a) => DepthOf(a.GetType().GetElementType());

        public static Array Create(DepthType d, int rows, int cols, int channels)
        {
            switch (d)
            {
                case DepthType.Cv8U: return new byte[rows, cols, channels];
                case DepthType.Cv64F: return new double[rows, cols, channels];
                default: throw new NotSupportedException("Depth " + d);
            }
        }

        public static ICvArray Of(object a) =>
            a as ICvArray ?? throw new NotSupportedException("Expected an Image or a Mat, got " + a?.GetType().Name);

        // Round to nearest (half to even, like cvRound) and clamp to the range of the (byte or short) depth.
        public static double Saturate(double v, DepthType d)
        {
            if (double.IsNaN(v)) return 0;
            double lo = d == DepthType.Cv8U ? 0 : short.MinValue, hi = d == DepthType.Cv8U ? 255 : short.MaxValue;
            v = Math.Round(v);
            return v < lo ? lo : v > hi ? hi : v;
        }

        // One channel as a row-major plane of doubles.
        public static double[] Read(Array a, int ch)
        {
            int rows = a.GetLength(0), cols = a.GetLength(1), k = 0;
            var p = new double[rows * cols];
            switch (a)
            {
                case byte[,,] b: for (int r = 0; r < rows; r++) for (int c = 0; c < cols; c++) p[k++] = b[r, c, ch]; break;
                case short[,,] s: for (int r = 0; r < rows; r++) for (int c = 0; c < cols; c++) p[k++] = s[r, c, ch]; break;
                case double[,,] d: for (int r = 0; r < rows; r++) for (int c = 0; c < cols; c++) p[k++] = d[r, c, ch]; break;
                default: throw new NotSupportedException("Depth " + a.GetType().Name);
            }
            return p;
        }

        public static void Write(Array a, int ch, double[] p)
        {
            int rows = a.GetLength(0), cols = a.GetLength(1), k = 0;
            switch (a)
            {
                case byte[,,] b: for (int r = 0; r < rows; r++) for (int c = 0; c < cols; c++) b[r, c, ch] = (byte)Saturate(p[k++], DepthType.Cv8U); break;
                case short[,,] s: for (int r = 0; r < rows; r++) for (int c = 0; c < cols; c++) s[r, c, ch] = (short)Saturate(p[k++], DepthType.Cv16S); break;
                case double[,,] d: for (int r = 0; r < rows; r++) for (int c = 0; c < cols; c++) d[r, c, ch] = p[k++]; break;
                default: throw new NotSupportedException("Depth " + a.GetType().Name);
            }
        }

        public static double[][] ReadAll(Array a)
        {
            var planes = new double[a.GetLength(2)][];
            for (int c = 0; c < planes.Length; c++) planes[c] = Read(a, c);
            return planes;
        }

        public static void WriteAll(Array a, double[][] planes)
        {
            for (int c = 0; c < planes.Length; c++) Write(a, c, planes[c]);
        }

        public static void Set(Array a, int r, int c, int ch, double v)
        {
            switch (a)
            {
                case byte[,,] b: b[r, c, ch] = (byte)Saturate(v, DepthType.Cv8U); break;
                default: throw new NotSupportedException("Depth " + a.GetType().Name);
            }
        }
    }
}
