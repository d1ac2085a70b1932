/*
 * Converts probe zero-offset and calibration data sets to and from a byte layout. The layout
 * starts with a two-part version, one byte each for rows and columns, several single-precision
 * header values and a date. Column-major float matrices and a trailing CRC16 follow.
 * ProbeZeroTM300 carries temperature and humidity offset matrices plus standard values, while
 * ProbeCalibrationTMHex carries one distance matrix plus uncertainties and probe geometry. Each
 * class's Serialize writes fields in the order its FromBinary method reads them at fixed offsets,
 * so a change to any field's width or position must be made on both sides. The
 * ProbeCalibrationTMHex reader checks length, CRC and version before parsing, while the
 * zero-offset reader goes straight to the fixed offsets.
 */
using System;
using System.Linq;
using CKTMHex_Lib;
using System.Runtime.CompilerServices;
using Hardware;

namespace JALDATIX
{

    /// <summary>
    /// Class represents a zero offset data set for a hex probe with n measurement channels
    /// </summary>
    public class ProbeZeroTM300 :
        ProbeCalibrationTM
    {
        // calibration version
        public const UInt16 calVersionMajor = 1;
        /// <summary>
        /// Serialize writes both constants as the first two UInt16 values of the data set, the
        /// major at byte 0 and the minor at byte 2.
        /// </summary>
        public const UInt16 calVersionMinor = 0;

        /// <summary>
        /// Nullable; Serialize passes it as is to Util.DateTimeToBytes, and
        /// ProbeZeroTM300FromBinary fills it from offset 18.
        /// </summary>
        public DateTime? LastZeroOffsetDate;

        /// <summary>
        /// NaN until it is set or read from a data set; Serialize narrows it to a 4-byte float at
        /// offset 10, so double precision is not kept.
        /// </summary>
        public double T_std = double.NaN;

        /// <summary>
        /// Same handling as T_std, but stored at offset 6, ahead of the temperature value.
        /// </summary>
        public double rH_std = double.NaN;

        /// <summary>
        /// Same handling as T_std, stored at offset 14 just before the date.
        /// </summary>
        public double TEWL_std = double.NaN;

        public ProbeZeroTM300()
            : base()
        {
            // A zero-offset set holds only the temperature and humidity offset matrices, so the
            // inherited distance matrix is cleared here and in the sized constructor.
            this.dist = null;
            
        }

        public ProbeZeroTM300(uint rows, uint cols)
            : base(rows, cols)
        {
            this.dist = null;
        }


        /// <summary>
        /// Reads fixed offsets: dimensions at bytes 4 and 5; rH_std, T_std and TEWL_std as floats
        /// at 6, 10 and 14; the date at 18; both matrices from 25. Starting the matrices at 25
        /// presumes the date field spans bytes 18 to 24. The version bytes and the trailing CRC are
        /// not read here.
        /// </summary>
        public static ProbeZeroTM300 ProbeZeroTM300FromBinary(Byte[] data)
        {
            ProbeZeroTM300 rv;

            // Each dimension is a single byte, so it ranges from 0 to 255; a zero dimension gives
            // empty matrices because the fill loops never run.
            ushort rows = data[4];
            ushort cols = data[5];

            rv = new ProbeZeroTM300(rows, cols);

            rv.rH_std = BitConverter.ToSingle(data, 6);
            rv.T_std = BitConverter.ToSingle(data, 10);
            rv.TEWL_std = BitConverter.ToSingle(data, 14);
            rv.LastZeroOffsetDate = Util.BytesToDateTime(data, 18);
            double[,] toffs;
            double[,] rhoffs;
            // The temperature block comes first, then a humidity block of the same size. With 2
            // rows and 3 columns, temperature occupies bytes 25 to 48 and humidity starts at 49.
            Matrix_TempHum_FromBytes(data, rows, cols, out toffs, out rhoffs, 25);
            rv.Toffs = toffs;
            rv.rHoffs = rhoffs;

            return rv;
        }

        /// <summary>
        /// Fills two matrices from two consecutive float blocks that begin at start. Each block is
        /// stored column by column with the row index changing fastest. With 2 rows, cell [1,0] is
        /// the second float of a block and cell [0,1] the third.
        /// </summary>
        private static void Matrix_TempHum_FromBytes(Byte[] b, uint nRows, uint nCols, out double[,] t, out double[,] rH, int start = 0)
        {
            // Throws the calibration-corrupt exception when the buffer holds fewer than 8 bytes
            // per cell, 4 for temperature plus 4 for humidity.
            if (b.Length < 8 * nRows * nCols) throw new TewameterHex.TewameterHexCalibrationCorruptException("Calibration dataset length mismatch");

            t = new double[nRows, nCols];
            rH = new double[nRows, nCols];

            int offsetRH;
            int offsetT;

            offsetT = start;
            // The humidity block begins directly after the temperature block, nRows*nCols*4 bytes
            // later.
            offsetRH = start + (int)(nRows * nCols) * 4;



            for (uint col = 0; col < nCols; col++)
            {
                for (uint row = 0; row < nRows; row++)
                {
                    Byte[] byteT = new byte[4];
                    Byte[] byteRH = new byte[4];
                    Array.Copy(b, offsetT, byteT, 0, 4);
                    Array.Copy(b, offsetRH, byteRH, 0, 4);

                    // Reverse if big endian
                    if (!BitConverter.IsLittleEndian)
                    {
                        byteT.Reverse();
                        byteRH.Reverse();
                    }

                    // The 4 copied bytes are read as a float and widened to double in the matrix.
                    t[row, col] = BitConverter.ToSingle(byteT, 0);
                    rH[row, col] = BitConverter.ToSingle(byteRH, 0);

                    // Both cursors advance together, so the n-th temperature float and the n-th
                    // humidity float land in the same cell.
                    offsetT += 4;
                    offsetRH += 4;
                }
            }
        }




        public byte[] Serialize()
        {
            // Rows and columns are cast to byte, so only their low 8 bits are written. The three
            // standard values are narrowed to float before their bytes are taken.
            var rv = BitConverter.GetBytes(calVersionMajor)
          .Concat(BitConverter.GetBytes(calVersionMinor))
          .Concat(new byte[] { (Byte)this.nRows })
          .Concat(new byte[] { (Byte)this.nCols })
         .Concat(BitConverter.GetBytes((float)this.rH_std))
         .Concat(BitConverter.GetBytes((float)this.T_std))
         .Concat(BitConverter.GetBytes((float)this.TEWL_std))
         .Concat(Util.DateTimeToBytes(this.LastZeroOffsetDate))
         .Concat(SerializeMatrices());

            // Add CRC16
            var crc16 = Crc16Calculator.ComputeCrc16(rv.ToArray());

            // The checksum covers every byte written before it, so a reader has to recompute it
            // over all but the last two bytes.
            rv = rv.Concat(BitConverter.GetBytes(crc16));


            return rv.ToArray();
        }

        /// <summary>
        /// Builds the temperature and humidity sequences in one pass, then joins them so each block
        /// stays contiguous rather than interleaved. Values are 4-byte floats in column-major
        /// order, the order Matrix_TempHum_FromBytes reads back.
        /// </summary>
        private byte[] SerializeMatrices()
        {
            var rows = (int)nRows;
            var cols = (int)nCols;

            var rh = new byte[0].AsEnumerable();
            var t = new byte[0].AsEnumerable();

            for (uint col = 0; col < nCols; col++)
            {
                for (uint row = 0; row < nRows; row++)
                {
                    byte[] tByte = BitConverter.GetBytes((Single)Toffs[row, col]);
                    byte[] rHByte = BitConverter.GetBytes((Single)rHoffs[row, col]);

                    // Switch endianness if nessesary
                    if (!BitConverter.IsLittleEndian)
                    {
                        // Reversing puts each float in little-endian order when the machine is
                        // big-endian.
                        Array.Reverse(tByte);
                        Array.Reverse(rHByte);
                    }

                    t = t.Concat(tByte);
                    rh = rh.Concat(rHByte);
                }
            }

            // Temperature bytes precede humidity bytes; 2x3 matrices give 24 + 24 = 48 bytes.
            return t.Concat(rh).ToArray();
        }
    }





