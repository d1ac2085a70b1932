/*
 * Holds one colour reading as three value groups (LAB with ITA, 8-bit RGB, XYZ) and exposes each
 * component as a read-only shortcut into its group. The groups have private setters, so only the
 * two constructors set them, either from raw components or from ready-made groups.
 */
using System;
using JALDATIX.ProbeFramework.Serializables.Structs;

namespace JALDATIX.ProbeFramework.Serializables.ProbeSamples
{
    [System.Serializable]
    public class CL400Sample : ProbeSampleBase
    {
        public LABValues LAB { get; private set; }
        public RGBValues RGB { get; private set; }
        public XYZValues XYZ { get; private set; }

        public float L => LAB.Lightness;
        public float A => LAB.RedGreenAxis;
        public float B => LAB.YellowBlueAxis;
        public float ITA => LAB.ITA;

        public byte Red => RGB.R;
        public byte Green => RGB.G;
        public byte Blue => RGB.B;

        public float X => XYZ.X;
        public float Y => XYZ.Y;
        public float Z => XYZ.Z;

        /// <summary>
        /// Chains implicitly to the parameterless base constructor, so the sample is timestamped at
        /// creation and carries no ambient condition.
        /// </summary>
        public CL400Sample(float l, float a, float b, float ita, byte red, byte green, byte blue, float x, float y, float z)
        {
            LAB = new LABValues(l, a, b, ita);
            RGB = new RGBValues(red, green, blue);
            XYZ = new XYZValues(x, y, z);
        }

        public CL400Sample(LABValues lab, RGBValues rgb, XYZValues xyz)
        {
            LAB = lab;
            RGB = rgb;
            XYZ = xyz;
        }
    }
}
