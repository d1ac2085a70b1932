using System;
using System.Collections.Generic;
using System.Linq;

namespace JALDATIX
{
    /// <summary>
    /// Zero-offset calibration result for a three-channel probe: holds the expected offset per
    /// channel, one shared tolerance, the readings before and after correction, and packs the
    /// offsets into bytes.
    /// </summary>
    public class ProbeZeroOffsetXYZ : ProbeMeasureValue
    {

        /// <summary>
        /// gets or sets the zero offset value of the x-channel
        /// </summary>
        public double ZeroOffsetValueX { get; set; }
        /// <summary>
        /// gets or sets the zero offset value of the y-channel
        /// </summary>
        public double ZeroOffsetValueY { get; set; }
        /// <summary>
        /// gets or sets the zero offset value of the z-channel
        /// </summary>
        public double ZeroOffsetValueZ { get; set; }
        /// <summary>
        /// gets or sets the tolerance value for all channels
        /// </summary>
        public double Tolerance { get; set; }
        /// <summary>
        /// gets or sets the raw X value before the zero offset correction (without whole correction process of the exectued file)
        /// </summary>
        public double XValueBeforeZeroCalibration { get; set; }
        /// <summary>
        /// gets or sets the raw Y value before the zero offset correction (without whole correction process of the exectued file)
        /// </summary>
        public double YValueBeforeZeroCalibration { get; set; }
        /// <summary>
        /// gets or sets the raw Z value before the zero offset correction (without whole correction process of the exectued file)
        /// </summary>
        public double ZValueBeforeZeroCalibration { get; set; }
        /// <summary>
        /// gets or sets the raw X value in the dark environment before the zero offset correction (without whole correction process of the exectued file)
        /// </summary>
        public double XRawDarkValueBeforeZeroCalibration { get; set; }
        /// <summary>
        /// gets or sets the raw Y value in the dark environment before the zero offset correction (without whole correction process of the exectued file)
        /// </summary>
        public double YRawDarkValueBeforeZeroCalibration { get; set; }
        /// <summary>
        /// gets or sets the raw Z value in the dark environment before the zero offset correction (without whole correction process of the exectued file)
        /// </summary>
        public double ZRawDarkValueBeforeZeroCalibration { get; set; }
        /// <summary>
        /// gets or sets the raw X value in the lighten environment before the zero offset correction (without whole correction process of the exectued file)
        /// </summary>
        public double XRawHellValueBeforeZeroCalibration { get; set; }
        /// <summary>
        /// gets or sets the raw Y value in the lighten environment before the zero offset correction (without whole correction process of the exectued file)
        /// </summary>
        public double YRawHellValueBeforeZeroCalibration { get; set; }
        /// <summary>
        /// gets or sets the raw Z value in the lighten environment before the zero offset correction (without whole correction process of the exectued file)
        /// </summary>
        public double ZRawHellValueBeforeZeroCalibration { get; set; }