    /// <summary>
    /// Class represents a calibration data set for a hex probe with n measurement channels
    /// </summary>
    public class ProbeCalibrationTMHex :
        CKTMHex_Lib.ProbeCalibrationTM
    {
        // calibration version
        public const UInt16 calVersionMajor = 1;
        /// <summary>
        /// ProbeCalibrationTMHexFromBinary compares these with bytes 0 to 3 and raises the
        /// version-mismatch exception for any other major or minor value.
        /// </summary>
        public const UInt16 calVersionMinor = 0;

        #region Attributes

        // Uncertainty of measurement	 _Unit_Description
        public Double T_uncertainty;

        // Uncertainty of measurement	 _Unit_Description
        public Double rH_uncertainty;

        // Evaluation postion in meter after start of effective probe length
        public Double EvaluationPosition = 0.0075;

        // Nominal Diameter of probe
        public Double Diameter = 0.01;

        // Nominal length of probe
        public Double Length = 0.0203;

        // last calibration date from Tewameter Hex
        public DateTime? LastCalibrationDate;

        #endregion

        #region Methods

        /// <summary>
        /// Constructor 
        /// </summary>
        public ProbeCalibrationTMHex()
            : base()
        {
            // Do nothing
        }

        public ProbeCalibrationTMHex(uint rows, uint cols)
            : base(rows, cols)
        {
            // Do nothing
        }

        /// <summary>
        /// Checks run in this order: minimum length, CRC16 over all but the last two bytes,
        /// version, then exact length for the stated dimensions. Only after all checks pass is the
        /// object created and its fields read from fixed offsets.
        /// </summary>
        public static ProbeCalibrationTMHex ProbeCalibrationTMHexFromBinary(Byte[] data)
        {
            ProbeCalibrationTMHex rv;

            // Check minimum length
            if (data.Length < 35) throw new TewameterHex.TewameterHexCalibrationCorruptException("Calibration dataset length mismatch");

            // Check CRC
            var crc16Calc = Crc16Calculator.ComputeCrc16(data.Take(data.Length - 2).ToArray());
            // The stored CRC is the final two bytes, decoded in machine byte order, the same way
            // Serialize appends it.
            var crc16Storaged = BitConverter.ToUInt16(data, data.Length - 2);

            if (crc16Calc != crc16Storaged)
                throw new TewameterHex.TewameterHexCalibrationCorruptException("Calibration dataset has invalid checksum");

            // check calibration version
            UInt16 calVer_M = BitConverter.ToUInt16(data, 0);
            UInt16 calVer_L = BitConverter.ToUInt16(data, 2);
            if ((calVer_M != calVersionMajor)
                || (calVer_L != calVersionMinor))
            {
                throw new TewameterHex.TewameterHexCalibrationVersionMissmatchException(
                    calVer_M,
                    calVer_L,
                    calVersionMajor,
                    calVersionMinor);
            }

            // Rows and columns are single bytes at offsets 4 and 5, read before the exact-length
            // check that depends on them.
            UInt16 n_rows = data[4];
            UInt16 n_cols = data[5];

            // For 1 row and 8 columns the set must be exactly 35 + 32 = 67 bytes: the header runs
            // to byte 32, the matrix fills bytes 33 to 64, and the CRC sits at 65 and 66. A
            // 35-byte set is one with an empty matrix.
            if ((data.Length) != (35 + n_rows * n_cols * 4))
                throw new TewameterHex.TewameterHexCalibrationCorruptException("Calibration dataset length mismatch");

            rv = new ProbeCalibrationTMHex(n_rows, n_cols);

            rv.rH_uncertainty = BitConverter.ToSingle(data, 6);
            rv.T_uncertainty = BitConverter.ToSingle(data, 10);
            rv.EvaluationPosition = BitConverter.ToSingle(data, 14);
            rv.Diameter = BitConverter.ToSingle(data, 18);
            rv.Length = BitConverter.ToSingle(data, 22);
            // The date is read from offset 26 and the matrix from 33, so in this layout the date
            // field spans seven bytes.
            rv.LastCalibrationDate = Util.BytesToDateTime(data, 26);

            // The single distance matrix is read column by column from offset 33.
            rv.dist = MatrixFromBytes(data, n_rows, n_cols, 33);

            return rv;
        }

        /// <summary>
        /// Fills a cal object with default/nominal values
        /// </summary>
        /// <param name="zOffset">Nominal Distance of first sensor (one per row) to *center of effective measurement field* in p48-73 in m</param>
        /// <param name="zDistance">Nominal offset of two neighbored sensors m (in p48-73 only 1 row)</param>
        public void SetDefaultDistance(Double zOffset, Double zDistance)
        {
            // Throws when either dimension is zero; otherwise the loops visit every cell of the
            // inherited distance matrix.
            if ((nRows < 1) || (nCols < 1))
                throw new TewameterHex.TewameterHexNotCalibratedException("Calibration must be constructed with valid rows and column size.");

            for (uint row = 0; row < nRows; row++)
            {
                for (uint col = 0; col < nCols; col++)
                {
                    // Distance grows by zDistance per column, and every row in a column gets the same
                    // value. For example, column 2 gets zOffset + 2*zDistance.
                    dist[row, col] = zOffset + zDistance * col;
                }
            }
        }

        /// <summary>
        /// Set probe geometry to default values
        /// </summary>
        public void SetGeometry(Double newDiameter, Double newLength)
        {
            Diameter = newDiameter;
            Length = newLength;
        }

        // Serialize distance matrix into a byte array
        private byte[] MatrixToBytes()
        {
            var rows = (int)nRows;
            var cols = (int)nCols;

            // Entries are emitted column by column, row index fastest, 4 bytes each, which is the
            // order MatrixFromBytes reads back. A 2x3 matrix gives 24 bytes.
            var rvI = new byte[0].AsEnumerable();
            for (uint col = 0; col < nCols; col++)
            {
                for (uint row = 0; row < nRows; row++)
                {
                    Byte[] dByte = BitConverter.GetBytes((Single)dist[row, col]);

                    // Switch endianness if nessesary
                    if (!BitConverter.IsLittleEndian)
                    {
                        Array.Reverse(dByte);
                    }

                    rvI = rvI.Concat(dByte);
                }
            }

            return rvI.ToArray();
        }

        /// <summary>
        /// Create new Matrix from array of bytes
        /// </summary>
        /// <param name="start">Offset of first byte to use</param>
        private static double[,] MatrixFromBytes(Byte[] b, uint nRows, uint nCols, int start = 0)
        {
            // Size check
            if (b.Length < 4 * nRows * nCols)
                throw new TewameterHex.TewameterHexCalibrationCorruptException("Calibration dataset length mismatch");

            // initialize matrices
            var rv = new double[nRows, nCols];

            // offset walks the buffer 4 bytes per cell from start. With start 33 and 2 rows, cell
            // [1,0] is read at byte 37 and cell [0,1] at byte 41.
            int offset = start;

            for (uint col = 0; col < nCols; col++)
            {
                for (uint row = 0; row < nRows; row++)
                {
                    Byte[] byte1 = new byte[4];

                    Array.Copy(b, offset, byte1, 0, 4);

                    // Reverse if big endian
                    if (!BitConverter.IsLittleEndian)
                    {
                        byte1.Reverse();
                    }

                    rv[row, col] = BitConverter.ToSingle(byte1, 0);

                    offset += 4;
                }
            }

            return rv;
        }

        /// <summary>
        /// Writes fields in the order ProbeCalibrationTMHexFromBinary expects: version at 0 and 2,
        /// dimensions at 4 and 5, five floats covering bytes 6 to 25, the date from 26, then the
        /// matrix and the CRC16. The reader looks for the matrix at 33, which holds when the date
        /// bytes fill offsets 26 to 32.
        /// </summary>
        public byte[] Serialize()
        {
            var rv = BitConverter.GetBytes(calVersionMajor)
            .Concat(BitConverter.GetBytes(calVersionMinor))
            .Concat(new byte[] { (Byte)this.nRows })
            .Concat(new byte[] { (Byte)this.nCols })
           .Concat(BitConverter.GetBytes((float)this.rH_uncertainty))
           .Concat(BitConverter.GetBytes((float)this.T_uncertainty))
           .Concat(BitConverter.GetBytes((float)this.EvaluationPosition))
           .Concat(BitConverter.GetBytes((float)this.Diameter))
           .Concat(BitConverter.GetBytes((float)this.Length))
           .Concat(Util.DateTimeToBytes(this.LastCalibrationDate))
           .Concat(this.MatrixToBytes());

            // Add CRC16
            var crc16 = Crc16Calculator.ComputeCrc16(rv.ToArray());

            // The CRC covers everything written so far; the reader recomputes it over the same
            // span before it accepts the set.
            rv = rv.Concat(BitConverter.GetBytes(crc16));

            return rv.ToArray();
        }
        #endregion
    }
}
