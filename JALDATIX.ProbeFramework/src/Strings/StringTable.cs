/*
 * Keeps a fixed set of 70 strings in one byte array, which the static constructor decodes in place
 * once, before any member of the class is used. Each string is then handed out through its own
 * numbered lookup method. A lookup returns the cached string if it is present; otherwise it calls
 * ReadString with its slot index and a byte range, which turns those bytes into UTF-8 text and
 * stores the result in the cache. The byte ranges sit end to end in index order, so inserting or
 * resizing one string shifts every later offset.
 */
using System;
using System.Text;

namespace Strings
{
    /// <summary>
    /// Table of encoded strings that are decoded and cached on first access.
    /// </summary>
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    internal class StringTable
    {
        // Encoded string data, decoded in place by the static constructor.
        internal static byte[] EncodedBytes;

        // Backing array that stores the decoded string values on first access.
        internal static string[] CachedStrings;

        /// <summary>
        /// Reads a string from the decoded byte array and caches it.
        /// </summary>
        /// <param name="i">Index of the string in the cache</param>
        /// <param name="offset">Starting position within the byte array</param>
        /// <param name="length">Number of bytes to read</param>
        /// <returns>The decoded string</returns>
        private static string ReadString(int i, int offset, int length)
        {
            // The offset and length count bytes of the decoded array, not characters. A character
            // stored in two or three UTF-8 bytes therefore yields a string shorter than length. A
            // range that reaches past the end of the array makes GetString throw instead of
            // returning a short string.
            string decodedString = System.Text.Encoding.UTF8.GetString(EncodedBytes, offset, length);
            // Storing the result is what lets later calls return early. GetString never returns
            // null, so once a slot is filled, the ?? in the lookup methods never calls back here
            // for that index.
            CachedStrings[i] = decodedString;
            return decodedString;
        }

        /// <summary>
        /// Every lookup follows this pattern. On the first call slot 0 is null, so bytes 0 to 45
        /// (offset 0, length 46) are decoded and cached. Later calls return the cached string
        /// without touching the bytes.
        /// </summary>
        public static string LookupString00()
        {
            return CachedStrings[0] ?? ReadString(0, 0, 46);
        }

        public static string LookupString01()
        {
            // Offsets run contiguously. String 0 ends at 0 + 46 = 46, which is where this one
            // starts, and 46 + 16 = 62 is where LookupString02 starts.
            return CachedStrings[1] ?? ReadString(1, 46, 16);
        }

        public static string LookupString02()
        {
            return CachedStrings[2] ?? ReadString(2, 62, 21);
        }

        public static string LookupString03()
        {
            return CachedStrings[3] ?? ReadString(3, 83, 13);
        }

        public static string LookupString04()
        {
            return CachedStrings[4] ?? ReadString(4, 96, 11);
        }

        public static string LookupString05()
        {
            return CachedStrings[5] ?? ReadString(5, 107, 12);
        }

        public static string LookupString06()
        {
            return CachedStrings[6] ?? ReadString(6, 119, 16);
        }

        public static string LookupString07()
        {
            return CachedStrings[7] ?? ReadString(7, 135, 12);
        }

        public static string LookupString08()
        {
            return CachedStrings[8] ?? ReadString(8, 147, 12);
        }

        public static string LookupString09()
        {
            return CachedStrings[9] ?? ReadString(9, 159, 11);
        }

        public static string LookupString10()
        {
            // Each method hard-codes its index, offset and length. The index given to ReadString
            // must be the same one checked in CachedStrings, or the cache check and the stored
            // slot would not match.
            return CachedStrings[10] ?? ReadString(10, 170, 15);
        }

        public static string LookupString11()
        {
            return CachedStrings[11] ?? ReadString(11, 185, 11);
        }

        public static string LookupString12()
        {
            return CachedStrings[12] ?? ReadString(12, 196, 11);
        }

        public static string LookupString13()
        {
            return CachedStrings[13] ?? ReadString(13, 207, 19);
        }

        public static string LookupString14()
        {
            return CachedStrings[14] ?? ReadString(14, 226, 18);
        }

        public static string LookupString15()
        {
            return CachedStrings[15] ?? ReadString(15, 244, 16);
        }

        public static string LookupString16()
        {
            return CachedStrings[16] ?? ReadString(16, 260, 16);
        }

        public static string LookupString17()
        {
            return CachedStrings[17] ?? ReadString(17, 276, 9);
        }

        public static string LookupString18()
        {
            // From here most strings are short, between 5 and 7 bytes, and they are still placed
            // end to end. For example, 285 + 6 = 291 is the next offset.
            return CachedStrings[18] ?? ReadString(18, 285, 6);
        }

        public static string LookupString19()
        {
            return CachedStrings[19] ?? ReadString(19, 291, 6);
        }

        public static string LookupString20()
        {
            return CachedStrings[20] ?? ReadString(20, 297, 6);
        }

        public static string LookupString21()
        {
            return CachedStrings[21] ?? ReadString(21, 303, 7);
        }

        public static string LookupString22()
        {
            return CachedStrings[22] ?? ReadString(22, 310, 6);
        }

        public static string LookupString23()
        {
            return CachedStrings[23] ?? ReadString(23, 316, 6);
        }

        public static string LookupString24()
        {
            return CachedStrings[24] ?? ReadString(24, 322, 7);
        }

        public static string LookupString25()
        {
            return CachedStrings[25] ?? ReadString(25, 329, 6);
        }

        public static string LookupString26()
        {
            return CachedStrings[26] ?? ReadString(26, 335, 5);
        }

        public static string LookupString27()
        {
            return CachedStrings[27] ?? ReadString(27, 340, 6);
        }

        public static string LookupString28()
        {
            return CachedStrings[28] ?? ReadString(28, 346, 6);
        }

        public static string LookupString29()
        {
            return CachedStrings[29] ?? ReadString(29, 352, 6);
        }

        public static string LookupString30()
        {
            return CachedStrings[30] ?? ReadString(30, 358, 6);
        }

        public static string LookupString31()
        {
            return CachedStrings[31] ?? ReadString(31, 364, 7);
        }

        public static string LookupString32()
        {
            // At 2 bytes this is the shortest range in the table. It still takes a full cache slot
            // and goes through the same lookup path.
            return CachedStrings[32] ?? ReadString(32, 371, 2);
        }

        public static string LookupString33()
        {
            return CachedStrings[33] ?? ReadString(33, 373, 7);
        }

        public static string LookupString34()
        {
            return CachedStrings[34] ?? ReadString(34, 380, 6);
        }

        public static string LookupString35()
        {
            return CachedStrings[35] ?? ReadString(35, 386, 6);
        }

        public static string LookupString36()
        {
            return CachedStrings[36] ?? ReadString(36, 392, 7);
        }

        public static string LookupString37()
        {
            return CachedStrings[37] ?? ReadString(37, 399, 5);
        }

        public static string LookupString38()
        {
            // A block of longer strings starts here. Indices 38 to 54 each span between 45 and 54
            // bytes; for example, 404 + 50 = 454 is the start of the next one.
            return CachedStrings[38] ?? ReadString(38, 404, 50);
        }

        public static string LookupString39()
        {
            return CachedStrings[39] ?? ReadString(39, 454, 47);
        }

        public static string LookupString40()
        {
            return CachedStrings[40] ?? ReadString(40, 501, 49);
        }

        public static string LookupString41()
        {
            return CachedStrings[41] ?? ReadString(41, 550, 47);
        }

        public static string LookupString42()
        {
            return CachedStrings[42] ?? ReadString(42, 597, 49);
        }

        public static string LookupString43()
        {
            return CachedStrings[43] ?? ReadString(43, 646, 49);
        }

        public static string LookupString44()
        {
            return CachedStrings[44] ?? ReadString(44, 695, 45);
        }

        public static string LookupString45()
        {
            return CachedStrings[45] ?? ReadString(45, 740, 51);
        }

        public static string LookupString46()
        {
            return CachedStrings[46] ?? ReadString(46, 791, 51);
        }

        public static string LookupString47()
        {
            return CachedStrings[47] ?? ReadString(47, 842, 51);
        }

        public static string LookupString48()
        {
            return CachedStrings[48] ?? ReadString(48, 893, 51);
        }

        public static string LookupString49()
        {
            // Strings 49 to 52 all have the same 54-byte length, so each offset is the previous
            // one plus 54: 944, 998, 1052 and 1106.
            return CachedStrings[49] ?? ReadString(49, 944, 54);
        }

        public static string LookupString50()
        {
            return CachedStrings[50] ?? ReadString(50, 998, 54);
        }

        public static string LookupString51()
        {
            return CachedStrings[51] ?? ReadString(51, 1052, 54);
        }

        public static string LookupString52()
        {
            return CachedStrings[52] ?? ReadString(52, 1106, 54);
        }

        public static string LookupString53()
        {
            return CachedStrings[53] ?? ReadString(53, 1160, 47);
        }

        public static string LookupString54()
        {
            return CachedStrings[54] ?? ReadString(54, 1207, 48);
        }

        public static string LookupString55()
        {
            // After the long block, lengths fall back to between 9 and 28 bytes for the remaining
            // indices up to 69.
            return CachedStrings[55] ?? ReadString(55, 1255, 16);
        }

        public static string LookupString56()
        {
            return CachedStrings[56] ?? ReadString(56, 1271, 24);
        }

        public static string LookupString57()
        {
            return CachedStrings[57] ?? ReadString(57, 1295, 24);
        }

        public static string LookupString58()
        {
            return CachedStrings[58] ?? ReadString(58, 1319, 11);
        }

        public static string LookupString59()
        {
            return CachedStrings[59] ?? ReadString(59, 1330, 22);
        }

        public static string LookupString60()
        {
            return CachedStrings[60] ?? ReadString(60, 1352, 10);
        }

        public static string LookupString61()
        {
            return CachedStrings[61] ?? ReadString(61, 1362, 18);
        }

        public static string LookupString62()
        {
            return CachedStrings[62] ?? ReadString(62, 1380, 17);
        }

        public static string LookupString63()
        {
            return CachedStrings[63] ?? ReadString(63, 1397, 22);
        }

        public static string LookupString64()
        {
            return CachedStrings[64] ?? ReadString(64, 1419, 9);
        }

        public static string LookupString65()
        {
            return CachedStrings[65] ?? ReadString(65, 1428, 25);
        }

        public static string LookupString66()
        {
            return CachedStrings[66] ?? ReadString(66, 1453, 28);
        }

        public static string LookupString67()
        {
            return CachedStrings[67] ?? ReadString(67, 1481, 10);
        }

        public static string LookupString68()
        {
            return CachedStrings[68] ?? ReadString(68, 1491, 22);
        }

        public static string LookupString69()
        {
            // The last range covers bytes 1513 to 1530, so the strings together use the first 1531
            // bytes of the array. Index 69 is also the highest slot the cache holds.
            return CachedStrings[69] ?? ReadString(69, 1513, 18);
        }

        static StringTable()
        {
            // The cache has exactly 70 slots, one for each lookup method from LookupString00 to
            // LookupString69. A lookup with a higher index would throw IndexOutOfRangeException
            // unless this size is raised. Every slot starts as null, which the lookups read as not
            // yet decoded.
            CachedStrings = new string[70];
            // These bytes only become UTF-8 text after the loop below. The static constructor runs
            // to the end before any lookup can run, so no lookup ever reads the encoded form.
            EncodedBytes = new byte[] { 209, 208, 136, 205, 193, 194, 205, 196, 204, 226, 211, 210, 195, 202, 198, 201, 195, 155, 133, 153, 197, 143, 193, 145, 146, 210, 195, 194, 211, 218, 214, 217, 243, 223, 241, 249, 235, 175, 177, 173, 249, 178, 253, 161, 251, 250, 215, 238, 243, 245, 181, 218, 241, 243, 243, 239, 251, 254, 245, 229, 243, 229, 199, 254, 131, 133, 197, 170, 129, 131, 131, 159, 139, 142, 133, 149, 131, 149, 196, 163, 150, 158, 128, 186, 145, 141, 146, 152, 157, 158, 149, 133, 147, 133, 54, 91, 137, 190, 188, 166, 163, 170, 184, 168, 176, 1, 110, 135, 180, 174, 167, 177, 179, 180, 181, 188, 170, 186, 174, 142, 185, 186, 190, 252, 145, 187, 187, 166, 89, 82, 69, 76, 90, 74, 94, 100, 76, 71, 69, 79, 82, 72, 73, 64, 78, 94, 74, 116, 91, 86, 94, 82, 95, 86, 68, 84, 68, 245, 154, 120, 111, 115, 105, 100, 107, 123, 105, 127, 192, 173, 83, 106, 111, 105, 41, 117, 82, 54, 85, 124, 106, 122, 110, 223, 188, 64, 117, 115, 99, 122, 113, 97, 15, 25, 170, 199, 58, 10, 27, 12, 15, 6, 20, 4, 20, 165, 202, 44, 20, 13, 17, 13, 12, 16, 92, 41, 23, 4, 17, 28, 19, 3, 17, 7, 136, 229, 28, 44, 57, 46, 33, 40, 54, 38, 50, 131, 232, 103, 16, 55, 51, 43, 52, 60, 13, 52, 53, 51, 127, 7, 56, 52, 36, 58, 59, 56, 207, 223, 205, 219, 250, 199, 201, 223, 207, 204, 232, 216, 193, 213, 203, 200, 223, 207, 221, 203, 203, 209, 216, 216, 212, 218, 222, 212, 210, 244, 248, 149, 190, 187, 184, 202, 194, 175, 184, 185, 178, 192, 205, 161, 190, 181, 177, 200, 202, 218, 184, 172, 166, 175, 218, 207, 178, 164, 160, 161, 209, 219, 180, 167, 218, 219, 161, 173, 163, 207, 212, 221, 210, 174, 162, 193, 211, 209, 212, 168, 162, 219, 201, 193, 174, 183, 220, 196, 194, 198, 163, 188, 214, 207, 197, 192, 158, 134, 232, 250, 254, 255, 154, 153, 226, 240, 241, 241, 146, 138, 228, 139, 187, 181, 183, 137, 141, 139, 145, 253, 225, 224, 224, 133, 133, 131, 244, 224, 26, 27, 124, 100, 14, 103, 73, 85, 112, 119, 104, 1, 23, 23, 20, 102, 113, 2, 1, 0, 125, 116, 18, 109, 64, 92, 82, 84, 112, 69, 85, 88, 111, 124, 103, 123, 101, 33, 94, 104, 113, 108, 117, 115, 101, 98, 119, 43, 74, 105, 119, 123, 123, 86, 127, 114, 124, 96, 62, 117, 115, 113, 117, 96, 6, 31, 70, 25, 0, 8, 47, 38, 76, 51, 18, 14, 4, 2, 34, 23, 27, 22, 29, 14, 17, 13, 23, 83, 32, 22, 3, 30, 3, 5, 23, 16, 57, 101, 24, 59, 33, 45, 41, 4, 33, 44, 46, 50, 104, 52, 33, 39, 47, 117, 40, 55, 57, 28, 23, 115, 2, 33, 63, 51, 51, 17, 38, 52, 199, 206, 223, 198, 220, 196, 130, 255, 199, 208, 207, 212, 212, 196, 193, 214, 148, 235, 202, 214, 220, 218, 245, 222, 221, 221, 195, 159, 213, 216, 198, 219, 239, 228, 166, 249, 224, 232, 207, 198, 172, 211, 242, 238, 228, 226, 194, 247, 251, 246, 253, 238, 241, 237, 247, 179, 192, 246, 227, 254, 227, 229, 247, 240, 153, 197, 184, 155, 129, 141, 137, 164, 129, 140, 142, 146, 200, 138, 129, 157, 155, 213, 136, 151, 153, 188, 183, 211, 162, 129, 159, 147, 147, 177, 134, 148, 167, 174, 191, 166, 188, 164, 226, 159, 167, 176, 175, 180, 180, 164, 161, 182, 244, 139, 170, 182, 188, 186, 149, 190, 189, 189, 163, 255, 181, 184, 184, 186, 88, 66, 6, 89, 64, 72, 111, 102, 12, 115, 82, 78, 68, 66, 98, 87, 91, 86, 93, 78, 81, 77, 87, 19, 96, 86, 67, 94, 67, 69, 87, 80, 121, 37, 88, 123, 97, 109, 105, 68, 97, 108, 110, 114, 40, 115, 108, 96, 104, 118, 119, 55, 110, 113, 123, 94, 89, 61, 64, 99, 121, 117, 113, 83, 24, 10, 5, 12, 25, 0, 30, 6, 76, 49, 5, 18, 9, 18, 22, 6, 31, 8, 86, 41, 12, 16, 30, 24, 59, 16, 31, 31, 5, 89, 4, 29, 100, 59, 38, 46, 13, 4, 98, 29, 48, 44, 34, 36, 0, 53, 37, 40, 63, 44, 55, 43, 53, 113, 14, 56, 33, 60, 37, 35, 53, 50, 39, 123, 250, 217, 199, 203, 203, 230, 207, 194, 204, 208, 142, 194, 211, 211, 203, 250, 136, 214, 213, 151, 206, 209, 219, 254, 249, 157, 224, 195, 217, 213, 209, 243, 248, 234, 229, 236, 249, 224, 254, 230, 172, 209, 229, 242, 233, 242, 246, 230, 255, 232, 182, 201, 236, 240, 254, 248, 219, 240, 255, 255, 229, 185, 247, 224, 158, 132, 183, 221, 131, 130, 194, 157, 140, 132, 163, 170, 200, 183, 150, 138, 152, 158, 190, 139, 159, 146, 153, 138, 157, 129, 155, 223, 164, 146, 135, 154, 191, 185, 171, 172, 189, 225, 156, 191, 173, 161, 165, 136, 165, 168, 170, 182, 244, 184, 173, 173, 177, 128, 234, 176, 191, 253, 160, 191, 177, 148, 159, 251, 122, 89, 71, 75, 75, 105, 94, 76, 79, 70, 87, 78, 84, 76, 10, 119, 95, 72, 87, 76, 76, 92, 89, 78, 28, 99, 66, 94, 84, 82, 125, 86, 101, 101, 123, 39, 109, 122, 120, 98, 93, 59, 109, 108, 40, 119, 106, 98, 89, 80, 54, 73, 108, 112, 126, 120, 84, 97, 113, 124, 115, 96, 123, 103, 1, 69, 58, 12, 29, 0, 25, 31, 1, 6, 19, 79, 54, 21, 11, 7, 31, 50, 27, 22, 16, 12, 82, 20, 28, 23, 21, 31, 2, 24, 43, 68, 39, 38, 102, 57, 32, 40, 15, 6, 108, 19, 50, 46, 36, 34, 2, 55, 59, 54, 61, 46, 49, 45, 55, 115, 0, 54, 35, 62, 35, 37, 55, 48, 217, 133, 248, 219, 193, 205, 201, 228, 193, 204, 206, 210, 136, 206, 202, 193, 223, 213, 204, 214, 225, 141, 209, 208, 156, 195, 222, 214, 245, 252, 154, 229, 248, 228, 234, 236, 200, 253, 237, 224, 231, 244, 239, 243, 237, 169, 214, 224, 233, 244, 237, 235, 253, 250, 239, 179, 194, 225, 255, 243, 243, 222, 247, 250, 132, 152, 198, 128, 128, 139, 137, 131, 150, 140, 191, 210, 139, 138, 202, 149, 148, 156, 187, 178, 208, 175, 142, 146, 144, 150, 182, 131, 151, 154, 145, 130, 165, 185, 163, 231, 156, 170, 191, 162, 183, 177, 163, 164, 181, 233, 148, 183, 181, 185, 189, 144, 189, 176, 178, 174, 252, 186, 190, 181, 179, 185, 160, 186, 117, 30, 69, 68, 0, 95, 66, 74, 97, 104, 14, 113, 84, 72, 70, 64, 124, 73, 89, 84, 91, 72, 83, 79, 89, 29, 98, 84, 69, 88, 65, 71, 105, 110, 123, 39, 94, 125, 99, 111, 103, 74, 99, 110, 104, 116, 42, 113, 127, 108, 121, 55, 110, 113, 123, 94, 89, 61, 64, 99, 121, 117, 113, 83, 24, 10, 5, 12, 25, 0, 30, 6, 76, 49, 5, 18, 9, 18, 22, 6, 31, 8, 86, 41, 12, 16, 30, 24, 59, 16, 31, 31, 5, 89, 0, 24, 34, 46, 48, 103, 62, 33, 43, 1, 35, 48, 52, 2, 46, 34, 39, 46, 25, 58, 52, 29, 63, 43, 57, 20, 33, 31, 49, 34, 34, 20, 60, 48, 201, 192, 235, 200, 194, 252, 217, 206, 193, 198, 211, 210, 192, 210, 200, 236, 201, 253, 209, 203, 205, 203, 255, 213, 215, 208, 219, 242, 215, 219, 228, 208, 248, 237, 231, 251, 227, 234, 232, 196, 241, 192, 239, 239, 232, 226, 231, 241, 255, 255, 219, 236, 236, 237, 249, 243, 230, 222, 245, 240, 229, 226, 230, 240, 135, 142, 134, 157, 163, 128, 136, 136, 161, 150, 147, 149, 137, 138, 170, 132, 151, 158, 168, 139, 145, 157, 153, 190, 157, 157, 150, 152, 145, 130, 134, 148, 190, 162, 167, 167, 128, 186, 161, 175, 167, 177, 146, 164, 182, 162, 176, 172, 174, 178, 183, 183, 173, 145, 169, 176, 176, 182, 162, 135, 183, 187, 161, 176, 89, 109, 71, 91, 111, 89, 73, 95, 67, 68, 69, 114, 82, 72, 84, 96, 76, 94, 86, 77, 125, 80, 82, 73, 91, 93, 69, 94, 67, 68, 103, 69, 120, 110, 105, 109, 90, 103, 126, 104, 113, 107, 111, 109, 98, 70, 103, 102, 127, 107, 108, 124, 122, 82, 121, 124, 97, 102, 98, 116, 123, 114, 122, 97, 62, 4, 4, 12, 28, 14, 2, 14, 7, 46, 16, 0, 49, 21, 5, 21, 10, 30, 10, 41, 12, 16, 30, 24, 37, 1, 17, 1, 6, 18, 6, 35, 35, 46, 63, 4, 33, 43, 41, 33, 49, 14, 37, 32, 53, 50, 54, 32, 55, 62, 54, 45, 10, 45, 53, 58, 53, 54, 34 };
            // A static constructor runs once, so the decoding happens once. Running this loop a
            // second time would apply the same XOR again and bring back the encoded bytes, because
            // XOR with the same key undoes itself.
            for (int i = 0; i < EncodedBytes.Length; i++)
            {
                // Each byte is XORed with its own position and with 170, so the key changes from
                // byte to byte. At position 5, for example, the key is 5 ^ 170 = 175. Positions
                // above 255 add higher bits, which the cast to byte drops, so only the low 8 bits
                // of i affect the result.
                EncodedBytes[i] = (byte)(EncodedBytes[i] ^ i ^ 170);
            }
        }
    }
}