        /// <summary>
        /// gets or sets the raw X value in the dark environment after the zero offset correction (without whole correction process of the exectued file)
        /// </summary>
        public double XRawDarkValueAfterZeroCalibration { get; set; }
        /// <summary>
        /// gets or sets the raw Y value in the dark environment after the zero offset correction (without whole correction process of the exectued file)
        /// </summary>
        public double YRawDarkValueAfterZeroCalibration { get; set; }
        /// <summary>
        /// gets or sets the raw Z value in the dark environment after the zero offset correction (without whole correction process of the exectued file)
        /// </summary>
        public double ZRawDarkValueAfterZeroCalibration { get; set; }
        /// <summary>
        /// gets or sets the raw X value in the lighten environment after the zero offset correction (without whole correction process of the exectued file)
        /// </summary>
        public double XRawHellValueAfterZeroCalibration { get; set; }
        /// <summary>
        /// gets or sets the raw Y value in the lighten environment after the zero offset correction (without whole correction process of the exectued file)
        /// </summary>
        public double YRawHellValueAfterZeroCalibration { get; set; }
        /// <summary>
        /// gets or sets the raw Z value in the lighten environment after the zero offset correction (without whole correction process of the exectued file)
        /// </summary>
        public double ZRawHellValueAfterZeroCalibration { get; set; }
        /// <summary>
        /// gets or sets the raw X value after the zero offset correction (without whole correction process of the exectued file)
        /// </summary>
        public double XValueAfterZeroCalibration { get; set; }
        /// <summary>
        /// gets or sets the raw Y value after the zero offset correction (without whole correction process of the exectued file)
        /// </summary>
        public double YValueAfterZeroCalibration { get; set; }
        /// <summary>
        /// gets or sets the raw Z value after the zero offset correction (without whole correction process of the exectued file)
        /// </summary>
        public double ZValueAfterZeroCalibration { get; set; }
        /// <summary>
        /// gets or sets the diff value for the XValueBeforeZeroCalibration
        /// </summary>
        public double DiffXBeforeZeroCalibration { get; set; }
        /// <summary>
        /// gets or sets the diff value for the YValueBeforeZeroCalibration
        /// </summary>
        public double DiffYBeforeZeroCalibration { get; set; }
        /// <summary>
        /// gets or sets the diff value for the ZValueBeforeZeroCalibration
        /// </summary>
        public double DiffZBeforeZeroCalibration { get; set; }
        /// <summary>
        /// gets or sets the diff value for the XValueAfterZeroCalibration
        /// </summary>
        public double DiffXAfterZeroCalibration { get; set; }
        /// <summary>
        /// gets or sets the diff value for the YValueAfterZeroCalibration
        /// </summary>
        public double DiffYAfterZeroCalibration { get; set; }
        /// <summary>
        /// gets or sets the diff value for the ZValueAfterZeroCalibration
        /// </summary>
        public double DiffZAfterZeroCalibration { get; set; }

        private bool isResultBeforeZeroOffsetOK;
        private bool isResultAfterZeroOffsetOK;

        /// <summary>
        /// gets or sets a boolean value whether the XValueBeforeZeroCalibration,YValueBeforeZeroCalibration,ZValueBeforeZeroCalibration
        /// ist within the tolerance for this channels
        /// </summary>
        public bool IsResultBeforeZeroOffsetOK
        {
            // This is worked out from the current readings each time it is read, so it follows
            // later changes to offsets, tolerance or readings. Both bounds are strict: with offset
            // 0.5 and tolerance 0.1 a reading must lie strictly between 0.4 and 0.6, and 0.6
            // itself fails.
            get
            {
                return this.XValueBeforeZeroCalibration < this.ZeroOffsetValueX + this.Tolerance && this.XValueBeforeZeroCalibration > this.ZeroOffsetValueX - this.Tolerance
                    && this.YValueBeforeZeroCalibration < this.ZeroOffsetValueY + this.Tolerance && this.YValueBeforeZeroCalibration > this.ZeroOffsetValueY - this.Tolerance
                    && this.ZValueBeforeZeroCalibration < this.ZeroOffsetValueZ + this.Tolerance && this.ZValueBeforeZeroCalibration > this.ZeroOffsetValueZ - this.Tolerance;
            }
            // The value goes only into the backing field; the getter above computes its result
            // from the readings.
            set
            {
                this.isResultBeforeZeroOffsetOK = value;
            }
        }

        /// <summary>
        /// gets or sets a boolean value whether the XValueAfterZeroCalibration,YValueAfterZeroCalibration,ZValueAfterZeroCalibration
        /// ist within the tolerance for this channels
        /// </summary>
        public bool IsResultAfterZeroOffsetOK
        {
            // Same open-interval test as the before-correction check, applied to the
            // after-correction readings. With offset 0 and tolerance 0.2, readings of 0.1, -0.15
            // and 0.19 pass, and 0.2 fails.
            get
            {
                return this.XValueAfterZeroCalibration < this.ZeroOffsetValueX + this.Tolerance && this.XValueAfterZeroCalibration > this.ZeroOffsetValueX - this.Tolerance
                    && this.YValueAfterZeroCalibration < this.ZeroOffsetValueY + this.Tolerance && this.YValueAfterZeroCalibration > this.ZeroOffsetValueY - this.Tolerance
                    && this.ZValueAfterZeroCalibration < this.ZeroOffsetValueZ + this.Tolerance && this.ZValueAfterZeroCalibration > this.ZeroOffsetValueZ - this.Tolerance;
            }
            // The value goes only into the backing field; the getter above computes its result
            // from the readings.
            set
            {
                this.isResultAfterZeroOffsetOK = value;
            }
        }
        /// <summary>
        /// gets or sets wheter the calibration is a calibration data
        /// </summary>
        public bool IsZeroCalibrationData { get; private set; }
        /// <summary>
        /// gets or sets the last date when the device was zero offset calibration
        /// </summary>
        public DateTime? LastZeroOffsetDate = null;
        /// <summary>
        /// datas for the submitting zero offset calibration as null value 
        /// </summary>
        private byte[] zeroOffsetNoDataBytes = new byte[6] { 0x66, 0x09, 0x11, 0x0A, 0xDE, 0x0A };

