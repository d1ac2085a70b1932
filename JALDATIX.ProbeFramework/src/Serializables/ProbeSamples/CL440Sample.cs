/*
 * Holds one colour reading like the CL400 sample, plus separate dark and light XYZ groups and two
 * LED values. The component shortcuts read straight from the groups, so they always match them.
 * The dark and light shortcuts return their components as double.
 */
using System;
using JALDATIX.ProbeFramework.Serializables.Structs;
using JALDATIX.Standard.Serializables;

namespace JALDATIX.ProbeFramework.Serializables.ProbeSamples
{
    [System.Serializable]
    public class CL440Sample : ProbeSampleBase
    {
        public LABValues LAB { get; private set; }
        public RGBValues RGB { get; private set; }

        public XYZValues XYZ { get; private set; }
        public XYZValues XYZ_Dark { get; private set; }
        public XYZValues XYZ_Light { get; private set; }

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
        /// These return the same components as the dark group, typed as double.
        /// </summary>
        public double X_Dark => XYZ_Dark.X;
        public double Y_Dark => XYZ_Dark.Y;
        public double Z_Dark => XYZ_Dark.Z;

        public double X_Light => XYZ_Light.X;
        public double Y_Light => XYZ_Light.Y;
        public double Z_Light => XYZ_Light.Z;

        /// <summary>
        /// The LED values are the only values here with public setters, so they can change after
        /// construction while the value groups cannot.
        /// </summary>
        public double LED_1 { get; set; }
        public double LED_2 { get; set; }

        /// <summary>
        /// Takes every reading as float; the LED arguments are widened into the double properties.
        /// The implicit base call stamps the measurement time and leaves the ambient condition
        /// unset.
        /// </summary>
        public CL440Sample(float l, float a, float b, float ita, byte red, byte green, byte blue, float x, float y, float z,
                           float x_dark, float y_dark, float z_dark, float x_light, float y_light, float z_light, float led_1, float led_2)
        {
            LAB = new LABValues(l, a, b, ita);
            RGB = new RGBValues(red, green, blue);
            XYZ = new XYZValues(x, y, z);

            XYZ_Dark = new XYZValues(x_dark, y_dark, z_dark);
            XYZ_Light = new XYZValues(x_light, y_light, z_light);

            LED_1 = led_1;
            LED_2 = led_2;
        }
    }
}
