/*
 * Serves 59 fixed text entries from one embedded byte array. The static constructor runs once,
 * before any member is used, and unmasks every byte in place. After that, each numbered accessor
 * returns its cached string; on its first call, Decode reads the accessor's byte slice as UTF-8
 * and stores the result in Cache. The slices lie end to end, so each offset equals the previous
 * offset plus the previous length, and an entry's index must be the same in the accessor and in
 * its Decode call.
 */
using System.Runtime.InteropServices;
using System.Text;

namespace TextResources
{
    /// <summary>
    /// The layout settings affect only instance fields and marshaling, and this class has only
    /// static members.
    /// </summary>
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    internal class StringTable
    {
        /// <summary>
        /// Holds the masked bytes until the static constructor rewrites them in place; after that
        /// it holds the plain UTF-8 text of all entries back to back.
        /// </summary>
        internal static byte[] Payload;
        /// <summary>
        /// One slot per accessor; a null slot means that entry has not been decoded yet.
        /// </summary>
        internal static string[] Cache;

        /// <summary>
        /// Decodes one entry and stores it so later calls skip the work; index must match the slot
        /// that the calling accessor checks.
        /// </summary>
        private static string Decode(int index, int offset, int length)
        {
            // Offset and length count bytes, not characters, so an entry with multi-byte
            // characters gives a shorter string. A slice that runs past the end of the array makes
            // GetString throw ArgumentOutOfRangeException.
            string text = Encoding.UTF8.GetString(Payload, offset, length);
            // GetString never returns null, so once a slot is stored, that entry is never decoded
            // again.
            Cache[index] = text;
            return text;
        }

        /// <summary>
        /// Every accessor follows the same pattern: return the cached slot if it is set, otherwise
        /// decode. Entry 0 covers bytes 0 to 17.
        /// </summary>
        public static string GetText0() => Cache[0] ?? Decode(0, 0, 18);
        /// <summary>
        /// Starts at 18 = 0 + 18, right after entry 0, and covers bytes 18 to 37.
        /// </summary>
        public static string GetText1() => Cache[1] ?? Decode(1, 18, 20);
        public static string GetText2() => Cache[2] ?? Decode(2, 38, 14);
        public static string GetText3() => Cache[3] ?? Decode(3, 52, 17);
        public static string GetText4() => Cache[4] ?? Decode(4, 69, 19);
        public static string GetText5() => Cache[5] ?? Decode(5, 88, 18);
        public static string GetText6() => Cache[6] ?? Decode(6, 106, 18);
        public static string GetText7() => Cache[7] ?? Decode(7, 124, 20);
        public static string GetText8() => Cache[8] ?? Decode(8, 144, 20);
        public static string GetText9() => Cache[9] ?? Decode(9, 164, 20);
        public static string GetText10() => Cache[10] ?? Decode(10, 184, 16);
        public static string GetText11() => Cache[11] ?? Decode(11, 200, 16);
        public static string GetText12() => Cache[12] ?? Decode(12, 216, 19);
        public static string GetText13() => Cache[13] ?? Decode(13, 235, 19);
        public static string GetText14() => Cache[14] ?? Decode(14, 254, 23);
        public static string GetText15() => Cache[15] ?? Decode(15, 277, 17);
        public static string GetText16() => Cache[16] ?? Decode(16, 294, 17);
        public static string GetText17() => Cache[17] ?? Decode(17, 311, 24);
        public static string GetText18() => Cache[18] ?? Decode(18, 335, 21);
        /// <summary>
        /// From here most entries are two bytes long; entry 19 starts at 356 = 335 + 21, where
        /// entry 18 ends.
        /// </summary>
        public static string GetText19() => Cache[19] ?? Decode(19, 356, 2);
        public static string GetText20() => Cache[20] ?? Decode(20, 358, 2);
        public static string GetText21() => Cache[21] ?? Decode(21, 360, 2);
        public static string GetText22() => Cache[22] ?? Decode(22, 362, 2);
        public static string GetText23() => Cache[23] ?? Decode(23, 364, 2);
        public static string GetText24() => Cache[24] ?? Decode(24, 366, 2);
        public static string GetText25() => Cache[25] ?? Decode(25, 368, 2);
        public static string GetText26() => Cache[26] ?? Decode(26, 370, 2);
        public static string GetText27() => Cache[27] ?? Decode(27, 372, 2);
        public static string GetText28() => Cache[28] ?? Decode(28, 374, 2);
        public static string GetText29() => Cache[29] ?? Decode(29, 376, 2);
        public static string GetText30() => Cache[30] ?? Decode(30, 378, 2);
        public static string GetText31() => Cache[31] ?? Decode(31, 380, 2);
        public static string GetText32() => Cache[32] ?? Decode(32, 382, 2);
        /// <summary>
        /// Entry 33 is a single byte at 384, so entry 34 starts at 385.
        /// </summary>
        public static string GetText33() => Cache[33] ?? Decode(33, 384, 1);
        public static string GetText34() => Cache[34] ?? Decode(34, 385, 3);
        public static string GetText35() => Cache[35] ?? Decode(35, 388, 2);
        public static string GetText36() => Cache[36] ?? Decode(36, 390, 2);
        public static string GetText37() => Cache[37] ?? Decode(37, 392, 2);
        public static string GetText38() => Cache[38] ?? Decode(38, 394, 2);
        public static string GetText39() => Cache[39] ?? Decode(39, 396, 2);
        public static string GetText40() => Cache[40] ?? Decode(40, 398, 2);
        public static string GetText41() => Cache[41] ?? Decode(41, 400, 2);
        public static string GetText42() => Cache[42] ?? Decode(42, 402, 2);
        public static string GetText43() => Cache[43] ?? Decode(43, 404, 2);
        public static string GetText44() => Cache[44] ?? Decode(44, 406, 2);
        public static string GetText45() => Cache[45] ?? Decode(45, 408, 2);
        public static string GetText46() => Cache[46] ?? Decode(46, 410, 3);
        public static string GetText47() => Cache[47] ?? Decode(47, 413, 3);
        /// <summary>
        /// Entry 48 breaks the run of short entries with 20 bytes, from 416 to 435.
        /// </summary>
        public static string GetText48() => Cache[48] ?? Decode(48, 416, 20);
        public static string GetText49() => Cache[49] ?? Decode(49, 436, 3);
        public static string GetText50() => Cache[50] ?? Decode(50, 439, 7);
        public static string GetText51() => Cache[51] ?? Decode(51, 446, 2);
        public static string GetText52() => Cache[52] ?? Decode(52, 448, 1);
        public static string GetText53() => Cache[53] ?? Decode(53, 449, 2);
        public static string GetText54() => Cache[54] ?? Decode(54, 451, 1);
        public static string GetText55() => Cache[55] ?? Decode(55, 452, 1);
        public static string GetText56() => Cache[56] ?? Decode(56, 453, 9);
        public static string GetText57() => Cache[57] ?? Decode(57, 462, 11);
        /// <summary>
        /// The last entry covers bytes 473 to 515, so Payload must hold at least 516 bytes for
        /// every accessor to work.
        /// </summary>
        public static string GetText58() => Cache[58] ?? Decode(58, 473, 43);

        /// <summary>
        /// Runs once, before the first access to any member, so Payload is already unmasked when
        /// Decode first reads it.
        /// </summary>
        static StringTable()
        {
            // Sized 59 to match GetText0 through GetText58; adding an accessor needs a larger
            // array.
            Cache = new string[59];
            // The bytes are stored masked and only mean something after the loop below has run.
            Payload = new byte[]
            {
                252, 194, 219, 192, 193, 201, 205, 206, 199, 243, 207, 211, 195, 212, 226, 204, 212, 222, 238, 208, 205, 214, 211, 219, 211, 208, 213, 225, 217, 197, 209, 198, 201, 228, 233, 251, 253, 234, 218, 228, 241, 234, 239, 231, 231, 228, 225, 214, 234, 244, 236, 234, 200, 246, 239, 244, 253, 245, 241, 242, 243, 192, 230, 252, 132, 128, 132, 140, 157, 185, 133, 158, 139, 140, 134, 128, 133, 130, 167, 138, 151, 139, 148, 156, 134, 150, 147, 147, 166, 150, 157, 129, 147, 133, 149, 129, 191, 185, 173, 155, 171, 171, 185, 174, 167, 167, 147, 164, 164, 178, 162, 172, 162, 136, 189, 187, 171, 178, 144, 178, 165, 156, 185, 189, 130, 178, 185, 165, 79, 89, 73, 93, 91, 93, 73, 100, 76, 64, 82, 68, 71, 84, 65, 65, 105, 75, 87, 77, 109, 75, 78, 72, 81, 71, 69, 67, 83, 68, 121, 80, 110, 98, 125, 100, 93, 106, 110, 120, 100, 106, 120, 82, 99, 101, 113, 104, 88, 122, 116, 120, 112, 124, 121, 121, 65, 99, 127, 101, 101, 83, 125, 102, 30, 2, 6, 10, 26, 41, 9, 26, 49, 6, 2, 20, 0, 14, 28, 54, 31, 25, 13, 20, 49, 22, 16, 4, 33, 3, 31, 5, 5, 51, 29, 6, 62, 34, 38, 42, 58, 2, 41, 41, 43, 54, 45, 18, 35, 37, 49, 40, 25, 52, 53, 59, 55, 49, 57, 57, 30, 60, 39, 30, 63, 59, 7, 37, 197, 223, 219, 237, 199, 220, 216, 196, 204, 192, 212, 241, 212, 200, 202, 202, 207, 213, 219, 220, 218, 236, 204, 210, 198, 224, 196, 195, 195, 212, 192, 192, 248, 238, 251, 207, 235, 248, 223, 232, 224, 246, 237, 194, 233, 234, 230, 236, 244, 254, 252, 214, 247, 243, 229, 206, 226, 252, 228, 194, 226, 229, 225, 246, 158, 158, 154, 140, 157, 191, 158, 130, 140, 140, 149, 143, 133, 130, 128, 182, 159, 153, 141, 148, 189, 144, 145, 159, 155, 157, 149, 149, 180, 150, 152, 148, 164, 168, 173, 173, 255, 248, 254, 250, 240, 242, 242, 243, 243, 245, 246, 243, 236, 237, 237, 234, 235, 235, 234, 233, 228, 230, 226, 228, 228, 239, 230, 236, 10, 23, 26, 25, 28, 31, 31, 29, 22, 19, 21, 17, 16, 23, 19, 21, 9, 2, 12, 0, 11, 6, 10, 4, 5, 10, 8, 1, 29, 23, 25, 21, 115, 114, 113, 112, 35, 66, 65, 32, 102, 103, 84, 73, 78, 61, 105, 104, 32, 104, 107, 67, 116, 111, 123, 72, 124, 120, 126, 126, 97, 121, 56, 53, 96, 75, 64, 64, 67, 45, 30, 12, 12, 7, 64, 26, 86, 26, 52, 23, 21, 31, 13, 26, 10, 95, 7, 77, 15, 35, 2, 30, 18, 2, 23, 1, 106, 48, 120, 52, 110, 56, 37, 57, 42, 99, 33, 47, 102, 50, 42, 43, 63, 56, 61, 42, 45, 62, 46, 52, 62, 42, 112, 61, 57, 57, 51, 117, 196, 202, 197, 204
            };
            // Walks every byte once. Running the loop a second time would apply the mask again and
            // bring back the stored bytes, because XOR with the same value undoes itself.
            for (int index = 0; index < Payload.Length; index++)
            {
                // Each byte is XORed with its own index and with 170, and the cast keeps the low
                // eight bits, so the mask repeats every 256 bytes. For example, index 1 uses 1 ^
                // 170 = 171, and index 257 uses the same 171.
                Payload[index] = (byte)(Payload[index] ^ index ^ 170);
            }
        }
    }
}