        /// <summary>
        /// Offsets and tolerance are stored as given, with no range or sign check. A negative
        /// tolerance makes both result checks always false.
        /// </summary>
        internal ProbeZeroOffsetXYZ(double zeroOffsetValueX, double zeroOffsetValueY, double zeroOffsetValueZ, double tolerance,ProbeState state = null, params double[] value)
            : base(state, value)
        {
            this.ZeroOffsetValueX = zeroOffsetValueX;
            this.ZeroOffsetValueY = zeroOffsetValueY;
            this.ZeroOffsetValueZ = zeroOffsetValueZ;
            this.Tolerance = tolerance;      
            // The setter is private, so this constructor is the only place shown that sets the
            // flag. It is always true here, so Serialize takes the offset branch for instances
            // built this way.
            this.IsZeroCalibrationData = true;
        }

        /// <summary>
        /// get all the bytes for the zero offsets
        /// </summary>
        /// <returns>byte array of all zero offset data</returns>
        private byte[] getZeroOffsetBytes()
        {
            // Each channel has its own sequence so the final order is fixed as X, then Y, then Z.
            var zeroOffsetXbytes = Enumerable.Empty<byte>();
            var zeroOffsetYbytes = Enumerable.Empty<byte>();
            var zeroOffsetZbytes = Enumerable.Empty<byte>();

            // Offsets are rounded to two decimals before conversion, so 0.125 and 0.1249 can
            // encode differently. Math.Round uses banker's rounding by default, so 0.125 becomes
            // 0.12.
            var roundXvalue = Math.Round(this.ZeroOffsetValueX, 2);
            var roundYvalue = Math.Round(this.ZeroOffsetValueY, 2);
            var roundZvalue = Math.Round(this.ZeroOffsetValueZ, 2);

            var byteX = Util.TwoBytesFromDecimal(roundXvalue);
            var byteY = Util.TwoBytesFromDecimal(roundYvalue);
            var byteZ = Util.TwoBytesFromDecimal(roundZvalue);

            // Reversal happens only on big-endian hosts. Each channel's bytes then keep one fixed
            // order whatever the host.
            if (!BitConverter.IsLittleEndian)
            {
                Array.Reverse(byteX);
                Array.Reverse(byteY);
                Array.Reverse(byteZ);
            }

            zeroOffsetXbytes = zeroOffsetXbytes.Concat(byteX);
            zeroOffsetYbytes = zeroOffsetYbytes.Concat(byteY);
            zeroOffsetZbytes = zeroOffsetZbytes.Concat(byteZ);

            // Layout is X bytes, then Y bytes, then Z bytes, with nothing between them. If each
            // channel gives two bytes, the block is six bytes, the same length as the no-data
            // block.
            return zeroOffsetXbytes.Concat(zeroOffsetYbytes).Concat(zeroOffsetZbytes).ToArray();
        }
     

        /// <summary>
        /// return serialized data for the work procedure
        /// </summary>
        /// <returns>byte array of the serialized data</returns>
        public byte[] Serialize()
        {
            // The date bytes always come first. A null date is passed on unchanged, so how it is
            // encoded is up to the date helper.
            IEnumerable<byte> serialized = Util.DateTimeToBytes(this.LastZeroOffsetDate);
            // Offsets are written only when this is marked as calibration data. Otherwise the
            // fixed no-data block takes their place, so both forms share the same position after
            // the date.
            if (this.IsZeroCalibrationData)
                serialized = serialized.Concat(this.getZeroOffsetBytes());
            else
                serialized = serialized.Concat(this.zeroOffsetNoDataBytes);
            
            return serialized.ToArray();
        }
    }
}
