/*
 * Keeps a TM probe's zero calibration as two rows-by-cols grids of temperature and rH offsets,
 * three standard values and the date of the last zero offset, and turns it into bytes and back.
 * Serialize writes two two-byte version numbers, one byte each for rows and cols, rH_std, T_std
 * and TEWL_std as four-byte floats at bytes 6, 10 and 14, the date from byte 18, then the offset
 * blocks from OffToBin and a CRC16. ProbeZeroTMTripleFromBinary reads from the same positions, so
 * the writer and the reader must change together.
 */
using CKTMHex_Lib;
using System;
using System.Collections.Generic;
using System.Linq;
using App.Resources;

namespace JALDATIX
{
    /// <summary>
    /// Represents zero calibration data of a TM probe
    /// </summary>
    public class ProbeZeroTMTriple : ProbeCalibrationTM
    {
        /// <summary>
        /// These fill bytes 0 to 3 of the Serialize output; the reader starts at byte 4 and does
        /// not read them.
        /// </summary>
        public const ushort calVersionMajor = 1;
        public const ushort calVersionMinor = 0;
        public DateTime? LastZeroOffsetDate;
        /// <summary>
        /// NaN marks a standard value that was never set or loaded; the float cast in Serialize
        /// keeps it NaN.
        /// </summary>
        public double T_std   = double.NaN;
        public double rH_std  = double.NaN;
        public double TEWL_std = double.NaN;

        /// <summary>
        /// Creates a new empty zero calibration structure
        /// </summary>
        public ProbeZeroTMTriple() : base()
        {
            dist = null;
        }

        /// <summary>
        /// Creates a new zero calibration structure
        /// </summary>
        /// <param name="rows">Number of T/rH sensors per module</param>
        /// <param name="cols">Number of modules</param>
        public ProbeZeroTMTriple(uint rows, uint cols) : base(rows, cols)
        {
            dist = null;
        }

        /// <summary>
        /// Unserializes the binary zero calibration data
        /// </summary>
        public static ProbeZeroTMTriple ProbeZeroTMTripleFromBinary(byte[] data)
        {
            // Rows and cols are stored as single bytes, so a stored grid has at most 255 in each
            // dimension.
            uint rows = data[4];
            uint cols = data[5];

            ProbeZeroTMTriple cal = new ProbeZeroTMTriple(rows, cols);
            cal.rH_std             = BitConverter.ToSingle(data,  6);
            cal.T_std              = BitConverter.ToSingle(data, 10);
            cal.TEWL_std           = BitConverter.ToSingle(data, 14);
            cal.LastZeroOffsetDate = Util.BytesToDateTime(data, 18);
            // The offset blocks start at byte 25, so the date field must end at byte 24.
            BinaryToOffsets(data, rows, cols, out double[,] Toff, out double[,] rHoff, 25);
            cal.Toffs  = Toff;
            cal.rHoffs = rHoff;
            return cal;
        }

        /// <summary>
        /// Fills both grids from two consecutive blocks of four-byte floats: all temperature
        /// offsets first, then all rH offsets, each walked column by column with the row changing
        /// fastest. With rows 2, cols 3 and startByte 25, the T block covers bytes 25 to 48 and the
        /// rH block 49 to 72; Toffs[1,0] comes from byte 29 and Toffs[0,1] from byte 33.
        /// </summary>
        private static void BinaryToOffsets(Byte[] data, UInt32 rows, UInt32 cols,
                                            out Double[,] Toffs, out Double[,] rHoffs,
                                            Int32 startByte = 0)
        {
            // Each cell takes eight bytes, four per grid; data shorter than that raises the
            // calibration-corrupt exception with a localized text.
            if (data.Length < 8*rows*cols)
            {
                throw new TewameterHex.TewameterHexCalibrationCorruptException(StringTable.Text101());
            }
            rHoffs = new Double[rows, cols];
            Toffs  = new Double[rows, cols];
            Int32 T_oset  = startByte;
            Int32 rH_ofst = startByte + ((Int32)(rows * cols) * 4);
            for (UInt32 cl = 0; cl < cols; cl++)
            {
                for (UInt32 rw = 0; rw < rows; rw++)
                {
                    Byte[] T_float  = new Byte[4];
                    Byte[] rH_float = new Byte[4];
                    Array.Copy(data, T_oset,  T_float,  0, 4);
                    Array.Copy(data, rH_ofst, rH_float, 0, 4);
                    // The stored floats are little-endian, so a big-endian host flips each
                    // four-byte group before converting it.
                    if (!(BitConverter.IsLittleEndian))
                    {
                        Array.Reverse(T_float);
                        Array.Reverse(rH_float);
                    }
                    Toffs[rw,  cl]  = BitConverter.ToSingle(T_float,  0);
                    rHoffs[rw, cl]  = BitConverter.ToSingle(rH_float, 0);
                    T_oset         += 4;
                    rH_ofst        += 4;
                }
            }
        }

        /// <summary>
        /// The returned array ends with a two-byte CRC16 computed over every byte before it.
        /// </summary>
        public Byte[] Serialize()
        {
            // The unchecked casts keep only the low byte of nRows and nCols, so 300 rows would be
            // written as 44; the double standard values are narrowed to single precision.
            IEnumerable<Byte> binData = BitConverter.GetBytes(calVersionMajor)
                                                    .Concat(BitConverter.GetBytes(calVersionMinor))
                                                    .Concat(new Byte[] {unchecked((Byte)nRows)})
                                                    .Concat(new Byte[] { unchecked((Byte)nCols)})
                                                    .Concat(BitConverter.GetBytes(unchecked((Single)rH_std)))
                                                    .Concat(BitConverter.GetBytes(unchecked((Single)T_std)))
                                                    .Concat(BitConverter.GetBytes(unchecked((Single)TEWL_std)))
                                                    .Concat(Util.DateTimeToBytes(LastZeroOffsetDate))
                                                    .Concat(OffToBin());
            UInt16 chkSum = Hardware.Crc16Calculator.ComputeCrc16(binData.ToArray());
            return binData.Concat(BitConverter.GetBytes(chkSum)).ToArray();
        }

        /// <summary>
        /// Mirrors BinaryToOffsets: every T offset in column-major order, then every rH offset in
        /// the same order, each as a little-endian four-byte float, 8 * nRows * nCols bytes in all.
        /// </summary>
        private Byte[] OffToBin()
        {
            Byte[] Toffs = new Byte[0];
            Byte[] rHoffs = new Byte[0];
            for (UInt32 cl = 0; cl < nCols; cl++)
            {
                for (UInt32 rw = 0; rw < nRows; rw++)
                {
                    Byte[] T_float  = BitConverter.GetBytes(unchecked((Single)this.Toffs[rw,  cl]));
                    Byte[] rH_float = BitConverter.GetBytes(unchecked((Single)this.rHoffs[rw, cl]));
                    if (!(BitConverter.IsLittleEndian))
                    {
                        Array.Reverse(T_float);
                        Array.Reverse(rH_float);
                    }
                    Toffs  = Toffs.Concat(T_float).ToArray();
                    rHoffs = rHoffs.Concat(rH_float).ToArray();
                }
            }
            return Toffs.Concat(rHoffs).ToArray();
        }
    }
}
