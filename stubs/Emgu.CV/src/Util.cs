// Stand-in for Emgu.CV (OpenCV wrapper): VectorOfPoint, VectorOfVectorOfPoint and VectorOfDouble, done on managed arrays.
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Emgu.CV.Util
{
    public class VectorOfPoint : IInputOutputArray, IDisposable
    {
        internal readonly List<Point> Points;

        public VectorOfPoint(Point[] values) { Points = new List<Point>(values); }

        public Point[] ToArray() => Points.ToArray();

        public void Dispose() { }
    }

    public class VectorOfVectorOfPoint : IInputArrayOfArrays, IOutputArray, IDisposable
    {
        internal readonly List<VectorOfPoint> Items = new List<VectorOfPoint>();

        public VectorOfVectorOfPoint() { }

        public VectorOfVectorOfPoint(Point[][] values) { foreach (Point[] v in values) Items.Add(new VectorOfPoint(v)); }

        public VectorOfVectorOfPoint(params VectorOfPoint[] values) { foreach (VectorOfPoint v in values) Push(v); }

        public int Size => Items.Count;

        // The element itself (Emgu hands out a view into the vector as well).
        public VectorOfPoint this[int index] => Items[index];

        // Copies the points, as pushing into the native vector does.
        public void Push(VectorOfPoint value) { Items.Add(new VectorOfPoint(value.ToArray())); }

        public void Dispose() { }
    }

    public class VectorOfDouble : IOutputArray, IDisposable
    {
        internal readonly List<double> Values = new List<double>();

        public double[] ToArray() => Values.ToArray();

        public void Dispose() { }
    }
}
