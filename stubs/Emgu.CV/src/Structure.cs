// Stand-in for Emgu.CV (OpenCV wrapper): colour types, MCvScalar and MCvPoint2D64f, done on managed arrays.
namespace Emgu.CV
{
    public interface IColor
    {
        int Dimension { get; }
    }
}

namespace Emgu.CV.Structure
{
    public struct Gray : IColor
    {
        internal readonly double Intensity;
        public Gray(double intensity) { Intensity = intensity; }
        public int Dimension => 1;
    }

    // Channel order B, G, R.
    public struct Bgr : IColor
    {
        public int Dimension => 3;
    }

    // Channel order R, G, B.
    public struct Rgb : IColor
    {
        public int Dimension => 3;
    }

    // Channel order H, S, V; for 8-bit data H is 0..180 (degrees / 2), S and V 0..255, as in OpenCV.
    public struct Hsv : IColor
    {
        public int Dimension => 3;
    }

    public struct MCvScalar
    {
        internal double V0, V1, V2;

        public MCvScalar(double v0, double v1, double v2)
        {
            V0 = v0; V1 = v1; V2 = v2;
        }
    }

    public struct MCvPoint2D64f
    {
        public double X, Y;
        internal MCvPoint2D64f(double x, double y) { X = x; Y = y; }
    }
}
