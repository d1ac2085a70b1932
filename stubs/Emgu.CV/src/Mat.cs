// Stand-in for Emgu.CV (OpenCV wrapper): Mat, done on managed arrays.
using System;
using Emgu.CV.CvEnum;
using Emgu.CV.Structure;

namespace Emgu.CV
{
    // Data is byte or double [rows, cols, channels] depending on the depth; 3 channels are read as B,G,R.
    public class Mat : IInputOutputArray, ICvArray, IDisposable
    {
        private Array data = new byte[0, 0, 1];

        public Mat() { }

        internal Mat(Array data) { this.data = data; }

        Array ICvArray.Raw => data;

        void ICvArray.Allocate(int rows, int cols, int channels, DepthType depth)
        {
            if (data.GetLength(0) != rows || data.GetLength(1) != cols || data.GetLength(2) != channels || Arr.DepthOf(data) != depth)
                data = Arr.Create(depth, rows, cols, channels);
        }

        public Image<TColor, TDepth> ToImage<TColor, TDepth>()
            where TColor : struct, IColor
            where TDepth : new()
        {
            double[][] planes = Filters.ConvertColor(typeof(Bgr), typeof(TColor), Arr.ReadAll(data));
            return Image<TColor, TDepth>.FromPlanes(planes, data.GetLength(0), data.GetLength(1));
        }

        // Element-wise scaling; the result keeps the depth of mat (saturating).
        public static Mat operator *(double scale, Mat mat)
        {
            var res = new Mat(Arr.Create(Arr.DepthOf(mat.data), mat.data.GetLength(0), mat.data.GetLength(1), mat.data.GetLength(2)));
            for (int c = 0; c < mat.data.GetLength(2); c++)
            {
                double[] p = Arr.Read(mat.data, c);
                for (int i = 0; i < p.Length; i++) p[i] *= scale;
                Arr.Write(res.data, c, p);
            }
            return res;
        }

        public void Dispose() { }
    }
}
