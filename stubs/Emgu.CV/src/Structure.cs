// Stand-in for Emgu.CV (OpenCV wrapper): colour types, MCvScalar and MCvPoint2D64f, done on managed arrays.
namespace Emgu.CV
{
    using Emgu.CV.Structure;

    public interface IColor
    {
        int Dimension { get; }
        MCvScalar MCvScalar { get; }
    }
}

namespace Emgu.CV.Structure
{
    public struct Gray : IColor
    {
        private readonly double intensity;
        public Gray(double intensity) { this.intensity = intensity; }
        public int Dimension => 1;
        public MCvScalar MCvScalar => new MCvScalar(intensity);
    }

    // Channel order B, G, R.
    public struct Bgr : IColor
    {
        public int Dimension => 3;
        public MCvScalar MCvScalar => default(MCvScalar);
    }

    // Channel order R, G, B.
    public struct Rgb : IColor
    {
        public int Dimension => 3;
        public MCvScalar MCvScalar => default(MCvScalar);
    }

    // Channel order H, S, V; for 8-bit data H is 0..180 (degrees / 2), S and V 0..255, as in OpenCV.
    public struct Hsv : IColor
    {
        public int Dimension => 3;
        public MCvScalar MCvScalar => default(MCvScalar);
    }

    public struct MCvScalar
    {
        public double V0, V1, V2, V3;

        public MCvScalar(double v0, double v1 = 0, double v2 = 0, double v3 = 0)
        {
            V0 = v0; V1 = v1; V2 = v2; V3 = v3;
        }

        internal double this[int i] => i == 0 ? V0 : i == 1 ? V1 : i == 2 ? V2 : V3;
    }

    public struct MCvPoint2D64f
    {
        public double X, Y;
        public MCvPoint2D64f(double x, double y) { X = x; Y = y; }
    }
}
