/*
 * Holds a table of encoded bytes that the static constructor decodes once, then hands out slices
 * of it as UTF-8 strings through the GetEntry methods. Each getter returns its cached slot if
 * filled; otherwise LoadEntry decodes a fixed offset and length from the table and stores the
 * result in that slot. Later calls for the same slot then skip decoding. The constructor must
 * therefore finish before any getter reads the table, which the static constructor guarantees.
 */
using System.Runtime.InteropServices;
using System.Text;

namespace App.StringTable
{
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    internal class StringPool
    {
        internal static byte[] EncodedBytes;
        internal static string[] StringCache;
        static StringPool()
        {
            StringCache = new string[8];
            EncodedBytes = new byte[] { 245, 132, 244, 208, 215, 226, 225, 201, 198, 252, 232, 233, 203, 202, 215,
214, 220, 221, 222, 151, 252, 214, 200, 208, 211, 195, 144, 223, 217, 195, 148, 220, 228, 171, 176,
235, 254, 255, 172, 221, 235, 251, 229, 237, 224, 232, 246, 232, 251, 239, 185, 232, 235, 254, 240,
244, 230, 234, 176, 231, 247, 251, 225, 240, 202, 134, 157, 154, 154, 207, 142, 136, 194, 129, 133,
149, 145, 130, 129, 139, 218, 203, 216, 152, 144, 155, 220, 204, 194, 195 };
            // Every byte is XORed in place with its own index and 170, so the offsets used by the
            // getters refer to the decoded table.
            for (int i = 0; i < EncodedBytes.Length; i++)
            {
                EncodedBytes[i] = (byte)(EncodedBytes[i] ^ i ^ 170);
            }
        }
        private static string LoadEntry(int index, int offset, int length)
        {
            string value = Encoding.UTF8.GetString(EncodedBytes, offset, length);
            // Storing the string here is what lets the matching getter's null-coalescing check
            // return the cached value next time.
            StringCache[index] = value;
            return value;
        }

        /// <summary>
        /// Slot indexes 0 to 7 match the eight-element cache, and each offset plus length must stay
        /// inside the table.
        /// </summary>
        public static string GetEntry0() { return StringCache[0] ?? LoadEntry(0, 0, 1); }

        public static string GetEntry1() { return StringCache[1] ?? LoadEntry(1, 1, 1); }

        public static string GetEntry2() { return StringCache[2] ?? LoadEntry(2, 2, 0); }

        public static string GetEntry3() { return StringCache[3] ?? LoadEntry(3, 2, 1); }

        public static string GetEntry4() { return StringCache[4] ?? LoadEntry(4, 3, 16); }

        public static string GetEntry5() { return StringCache[5] ?? LoadEntry(5, 19, 1); }

        public static string GetEntry6() { return StringCache[6] ?? LoadEntry(6, 20, 31); }

        public static string GetEntry7() { return StringCache[7] ?? LoadEntry(7, 51, 39); }
    }
}
