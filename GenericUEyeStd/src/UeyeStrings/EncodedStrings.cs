/*
 * Keeps a table of text in one byte array that is stored transformed and restored once in place,
 * then hands out strings cut from it on demand. The static constructor XORs every byte with its
 * own array position and the constant 170, so EncodedBytes holds readable UTF-8 once any member of
 * the class is first used. Each numbered getter names a fixed slot, byte offset and byte count,
 * decodes that range as UTF-8 through DecodeString on its first call, and caches the result in
 * DecodedStrings so later calls skip decoding. The getters' ranges lie back to back from offset 0
 * to 1571 with no gaps or overlaps.
 */
namespace UeyeStrings
{
    using System.Runtime.InteropServices;

    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    internal class EncodedStrings
    {
        /// <summary>
        /// The per-byte key depends on the absolute position in this array, not on the position
        /// within a string. Moving a segment to another offset, or inserting bytes before it,
        /// changes the key of every byte that moves, so those bytes have to be re-encoded. This
        /// array is overwritten in place by the static constructor, so after type initialization it
        /// no longer holds the stored form.
        /// </summary>
        internal static byte[] EncodedBytes = new byte[] { 209, 154, 153, 237, 155, 158, 238, 157, 154, 142, 144, 144, 145, 150, 137, 145, 130, 249, 136, 148, 134, 139, 138, 143, 159, 128, 134, 240, 245, 241, 131, 246, 201, 200, 177, 204, 203, 242, 172, 246, 187, 180, 193, 192, 182, 176, 188, 181, 183, 170, 174, 216, 220, 178, 168, 169, 208, 213, 189, 169, 165, 214, 208, 184, 171, 211, 174, 222, 223, 217, 174, 175, 164, 212, 214, 208, 155, 199, 182, 128, 158, 188, 153, 144, 144, 172, 159, 156, 158, 150, 148, 163, 147, 147, 179, 148, 163, 165, 142, 168, 173, 187, 163, 191, 133, 177, 165, 164, 168, 128, 165, 172, 180, 136, 187, 184, 178, 186, 184, 154, 160, 182, 181, 191, 145, 182, 189, 187, 108, 74, 75, 93, 65, 93, 110, 65, 87, 70, 103, 64, 79, 73, 119, 70, 91, 87, 93, 93, 124, 83, 73, 88, 117, 82, 89, 95, 112, 86, 87, 65, 101, 121, 79, 104, 99, 98, 109, 75, 85, 78, 97, 107, 105, 117, 82, 96, 104, 104, 113, 118, 112, 100, 44, 96, 60, 104, 33, 43, 82, 37, 105, 92, 4, 24, 28, 8, 2, 3, 9, 9, 66, 54, 37, 24, 3, 71, 37, 53, 51, 91, 28, 11, 23, 9, 25, 15, 82, 26, 3, 81, 24, 24, 0, 85, 57, 62, 56, 57, 33, 61, 56, 40, 38, 109, 96, 8, 40, 52, 48, 36, 54, 55, 61, 61, 126, 59, 46, 52, 36, 54, 34, 113, 32, 50, 38, 38, 195, 196, 198, 147, 142, 212, 156, 208, 130, 241, 197, 208, 211, 206, 214, 192, 222, 155, 206, 220, 204, 204, 213, 210, 220, 137, 144, 202, 135, 202, 246, 212, 238, 171, 248, 232, 252, 238, 225, 232, 246, 230, 242, 187, 166, 228, 229, 232, 255, 233, 249, 208, 240, 249, 243, 189, 255, 230, 227, 229, 182, 245, 241, 181, 133, 141, 200, 157, 151, 159, 137, 205, 161, 168, 206, 165, 131, 145, 141, 134, 159, 213, 187, 152, 147, 154, 142, 156, 220, 166, 181, 136, 147, 217, 183, 148, 167, 174, 186, 168, 135, 161, 170, 162, 151, 134, 185, 164, 133, 166, 169, 160, 168, 186, 248, 173, 167, 175, 185, 253, 188, 188, 164, 241, 183, 180, 183, 176, 90, 95, 77, 77, 0, 108, 77, 64, 71, 81, 65, 1, 69, 72, 81, 73, 94, 27, 86, 86, 74, 31, 94, 88, 18, 92, 64, 84, 88, 82, 80, 27, 75, 103, 100, 102, 109, 110, 120, 104, 34, 78, 101, 108, 105, 117, 125, 37, 124, 122, 113, 117, 123, 123, 95, 124, 127, 118, 98, 112, 54, 116, 117, 123, 4, 4, 28, 73, 12, 10, 76, 24, 17, 6, 4, 65, 4, 2, 7, 4, 15, 8, 29, 89, 23, 11, 92, 10, 19, 0, 80, 31, 25, 3, 84, 22, 43, 39, 33, 43, 60, 46, 56, 40, 38, 99, 57, 36, 50, 105, 0, 42, 52, 60, 52, 60, 29, 55, 57, 62, 57, 3, 49, 34, 37, 50, 48, 46, 154, 238, 155, 153, 157, 234, 152, 236, 143, 147, 144, 146, 231, 138, 144, 151, 136, 143, 149, 251, 142, 136, 255, 144, 139, 128, 133, 247, 143, 135, 135, 240, 179, 187, 202, 176, 243, 175, 201, 200, 210, 209, 207, 204, 217, 213, 225, 228, 254, 221, 244, 246, 255, 235, 231, 172, 209, 167, 167, 208, 163, 161, 167, 184, 218, 169, 172, 171, 195, 219, 170, 212, 163, 206, 161, 216, 209, 209, 201, 212, 188, 194, 188, 202, 188, 185, 185, 185, 195, 177, 193, 140, 214, 178, 177, 165, 152, 132, 133, 150, 156, 170, 173, 169, 128, 186, 180, 164, 133, 166, 169, 160, 168, 186, 248, 183, 187, 186, 184, 174, 242, 181, 185, 163, 187, 160, 181, 167, 79, 11, 94, 76, 92, 92, 69, 66, 76, 3, 30, 1, 20, 9, 21, 21, 26, 79, 87, 25, 76, 90, 93, 89, 18, 71, 88, 84, 22, 68, 81, 71, 99, 106, 100, 41, 96, 122, 97, 111, 103, 113, 46, 33, 82, 111, 97, 37, 121, 110, 106, 107, 123, 113, 104, 61, 116, 122, 98, 124, 97, 118, 102, 112, 74, 29, 13, 27, 29, 6, 3, 3, 66, 10, 19, 65, 29, 87, 25, 55, 31, 31, 88, 21, 23, 24, 20, 9, 48, 31, 5, 20, 86, 27, 29, 18, 34, 63, 44, 38, 32, 40, 32, 40, 98, 32, 40, 36, 37, 44, 100, 62, 106, 38, 17, 23, 23, 127, 63, 50, 60, 53, 57, 54, 35, 37, 53, 33, 195, 196, 198, 137, 200, 198, 192, 200, 130, 192, 207, 212, 202, 195, 132, 203, 213, 207, 152, 219, 219, 159, 208, 210, 211, 215, 213, 213, 240, 214, 221, 217, 239, 239, 168, 253, 225, 175, 237, 225, 238, 236, 227, 224, 242, 226, 164, 230, 251, 246, 253, 235, 255, 191, 241, 248, 255, 252, 226, 232, 223, 217, 221, 181, 137, 132, 134, 143, 135, 136, 153, 159, 131, 151, 137, 142, 136, 199, 130, 140, 150, 158, 216, 151, 145, 139, 220, 155, 157, 134, 158, 149, 177, 150, 157, 155, 152, 174, 172, 248, 254, 136, 190, 168, 167, 173, 240, 131, 170, 178, 161, 247, 237, 150, 185, 170, 170, 186, 174, 154, 179, 186, 190, 147, 185, 184, 167, 161, 67, 88, 119, 122, 75, 91, 100, 76, 80, 71, 87, 64, 84, 66, 99, 68, 83, 85, 24, 95, 95, 86, 80, 88, 86, 19, 71, 88, 66, 95, 20, 86, 101, 111, 109, 41, 117, 63, 113, 89, 107, 110, 105, 111, 97, 87, 109, 125, 127, 119, 123, 117, 113, 124, 119, 47, 38, 122, 99, 78, 69, 114, 96, 69, 3, 19, 13, 5, 45, 3, 3, 14, 9, 67, 6, 0, 15, 11, 1, 1, 90, 12, 17, 13, 22, 95, 31, 18, 22, 22, 80, 10, 70, 10, 50, 7, 43, 38, 45, 59, 47, 59, 41, 124, 119, 42, 51, 30, 21, 34, 48, 3, 40, 58, 53, 60, 12, 62, 40, 56, 114, 53, 49, 56, 58, 50, 48, 117, 221, 194, 220, 193, 142, 204, 195, 201, 199, 131, 219, 145, 219, 230, 209, 209, 213, 155, 222, 220, 223, 203, 201, 207, 215, 192, 242, 195, 223, 208, 220, 193, 228, 238, 251, 250, 174, 206, 249, 249, 237, 163, 205, 232, 232, 182, 198, 247, 243, 252, 240, 237, 240, 250, 239, 238, 178, 210, 229, 229, 249, 183, 217, 244, 146, 210, 209, 171, 156, 134, 139, 133, 150, 141, 133, 146, 149, 199, 163, 132, 147, 149, 216, 180, 151, 145, 190, 143, 155, 148, 152, 133, 152, 146, 135, 134, 234, 140, 169, 160, 160, 239, 129, 172, 186, 242, 240, 241, 175, 180, 155, 150, 191, 175, 153, 172, 170, 176, 140, 188, 160, 178, 189, 180, 162, 178, 166, 245, 107, 94, 92, 70, 14, 106, 84, 93, 77, 80, 85, 83, 67, 7, 66, 68, 83, 87, 93, 93, 30, 72, 85, 73, 90, 19, 83, 94, 82, 82, 20, 78, 58, 118, 97, 122, 81, 92, 105, 121, 67, 118, 116, 110, 86, 102, 118, 100, 119, 126, 108, 124, 108, 63, 93, 104, 102, 124, 48, 86, 119, 126, 122, 53, 12, 10, 1, 5, 11, 11, 76, 26, 11, 23, 8, 65, 5, 8, 0, 0, 90, 0, 72, 4, 69, 92, 39, 32, 120, 67, 73, 68, 66, 69, 66, 91, 38, 57, 49, 37, 47, 61, 62, 52, 108, 7, 12, 13, 115, 34, 104, 119, 98, 119, 107, 111, 114, 61, 61, 113, 102, 102, 124, 48, 110, 123, 109, 52, 134, 153, 145, 133, 202, 206, 128, 153, 154, 143, 153, 150, 138, 148, 150, 137, 217, 222, 148, 220, 141, 147, 139, 220, 158, 133, 210, 210, 129, 155, 210, 130, 166, 187, 237, 165, 182, 236, 160, 185, 180, 175, 225, 181, 170, 183, 230, 169, 249, 172, 180, 161, 169, 179, 253, 252, 190, 167, 162, 189, 166, 160, 184, 246, 216, 199, 216, 209, 194, 141, 216, 193, 212, 133, 172, 128, 148, 149, 157, 197, 156, 146, 148, 156, 222, 156, 147, 136, 158, 151, 208, 159, 153, 131, 212, 151, 175, 235, 189, 186, 171, 171, 226, 237, 150, 171, 165, 225, 165, 178, 182, 183, 191, 181, 172, 249, 171, 172, 185, 175, 242, 190, 185, 182, 190, 163, 244, 185, 75, 72, 67, 9, 89, 93, 69, 89, 75, 77, 71, 1, 86, 85, 77, 83, 83, 87, 93, 94, 91, 76, 28, 91, 93, 65, 16, 69, 94, 82, 20, 83, 99, 103, 109, 39, 91, 70, 61, 56, 54, 123, 76, 68, 43, 74, 81, 76, 43, 45, 44, 97, 82, 90, 49, 94, 71, 90, 33, 37, 46, 111, 71, 80, 71, 38, 19, 89, 19, 85, 76, 103, 25, 83, 90, 25, 84, 26, 31, 84, 7, 87, 3, 61, 77, 59, 56, 59, 69, 68, 49, 92, 51, 70, 68, 54, 103, 127, 9, 126, 125, 98, 116, 11, 119, 119, 109, 120, 3, 118, 115, 118, 98, 105, 27, 110, 108, 26, 111, 32, 41, 97, 21, 20, 110, 111, 22, 103, 153, 134, 237, 237, 234, 233, 129, 153, 148, 224, 226, 140, 159, 225, 226, 144, 151, 143, 254, 141, 139, 252, 142, 142, 132, 130, 241, 242, 130, 202, 148, 250, 250, 238, 230};
        
        /// <summary>
        /// There is one slot per getter: GetString0 through GetString72 use indices 0 through 72,
        /// which fills all 73 entries. A null entry means that string has not been decoded yet.
        /// </summary>
        internal static string[] DecodedStrings = new string[73];

        /// <summary>
        /// C# runs the field initializers before this body, so the array already exists when the
        /// loop starts. The runtime runs a static constructor once, before the first access to any
        /// static member, so the transform cannot be applied twice and no getter can ever read
        /// untransformed bytes.
        /// </summary>
        static EncodedStrings()
        {
            for (int index = 0; index < EncodedBytes.Length; index++)
            {
                // The XOR is done in int and then cast, and the cast keeps only the low 8 bits, so
                // the effective key is (index & 255) ^ 170. For example, position 300 gives 300 &
                // 255 = 44, and 44 ^ 170 = 134. XOR with the same key undoes itself, so applying
                // this loop once more would restore the stored form.
                EncodedBytes[index] = (byte)(EncodedBytes[index] ^ index ^ 170);
            }
        }

        /// <summary>
        /// offset and count are measured in bytes of EncodedBytes, not in characters. The result is
        /// written to its slot before it is returned, so the caller's ?? check finds it next time.
        /// If offset plus count ran past the end of the array, Encoding.GetString would throw
        /// ArgumentOutOfRangeException and nothing would be cached.
        /// </summary>
        private static string DecodeString(int index, int offset, int count)
        {
            string value = System.Text.Encoding.UTF8.GetString(EncodedBytes, offset, count);
            DecodedStrings[index] = value;
            return value;
        }

        public static string GetString0()
        {
            // Each getter follows the same pattern: ?? returns the cached string when its slot is
            // non-null and decodes only otherwise. This one covers bytes 0 through 38.
            return DecodedStrings[0] ?? DecodeString(0, 0, 39);
        }

        public static string GetString1()
        {
            // This string covers bytes 39 through 77 and ends exactly where GetString2 begins at
            // 78.
            return DecodedStrings[1] ?? DecodeString(1, 39, 39);
        }

        public static string GetString2()
        {
            return DecodedStrings[2] ?? DecodeString(2, 78, 13);
        }

        public static string GetString3()
        {
            return DecodedStrings[3] ?? DecodeString(3, 91, 13);
        }

        public static string GetString4()
        {
            // This string covers bytes 104 through 118, continuing directly after GetString3's
            // range of 91 to 103.
            return DecodedStrings[4] ?? DecodeString(4, 104, 15);
        }

        public static string GetString5()
        {
            return DecodedStrings[5] ?? DecodeString(5, 119, 15);
        }

        public static string GetString6()
        {
            return DecodedStrings[6] ?? DecodeString(6, 134, 14);
        }

        public static string GetString7()
        {
            return DecodedStrings[7] ?? DecodeString(7, 148, 14);
        }

        public static string GetString8()
        {
            return DecodedStrings[8] ?? DecodeString(8, 162, 5);
        }

        public static string GetString9()
        {
            return DecodedStrings[9] ?? DecodeString(9, 167, 14);
        }

        public static string GetString10()
        {
            return DecodedStrings[10] ?? DecodeString(10, 181, 10);
        }

        public static string GetString11()
        {
            // These 95 bytes run from 191 to 285. If any of them form multi-byte UTF-8 sequences,
            // the resulting string has fewer than 95 characters.
            return DecodedStrings[11] ?? DecodeString(11, 191, 95);
        }

        public static string GetString12()
        {
            // This string covers bytes 286 through 363, and GetString13 starts at 364.
            return DecodedStrings[12] ?? DecodeString(12, 286, 78);
        }

        public static string GetString13()
        {
            return DecodedStrings[13] ?? DecodeString(13, 364, 25);
        }

        public static string GetString14()
        {
            return DecodedStrings[14] ?? DecodeString(14, 389, 27);
        }

        public static string GetString15()
        {
            return DecodedStrings[15] ?? DecodeString(15, 416, 22);
        }

        public static string GetString16()
        {
            return DecodedStrings[16] ?? DecodeString(16, 438, 56);
        }

        public static string GetString17()
        {
            return DecodedStrings[17] ?? DecodeString(17, 494, 17);
        }

        public static string GetString18()
        {
            // With a count of 0, GetString returns an empty string. That result is non-null, so it
            // is cached like any other. Offset 511 is shared with GetString19, but a zero-length
            // range overlaps nothing.
            return DecodedStrings[18] ?? DecodeString(18, 511, 0);
        }

        public static string GetString19()
        {
            // This string covers bytes 511 through 565.
            return DecodedStrings[19] ?? DecodeString(19, 511, 55);
        }

        public static string GetString20()
        {
            return DecodedStrings[20] ?? DecodeString(20, 566, 54);
        }

        public static string GetString21()
        {
            // At 99 bytes this is the longest range in the table, running from 620 to 718.
            return DecodedStrings[21] ?? DecodeString(21, 620, 99);
        }

        public static string GetString22()
        {
            return DecodedStrings[22] ?? DecodeString(22, 719, 9);
        }

        public static string GetString23()
        {
            return DecodedStrings[23] ?? DecodeString(23, 728, 10);
        }

        public static string GetString24()
        {
            return DecodedStrings[24] ?? DecodeString(24, 738, 16);
        }

        public static string GetString25()
        {
            return DecodedStrings[25] ?? DecodeString(25, 754, 42);
        }

        public static string GetString26()
        {
            // This string and GetString27 are both 32 bytes long, covering 796 to 827 and 828 to
            // 859.
            return DecodedStrings[26] ?? DecodeString(26, 796, 32);
        }

        public static string GetString27()
        {
            return DecodedStrings[27] ?? DecodeString(27, 828, 32);
        }

        public static string GetString28()
        {
            return DecodedStrings[28] ?? DecodeString(28, 860, 4);
        }

        public static string GetString29()
        {
            return DecodedStrings[29] ?? DecodeString(29, 864, 3);
        }

        public static string GetString30()
        {
            return DecodedStrings[30] ?? DecodeString(30, 867, 2);
        }

        public static string GetString31()
        {
            return DecodedStrings[31] ?? DecodeString(31, 869, 5);
        }

        public static string GetString32()
        {
            // A single byte at 874 forms this entry, so it decodes to at most one character.
            return DecodedStrings[32] ?? DecodeString(32, 874, 1);
        }

        public static string GetString33()
        {
            return DecodedStrings[33] ?? DecodeString(33, 875, 4);
        }

        public static string GetString34()
        {
            return DecodedStrings[34] ?? DecodeString(34, 879, 2);
        }

        public static string GetString35()
        {
            return DecodedStrings[35] ?? DecodeString(35, 881, 6);
        }

        public static string GetString36()
        {
            return DecodedStrings[36] ?? DecodeString(36, 887, 9);
        }

        public static string GetString37()
        {
            // This string covers bytes 896 through 934.
            return DecodedStrings[37] ?? DecodeString(37, 896, 39);
        }

        public static string GetString38()
        {
            return DecodedStrings[38] ?? DecodeString(38, 935, 6);
        }

        public static string GetString39()
        {
            return DecodedStrings[39] ?? DecodeString(39, 941, 10);
        }

        public static string GetString40()
        {
            return DecodedStrings[40] ?? DecodeString(40, 951, 2);
        }

        public static string GetString41()
        {
            return DecodedStrings[41] ?? DecodeString(41, 953, 37);
        }

        public static string GetString42()
        {
            return DecodedStrings[42] ?? DecodeString(42, 990, 9);
        }

        public static string GetString43()
        {
            return DecodedStrings[43] ?? DecodeString(43, 999, 2);
        }

        public static string GetString44()
        {
            // This string covers bytes 1001 through 1036 and follows the two-byte entry at 999 and
            // 1000.
            return DecodedStrings[44] ?? DecodeString(44, 1001, 36);
        }

        public static string GetString45()
        {
            return DecodedStrings[45] ?? DecodeString(45, 1037, 13);
        }

        public static string GetString46()
        {
            return DecodedStrings[46] ?? DecodeString(46, 1050, 19);
        }

        public static string GetString47()
        {
            // This is a one-byte entry at 1069, placed between two 19-byte ranges: 1050 to 1068
            // and 1070 to 1088.
            return DecodedStrings[47] ?? DecodeString(47, 1069, 1);
        }

        public static string GetString48()
        {
            return DecodedStrings[48] ?? DecodeString(48, 1070, 19);
        }

        public static string GetString49()
        {
            return DecodedStrings[49] ?? DecodeString(49, 1089, 2);
        }

        public static string GetString50()
        {
            return DecodedStrings[50] ?? DecodeString(50, 1091, 19);
        }

        public static string GetString51()
        {
            // This string covers bytes 1110 through 1128, and the three-byte entry for GetString52
            // follows at 1129.
            return DecodedStrings[51] ?? DecodeString(51, 1110, 19);
        }

        public static string GetString52()
        {
            return DecodedStrings[52] ?? DecodeString(52, 1129, 3);
        }

        public static string GetString53()
        {
            // This string covers bytes 1132 through 1185.
            return DecodedStrings[53] ?? DecodeString(53, 1132, 54);
        }

        public static string GetString54()
        {
            return DecodedStrings[54] ?? DecodeString(54, 1186, 50);
        }

        public static string GetString55()
        {
            // GetString55 through GetString59 each take one consecutive byte, at 1236 through
            // 1240.
            return DecodedStrings[55] ?? DecodeString(55, 1236, 1);
        }

        public static string GetString56()
        {
            return DecodedStrings[56] ?? DecodeString(56, 1237, 1);
        }

        public static string GetString57()
        {
            return DecodedStrings[57] ?? DecodeString(57, 1238, 1);
        }

        public static string GetString58()
        {
            return DecodedStrings[58] ?? DecodeString(58, 1239, 1);
        }

        public static string GetString59()
        {
            return DecodedStrings[59] ?? DecodeString(59, 1240, 1);
        }

        public static string GetString60()
        {
            // This string covers bytes 1241 through 1250.
            return DecodedStrings[60] ?? DecodeString(60, 1241, 10);
        }

        public static string GetString61()
        {
            return DecodedStrings[61] ?? DecodeString(61, 1251, 9);
        }

        public static string GetString62()
        {
            return DecodedStrings[62] ?? DecodeString(62, 1260, 47);
        }

        public static string GetString63()
        {
            return DecodedStrings[63] ?? DecodeString(63, 1307, 47);
        }

        public static string GetString64()
        {
            // This string covers bytes 1354 through 1443, the second-longest range after
            // GetString21.
            return DecodedStrings[64] ?? DecodeString(64, 1354, 90);
        }

        public static string GetString65()
        {
            // GetString65, 66 and 67 each take 10 bytes, covering 1444 to 1473 between them.
            return DecodedStrings[65] ?? DecodeString(65, 1444, 10);
        }

        public static string GetString66()
        {
            return DecodedStrings[66] ?? DecodeString(66, 1454, 10);
        }

        public static string GetString67()
        {
            return DecodedStrings[67] ?? DecodeString(67, 1464, 10);
        }

        public static string GetString68()
        {
            return DecodedStrings[68] ?? DecodeString(68, 1474, 6);
        }

        public static string GetString69()
        {
            return DecodedStrings[69] ?? DecodeString(69, 1480, 9);
        }

        public static string GetString70()
        {
            // This is a one-byte entry at 1489.
            return DecodedStrings[70] ?? DecodeString(70, 1489, 1);
        }

        public static string GetString71()
        {
            return DecodedStrings[71] ?? DecodeString(71, 1490, 38);
        }

        public static string GetString72()
        {
            // The final range covers bytes 1528 through 1570. A new entry would start at offset
            // 1571, needs bytes encoded with the keys for those positions, and needs
            // DecodedStrings enlarged to 74 slots.
            return DecodedStrings[72] ?? DecodeString(72, 1528, 43);
        }
    }
}
