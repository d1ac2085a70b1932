/*
 * Holds one probe calibration set: two register-style values, an offset and gain for each of the
 * X, Y and Z channels, a white value per channel, a three-by-three grid of cross factors and an
 * optional date. ProbeCalibrationFromBinary fills an instance from a raw byte block. The
 * parameterless constructor leaves every number at zero and the date null. Each property is a
 * plain read-write pass-through to its field, with no validation or conversion.
 */
using System;

namespace JALDATIX
{
    public class ProbeCalibrationXYZ
    {
        /// <summary>
        /// When parsed, this is filled from a single byte, so its value lies in 0–255 even though
        /// the type is uint; LED_Brightness is filled the same way.
        /// </summary>
        uint dec_44;
        public uint DecRegister44
        {
            get => dec_44;
            set => dec_44 = value;
        }

        uint led_brightness;
        public uint LED_Brightness
        {
            get => led_brightness;
            set => led_brightness = value;
        }

        /// <summary>
        /// Every double starts at 0.0. When parsed, each holds a whole number from a signed 16-bit
        /// field, in the range -32768 to 32767, with no scaling applied.
        /// </summary>
        double offset_x = 0.0;
        public double Offset_X
        {
            get => offset_x;
            set => offset_x = value;
        }

        double gain_x = 0.0;
        public double Gain_X
        {
            get => gain_x;
            set => gain_x = value;
        }

        double offset_y = 0.0;
        public double Offset_Y
        {
            get => offset_y;
            set => offset_y = value;
        }

        double gain_y = 0.0;
        public double Gain_Y
        {
            get => gain_y;
            set => gain_y = value;
        }

        double offset_z = 0.0;
        public double Offset_Z
        {
            get => offset_z;
            set => offset_z = value;
        }

        double gain_z = 0.0;
        public double Gain_Z
        {
            get => gain_z;
            set => gain_z = value;
        }

        double x_white = 0.0;
        public double X_White
        {
            get => x_white;
            set => x_white = value;
        }

        double y_white = 0.0;
        public double Y_White
        {
            get => y_white;
            set => y_white = value;
        }

        double z_white = 0.0;
        public double Z_White
        {
            get => z_white;
            set => z_white = value;
        }

        /// <summary>
        /// The nine factors are read row by row, X row first, from consecutive two-byte fields: XX
        /// at offset 20 through ZZ at offset 36.
        /// </summary>
        double xx_factor = 0.0;
        public double XX_Factor
        {
            get => xx_factor;
            set => xx_factor = value;
        }

        double xy_factor = 0.0;
        public double XY_Factor
        {
            get => xy_factor;
            set => xy_factor = value;
        }

        double xz_factor = 0.0;
        public double XZ_Factor
        {
            get => xz_factor;
            set => xz_factor = value;
        }

        double yx_factor = 0.0;
        public double YX_Factor
        {
            get => yx_factor;
            set => yx_factor = value;
        }

        double yy_factor = 0.0;
        public double YY_Factor
        {
            get => yy_factor;
            set => yy_factor = value;
        }

        double yz_factor = 0.0;
        public double YZ_Factor
        {
            get => yz_factor;
            set => yz_factor = value;
        }

        double zx_factor = 0.0;
        public double ZX_Factor
        {
            get => zx_factor;
            set => zx_factor = value;
        }

        double zy_factor = 0.0;
        public double ZY_Factor
        {
            get => zy_factor;
            set => zy_factor = value;
        }

        double zz_factor = 0.0;
        public double ZZ_Factor
        {
            get => zz_factor;
            set => zz_factor = value;
        }

        /// <summary>
        /// Stays null when the object is built by the constructor alone; ProbeCalibrationFromBinary
        /// fills it from offset 38.
        /// </summary>
        public DateTime? LastCalibrationDate = null;

        public ProbeCalibrationXYZ()
        {
        }

        public static ProbeCalibrationXYZ ProbeCalibrationFromBinary(byte[] data)
        {
            // At least 45 bytes are required; shorter input throws a plain Exception before any
            // field is read. A null array fails earlier, when data.Length is read.
            if(data.Length < 45)
            {
                throw new Exception("Calibration data are not correct.");
            }

            ProbeCalibrationXYZ calibration = new ProbeCalibrationXYZ();

            // Offsets 0 and 1 are single bytes. From offset 2 onward, each value is a two-byte
            // signed integer read by BitConverter in the host's byte order. On a little-endian
            // host, bytes 0x10 0x00 at offset 2 give Offset_X = 16.0, and 0xFF 0xFF give -1.0.
            calibration.DecRegister44 = data[0];
            calibration.LED_Brightness = data[1];

            // Each channel's offset is immediately followed by its gain: X at 2 and 4, Y at 6 and
            // 8, and Z at 10 and 12. The three white values follow at 14, 16 and 18.
            calibration.Offset_X = BitConverter.ToInt16(data, 2);
            calibration.Gain_X = BitConverter.ToInt16(data, 4);

            calibration.Offset_Y = BitConverter.ToInt16(data, 6);
            calibration.Gain_Y = BitConverter.ToInt16(data, 8);

            calibration.Offset_Z = BitConverter.ToInt16(data, 10);
            calibration.Gain_Z = BitConverter.ToInt16(data, 12);

            calibration.X_White = BitConverter.ToInt16(data, 14);
            calibration.Y_White = BitConverter.ToInt16(data, 16);
            calibration.Z_White = BitConverter.ToInt16(data, 18);

            calibration.XX_Factor = BitConverter.ToInt16(data, 20);
            calibration.XY_Factor = BitConverter.ToInt16(data, 22);
            calibration.XZ_Factor = BitConverter.ToInt16(data, 24);

            calibration.YX_Factor = BitConverter.ToInt16(data, 26);
            calibration.YY_Factor = BitConverter.ToInt16(data, 28);
            calibration.YZ_Factor = BitConverter.ToInt16(data, 30);

            calibration.ZX_Factor = BitConverter.ToInt16(data, 32);
            calibration.ZY_Factor = BitConverter.ToInt16(data, 34);
            calibration.ZZ_Factor = BitConverter.ToInt16(data, 36);

            // The date begins right after the last factor, which occupies bytes 36–37. The length
            // check above leaves seven bytes from offset 38 for Util.BytesToDateTime to read.
            calibration.LastCalibrationDate = Util.BytesToDateTime(data, 38);

            return calibration;
        }
    }
}
