/*
 * Static helpers for device byte data. They compare and hex-print buffers and convert between
 * 16-bit values and byte pairs. They also format version and serial-number bytes, clamp and
 * interpolate numbers, add range operations to Queue, and write and read a seven-byte UTC
 * timestamp.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace JALDATIX
{
    public static class Util
    {
        public static bool ByteArrayCompare(byte[] byteArray_A, byte[] byteArray_B)
        {
            // Arrays of different lengths are unequal without comparing any bytes.
            if (byteArray_A.Length != byteArray_B.Length) { return false; }
            for (int i = 0; i < byteArray_A.Length; i++)
            {
                if (byteArray_A[i] != byteArray_B[i]) { return false; }
            }
            return true;
        }

        public static string BufferToString(byte[] Buffer)
        {
            if (Buffer == null) { return string.Empty; }
            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            // Each byte becomes two uppercase hex digits with no separator, so {0x0A, 0xFF} gives
            // "0AFF"; a null buffer gives an empty string.
            foreach (byte singleByte in Buffer) { builder.Append(string.Format("{0:X2}", singleByte)); }
            return builder.ToString();
        }

        public static string BufferToString(List<byte> Buffer)
        {
            return BufferToString(Buffer.ToArray());
        }

        public static bool CollisionCheck(byte lo, byte _lo, byte hi, byte _hi) 
        {
            // True only when each pair are bitwise complements, for example lo 0x12 with _lo 0xED
            // gives 0xFF.
            return ( (lo ^ _lo) == 0xFF) &&
                   ( (hi ^ _hi) == 0xFF);
        }

        public static string VersionByteToString(byte b)
        {
            // A dot goes after the first lowercase hex digit, so 0x12 gives "1.2" and 0xAB gives
            // "a.b".
            return b.ToString("x2").Insert(1, ".");
        }

        public static string FullSerialNumber(byte[] b)
        {
            // Needs at least five bytes and ignores b[0]. For b = {_, 0x34, 0x12, 0x56, 0x78} the
            // result is "78" + "56" + "1234" = "78561234".
            string HW_sn = b[4].ToString("x2");
            string LQ_sn = b[3].ToString("x2");
            string AP_sn = b[2].ToString("x2") + b[1].ToString("x2");
            return HW_sn + LQ_sn + AP_sn;
        }

        public static bool IsBitSet(byte Byte, int BitIndex)
        {
            // Index 0 is the least significant bit.
            return (Byte & (1 << BitIndex)) != 0;
        }

        public static int IntFromTwoByte(byte lo, byte hi) 
        {
            // The cast to short sign-extends. lo 0x00 with hi 0x01 gives 256, and lo 0xFF with hi
            // 0xFF gives -1.
            return (short)((hi << 8) | lo);
        }

        public static byte[] TwoBytesFromInt(int i)
        {
            // Low byte first, keeping only the low 16 bits: -1 gives {0xFF, 0xFF} and 0x12345
            // gives {0x45, 0x23}.
            return new byte[2] { (byte)(i & 0xFF), (byte)((i & 0xFF00) >> 8) };
        }

        public static byte[] TwoBytesFromDecimal(double source)
        {
            // Scales by 100, adds 0.5 and truncates, so 0.125 gives 12.5 + 0.5 = 13. The bytes
            // follow the machine byte order of BitConverter.
            short j = (short)(source * 100.0 + 0.5);
            return BitConverter.GetBytes(j);
        }

        public static double LinearInterPolation(double x1, double y1, double x2, double y2, double x)
        {
            // Values of x outside x1 to x2 extrapolate along the same line. For (0,0) to (10,100),
            // x = 2.5 gives 25.
            return y1 + ((x - x1) * (y2 - y1) / (x2 - x1));
        }

        public static double Clamp(double min, double max, double val) 
        {
            // The bounds come first and the value last; min is tested first, so it wins if min
            // exceeds max.
            if (val < min) { return min; }
            if (val > max) { return max; }
            return val;
        }

        public static int Clamp(int min, int max, int val) 
        {
            if (val < min) { return min; }
            if (val > max) { return max; }
            return val;
        }

        public static void EnqueueRange<T>(this Queue<T> queue, IEnumerable<T> range)
        { foreach (T item in range) { queue.Enqueue(item); } }

        public static List<T> DequeueRange<T>(this Queue<T> queue, int count)
        { List<T> ret = new List<T>(); for (int i = 0; i < count; i++) { ret.Add(queue.Dequeue()); } return ret; } 

        /// <summary>
        /// Returns a 7-byte array representing the UTC time of the given DateTime.
        /// Format: UInt16 Year (LE) + Month + Day + Hour + Minute + Second
        /// </summary>
        public static byte[] DateTimeToBytes(DateTime? val)
        {
            if (val != null)
            {
                // Converted to UTC first, so a local or unspecified DateTime is shifted by the
                // machine's offset.
                DateTime utc = val.Value.ToUniversalTime();

                // 2 bytes (Short/Year) + 5 bytes of ints = 7 bytes total
                return BitConverter.GetBytes((UInt16)utc.Year)
                    .Concat(new byte[] { (byte)utc.Month })
                    .Concat(new byte[] { (byte)utc.Day })
                    .Concat(new byte[] { (byte)utc.Hour })
                    .Concat(new byte[] { (byte)utc.Minute })
                    .Concat(new byte[] { (byte)utc.Second })
                    .ToArray();
            }
            else
            {
                // The all-0xFF pattern stands for no value; its year 0xFFFF makes BytesToDateTime
                // return null.
                return new byte[] { 0xFF, 0xFF, 0xFF, 0xFF, 255, 255, 255 };
            }
        }

        /// <summary>
        /// Parses a 7-byte array into a UTC DateTime.
        /// Expected Format: UInt16 Year (LE) + Month + Day + Hour + Minute + Second
        /// </summary>
        public static DateTime? BytesToDateTime(byte[] data, int offset = 0)
        {
            // Too few bytes after offset gives null rather than an exception.
            if (data.Length < offset + 7) return null;
            // 1. Year is now 16-bits (2 bytes) in Little Endian
            int year = BitConverter.ToUInt16(data, offset);

            // 2. Subsequent bytes shifted by +1
            int month = data[offset + 2];
            int day = data[offset + 3];
            int hour = data[offset + 4];
            int minute = data[offset + 5];
            int second = data[offset + 6];

            // 3. DateTimeKind.Utc tells the .NET framework that this moment in time is in UTC.
            try
            {
                // Any field outside DateTime's ranges, such as month 0 or a year above 9999,
                // throws ArgumentOutOfRangeException, which the catch below turns into null.
                return new DateTime(year, month, day, hour, minute, second, DateTimeKind.Utc);
            }
            catch (ArgumentOutOfRangeException)
            {
                // Falls back to null if the year wasn't synced (0xFFFF) or reads as invalid
                return null;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
