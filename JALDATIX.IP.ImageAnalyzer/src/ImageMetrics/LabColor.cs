/*
 * Converts a System.Drawing colour to CIE L*a*b*. The constructor first linearizes the sRGB
 * channels, then maps them to XYZ and normalizes by the D65 white point. Subtract and Magnitude
 * can be combined to get the Euclidean Lab distance between two colours.
 */
namespace ImageMetrics
{
    using Messages;
    using System;
    using System.Drawing;

    /// <summary>
    /// A parameterless instance leaves all three components at 0, which Subtract relies on before
    /// it sets them.
    /// </summary>
    internal class LabColor
    {
        public double LStar, AStar, BStar;

        /// <summary> Euclidean length of the Lab vector</summary>
        public double Magnitude()
        {
            return Math.Sqrt(LStar * LStar + AStar * AStar + BStar * BStar);
        }

        public double HueAngle()
        {
            return Math.Atan((LStar - 50.0) / BStar) * (180.0 / Math.PI);
        }

        public LabColor() { }

        /// <summary>
        /// Worked example: white (255,255,255) linearizes to r=g=b=1, so X=0.9505, Y=1.0 and
        /// Z=1.089. Each ratio to the white point is 1, which gives L*=100, a*=0 and b*=0. Black
        /// gives LabFunction(0)=16/116, so L*=0.
        /// </summary>
        public LabColor(Color c)
        {
            // Color.Empty is rejected with an ArgumentException that carries no message; an
            // explicit black colour is still accepted.
            if (c == Color.Empty) { throw new ArgumentException(); }
            int iR = c.R;
            int iG = c.G;
            int iB = c.B;
            double R = iR / 255d, G = iG / 255d, B = iB / 255d;

            double r = Linearize(R);
            double g = Linearize(G);
            double b = Linearize(B);

            // https://www.easyrgb.com/index.php?X=MATH&H=07#text7
            double X = r * 0.4124 + g * 0.3576 + b * 0.1805;
            double Y = r * 0.2126 + g * 0.7152 + b * 0.0722;
            double Z = r * 0.0193 + g * 0.1192 + b * 0.9505;

            LStar = 116d * LabFunction(Y / WhitePointY) - 16d;
            AStar = 500d * (LabFunction(X / WhitePointX) - LabFunction(Y / WhitePointY));
            BStar = 200d * (LabFunction(Y / WhitePointY) - LabFunction(Z / WhitePointZ));
        }

        internal const double EpsilonLab = 0.008856451679035631;
        internal const double KappaLab = 903.2962962962963;

        // --- for D65
        internal const double WhitePointX = 0.9505;
        internal const double WhitePointY = 1.0000;
        internal const double WhitePointZ = 1.0890;

        private double LabFunction(double x)
        {
            // Ratios at or below EpsilonLab take the linear segment instead of the cube root,
            // which keeps the curve continuous near zero.
            if (x <= EpsilonLab)
            {
                return (KappaLab * x + 16) / 116;
            }
            else
            {
                return Math.Pow(x, 1.0 / 3.0);
            }
        }

        private double Linearize(double x1)
        {
            // Channel values at or below 0.04045 use the linear part of the sRGB transfer curve;
            // larger values use the 2.4 power curve.
            if (x1 > 0.04045)
            {
                return Math.Pow((x1 + 0.055) / 1.055, 2.4);
            }
            else
            {
                return x1 / 12.92;
            }
        }

        public static LabColor Subtract(LabColor a, LabColor b)
        {
            return new LabColor() { LStar = a.LStar - b.LStar, AStar = a.AStar - b.AStar, BStar = a.BStar - b.BStar };
        }

        public override string ToString()
        {
            string L = this.LStar.ToString(Strings.GetThirdString()), A = this.AStar.ToString(Strings.GetThirdString()), B = this.BStar.ToString(Strings.GetThirdString());
            return Strings.GetFourthString() + L + Strings.GetFifthString() + A + Strings.GetSixthString() + B;
        }
    }
}
