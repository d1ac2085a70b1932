/*
 * Reads X, Y and Z from a basic colorimeter probe and offers static conversions: from XYZ to CIE
 * L*a*b*, from XYZ to 8-bit sRGB, and from L and b to ITA. The zero-offset write is not supported
 * on this probe.
 */
using System;
using App.Resources;
using JALDATIX.HMath;
using static System.Math;

namespace JALDATIX
{
    /// <summary>
    /// Probe class to handle colorimeter instances.
    /// </summary>
    public class Colormeter : GenericSimpleProbe, ISimpleProbe
    {
        //############################################################################################
        #region public fields and properties
        public bool WriteCalibrationDataPending { get; set; }
        #endregion

        internal Colormeter( CKPort port, int typeId, string name, string sn, string version, byte address )
            : base( port, typeId, name, sn, version, address )
        {
            IsContinuousMeasurement = false;
            UsedTriggerMode = TriggerMode.ReedswitchAndApplication;
        }

        //############################################################################################
        #region public methods - measurement
        public ProbeMeasureValue ReadMeasureValue()
        {
            //sending & receiving 8
            var result = GetPort().DoCommand( 8, 0xB1 );

            System.Threading.Thread.SpinWait( 2 );

            // The 8-byte reply to 0xB1 holds the status at index 1 and three two-byte values
            // scaled by /100; for example, a combined 9504 becomes 95.04.
            var state = new ProbeState( result[1] );

            var x = Util.IntFromTwoByte( result[2], result[3] ) / 100.0; //Value of x, Index (2,3)
            var y = Util.IntFromTwoByte( result[4], result[5] ) / 100.0; //Value of y, Index (4,5)
            var z = Util.IntFromTwoByte( result[6], result[7] ) / 100.0; //Value of z, Index (6,7)


            return new ProbeMeasureValue(state, new [] { x, y, z });
        }
        #endregion

        #region protected methods
        /// <summary>
        /// Codes 10 to 13 map to this probe's localized texts; other codes go to the base class.
        /// </summary>
        protected override string ErrorMessage( int code )
        {
            if( code == 10 )
            {
                return StringTable.Text328();
            }
            else if( code == 11 )
            {
                return StringTable.Text329();
            }
            else if( code == 12 )
            {
                return StringTable.Text330();
            }
            else if( code == 13 )
            {
                return StringTable.Text331();
            }
            else
            {
                return base.ErrorMessage( code );
            }
        }
        #endregion

        //############################################################################################
        #region public static methods - calculations
        public static void XYZ2Lab( double X, double Y, double Z, out double L, out double a, out double b )
        {
            try
            {
                // Inputs are taken on a 0–100 scale and brought to 0–1 before being divided by the
                // D65 white point.
                X = X / 100.0;
                Y = Y / 100.0;
                Z = Z / 100.0;

                // Observer= 2 Deg, Illuminant= D65
                var refX = 0.95047; // R21 D65
                var refY = 1.00000;
                var refZ = 1.08883;

                Func<double, double> func = ( value ) =>
                {
                    // CIE L*a*b* piecewise function: cube root at or above the threshold, linear
                    // segment below it.
                    if( value >= 0.008856451679035631 )
                    {
                        return Pow( value, 0.3333333333333333 );
                    }
                    else
                    {
                        return ( 0.008620689655172414 * ( 903.2962962962963 * value + 16 ) );
                    }
                };
                // Example: the white point X 95.047, Y 100, Z 108.883 makes every ratio 1, so L =
                // 116 − 16 = 100 and a = b = 0. All three results are rounded to two decimals.
                L = Round( 116 * ( func( Y/refY ) ) - 16, 2 );
                a = Round( 500 * ( func( X/refX ) - func( Y/refY ) ), 2 );
                b = Round( 200 * ( func( Y/refY ) - func( Z/refZ ) ), 2 );
            }
            catch( Exception eSerial )
            {
                // Any failure is rethrown as a plain Exception whose message is the original
                // message followed by its stack trace, so the original exception type is not kept.
                throw new Exception( eSerial.Message + eSerial.StackTrace );
            }
        }

        public static void XYZ2RGB( double x, double y, double z, out double r, out double g, out double b )
        {
            double[] rgb = new double[3];
            x = x / 100.0; y = y / 100.0; z = z / 100.0;
            // Linear XYZ-to-sRGB matrix for D65 on 0–1 inputs. Each channel is then put through
            // the sRGB transfer curve, linear at or below 0.0031308 and power 1/2.4 above.
            rgb[0] =  x * 3.240479 - y * 1.537150 - z * 0.498535;
            rgb[1] = -x * 0.969256 + y * 1.875992 - z * 0.041556;
            rgb[2] =  x * 0.055648 - y * 0.204043 + z * 1.057311;
            for( int i = 0; i < 3; i++ )
            {
                rgb[i] = rgb[i] <= 0.0031308 ? 12.92 * rgb[i] : 1.055 * Pow( rgb[i], 0.41666666666666669 ) - 0.055;
            }
            // Each channel is scaled to 255, formatted with the StringTable.Text332 pattern,
            // parsed back and converted with Convert.ToInt32, which rounds halves to even. Nothing
            // clamps the result to 0–255.
            r = Convert.ToInt32( Double.Parse( string.Format( StringTable.Text332(), rgb[0] * 255 ) ) );
            g = Convert.ToInt32( Double.Parse( string.Format( StringTable.Text332(), rgb[1] * 255 ) ) );
            b = Convert.ToInt32( Double.Parse( string.Format( StringTable.Text332(), rgb[2] * 255 ) ) );
        }

        public static void LAB2ITA( double L, double b, out double ita )
        {
            // b is raised to at least 0.1, which also covers zero and negative b, so the division
            // is never by zero. For example, L 60 and b 10 give atan(1), which is 45 degrees.
            if( b < 0.1 )
            {
                b = 0.1;
            }
            ita = ( ( Atan( ( L - 50 ) / b ) ) * 180 / PI );
        }
        #endregion

        //############################################################################################
        #region public methods
        public ProbeState WriteCalibrationOffset()
        {
            // Callers on this probe always get NotSupportedException.
            throw new NotSupportedException();
        }
        #endregion
    }
}
