/*
 * Holds a table of UTF-8 strings stored as transformed bytes and hands each one out through a
 * numbered accessor. The static constructor allocates the 49-slot cache and reverses the byte
 * transform in place once. Each accessor then returns its cached string, or calls Decode with a
 * fixed slot index, byte offset and length. The slices sit back to back, so each offset is the
 * previous offset plus the previous length, and the last slice ends exactly at the table's 465th
 * byte.
 */
namespace Resources
{
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    internal class EncodedStrings
    {
        /// <summary>
        /// Once the static constructor has run, this holds plain UTF-8 bytes rather than the stored
        /// values; every accessor slices this one shared array, so its contents must stay unchanged
        /// from then on.
        /// </summary>
        internal static byte[] EncodedBytes;
        /// <summary>
        /// One slot per accessor, indexes 0 to 48; a null slot means not yet decoded, so this array
        /// must grow whenever an accessor is added.
        /// </summary>
        internal static string[] CachedStrings;

        /// <summary>
        /// Decodes count bytes starting at offset, stores the result in slot index and returns it,
        /// so later calls to the same accessor skip decoding. Offset plus count must stay within
        /// EncodedBytes, or GetString throws ArgumentOutOfRangeException. There is no locking, so
        /// two first calls on different threads may both decode, but they store equal strings.
        /// </summary>
        private static string Decode(int index, int offset, int count)
        {
            string value = System.Text.Encoding.UTF8.GetString(EncodedBytes, offset, count);
            CachedStrings[index] = value;
            return value;
        }

        /// <summary>
        /// Each accessor pairs its slot with one slice; for example DecodedString1 reads 3 bytes
        /// from offset 3, ending where DecodedString2 begins at 6.
        /// </summary>
        public static string DecodedString0() { return CachedStrings[0] ?? Decode(0, 0, 3); }
        public static string DecodedString1() { return CachedStrings[1] ?? Decode(1, 3, 3); }
        public static string DecodedString2() { return CachedStrings[2] ?? Decode(2, 6, 2); }
        public static string DecodedString3() { return CachedStrings[3] ?? Decode(3, 8, 4); }
        public static string DecodedString4() { return CachedStrings[4] ?? Decode(4, 12, 4); }
        /// <summary>
        /// A zero length yields an empty but non-null string, which is cached like any other;
        /// offset 16 is therefore shared with the next accessor without overlap.
        /// </summary>
        public static string DecodedString5() { return CachedStrings[5] ?? Decode(5, 16, 0); }
        public static string DecodedString6() { return CachedStrings[6] ?? Decode(6, 16, 11); }
        public static string DecodedString7() { return CachedStrings[7] ?? Decode(7, 27, 15); }
        public static string DecodedString8() { return CachedStrings[8] ?? Decode(8, 42, 14); }
        public static string DecodedString9() { return CachedStrings[9] ?? Decode(9, 56, 6); }
        public static string DecodedString10() { return CachedStrings[10] ?? Decode(10, 62, 7); }
        public static string DecodedString11() { return CachedStrings[11] ?? Decode(11, 69, 7); }
        public static string DecodedString12() { return CachedStrings[12] ?? Decode(12, 76, 2); }
        public static string DecodedString13() { return CachedStrings[13] ?? Decode(13, 78, 1); }
        public static string DecodedString14() { return CachedStrings[14] ?? Decode(14, 79, 4); }
        public static string DecodedString15() { return CachedStrings[15] ?? Decode(15, 83, 1); }
        public static string DecodedString16() { return CachedStrings[16] ?? Decode(16, 84, 4); }
        public static string DecodedString17() { return CachedStrings[17] ?? Decode(17, 88, 1); }
        public static string DecodedString18() { return CachedStrings[18] ?? Decode(18, 89, 39); }
        public static string DecodedString19() { return CachedStrings[19] ?? Decode(19, 128, 18); }
        public static string DecodedString20() { return CachedStrings[20] ?? Decode(20, 146, 2); }
        public static string DecodedString21() { return CachedStrings[21] ?? Decode(21, 148, 12); }
        public static string DecodedString22() { return CachedStrings[22] ?? Decode(22, 160, 20); }
        public static string DecodedString23() { return CachedStrings[23] ?? Decode(23, 180, 11); }
        public static string DecodedString24() { return CachedStrings[24] ?? Decode(24, 191, 16); }
        public static string DecodedString25() { return CachedStrings[25] ?? Decode(25, 207, 9); }
        public static string DecodedString26() { return CachedStrings[26] ?? Decode(26, 216, 19); }
        public static string DecodedString27() { return CachedStrings[27] ?? Decode(27, 235, 1); }
        public static string DecodedString28() { return CachedStrings[28] ?? Decode(28, 236, 1); }
        public static string DecodedString29() { return CachedStrings[29] ?? Decode(29, 237, 16); }
        public static string DecodedString30() { return CachedStrings[30] ?? Decode(30, 253, 1); }
        public static string DecodedString31() { return CachedStrings[31] ?? Decode(31, 254, 1); }
        public static string DecodedString32() { return CachedStrings[32] ?? Decode(32, 255, 1); }
        public static string DecodedString33() { return CachedStrings[33] ?? Decode(33, 256, 5); }
        public static string DecodedString34() { return CachedStrings[34] ?? Decode(34, 261, 5); }
        public static string DecodedString35() { return CachedStrings[35] ?? Decode(35, 266, 36); }
        public static string DecodedString36() { return CachedStrings[36] ?? Decode(36, 302, 11); }
        public static string DecodedString37() { return CachedStrings[37] ?? Decode(37, 313, 3); }
        public static string DecodedString38() { return CachedStrings[38] ?? Decode(38, 316, 5); }
        public static string DecodedString39() { return CachedStrings[39] ?? Decode(39, 321, 6); }
        public static string DecodedString40() { return CachedStrings[40] ?? Decode(40, 327, 4); }
        public static string DecodedString41() { return CachedStrings[41] ?? Decode(41, 331, 23); }
        public static string DecodedString42() { return CachedStrings[42] ?? Decode(42, 354, 10); }
        public static string DecodedString43() { return CachedStrings[43] ?? Decode(43, 364, 52); }
        public static string DecodedString44() { return CachedStrings[44] ?? Decode(44, 416, 4); }
        public static string DecodedString45() { return CachedStrings[45] ?? Decode(45, 420, 10); }
        public static string DecodedString46() { return CachedStrings[46] ?? Decode(46, 430, 12); }
        public static string DecodedString47() { return CachedStrings[47] ?? Decode(47, 442, 8); }
        /// <summary>
        /// Offset 450 plus 15 bytes reaches exactly 465, the full table length, so a new string
        /// needs its bytes appended to the table and an offset of 465.
        /// </summary>
        public static string DecodedString48() { return CachedStrings[48] ?? Decode(48, 450, 15); }

        /// <summary>
        /// Runs once, before the first use of any member, so both arrays exist and the bytes are
        /// already restored when an accessor first calls Decode.
        /// </summary>
        static EncodedStrings()
        {
            // Size 49 matches the accessors numbered 0 to 48; a smaller array would make the
            // higher accessors throw IndexOutOfRangeException.
            CachedStrings = new string[49];
            EncodedBytes = new byte[]
            {
                209, 155, 213, 137, 131, 143, 226, 156, 130, 134, 210, 233, 134, 207, 244, 196,
                238, 222, 213, 201, 219, 205, 221, 201, 199, 193, 213, 249, 195, 218, 221, 209,
                227, 255, 241, 217, 235, 253, 239, 232, 236, 247, 193, 232, 244, 215, 246, 224,
                233, 232, 237, 235, 251, 215, 236, 252, 249, 246, 252, 231, 255, 249, 180, 87,
                90, 168, 200, 198, 206, 207, 46, 93, 164, 195, 207, 193, 198, 172, 167, 197,
                56, 75, 187, 191, 222, 61, 76, 187, 185, 249, 250, 220, 219, 218, 217, 216,
                231, 230, 229, 228, 227, 226, 225, 237, 142, 166, 182, 164, 170, 231, 191, 245,
                167, 251, 245, 244, 243, 242, 241, 240, 255, 254, 253, 252, 251, 250, 222, 223,
                7, 21, 109, 81, 77, 74, 92, 89, 75, 76, 78, 1, 114, 94, 84, 64,
                0, 27, 50, 51, 19, 1, 28, 112, 87, 64, 67, 80, 81, 82, 14, 21,
                39, 53, 40, 93, 111, 125, 107, 104, 118, 80, 105, 117, 99, 61, 36, 126,
                42, 102, 18, 19, 51, 33, 60, 78, 125, 102, 98, 114, 115, 45, 52, 56,
                84, 75, 59, 29, 15, 12, 7, 57, 16, 2, 3, 4, 92, 71, 110, 72,
                68, 91, 60, 24, 10, 30, 70, 119, 57, 22, 9, 81, 13, 71, 9, 89,
                106, 29, 41, 37, 59, 42, 108, 54, 115, 62, 74, 30, 8, 62, 61, 8,
                23, 63, 60, 6, 22, 23, 49, 48, 33, 32, 54, 55, 48, 121, 123, 9,
                207, 197, 133, 238, 236, 203, 201, 128, 230, 230, 150, 150, 231, 149, 229, 231,
                130, 141, 149, 136, 252, 143, 249, 144, 134, 138, 129, 244, 155, 246, 135, 140,
                206, 166, 190, 190, 204, 203, 205, 188, 176, 192, 193, 199, 192, 181, 231, 234,
                239, 233, 249, 254, 251, 204, 253, 241, 230, 207, 227, 186, 213, 248, 225, 251,
                158, 162, 156, 140, 131, 180, 177, 153, 135, 155, 148, 191, 189, 134, 201, 159,
                187, 214, 162, 201, 211, 198, 160, 214, 221, 174, 218, 204, 141, 199, 216, 198,
                183, 239, 171, 160, 190, 167, 169, 191, 150, 166, 184, 181, 146, 175, 161, 229,
                185, 178, 168, 177, 187, 173, 136, 184, 170, 167, 240, 184, 184, 167, 161, 161,
                10, 91, 73, 91, 79, 66, 73, 89, 71, 81, 0, 72, 85, 7, 74, 74,
                78, 27, 90, 88, 77, 90, 10, 9, 18, 86, 94, 82, 89, 83, 81, 81,
                121, 106, 100, 125, 71, 124, 95, 104, 110, 102, 99, 117, 99, 99, 83, 119,
                123, 107, 104, 124, 122, 73, 125, 113, 103, 118, 89, 98, 87, 116, 96, 124,
                28, 14, 59, 12, 2, 10, 15, 25, 3, 1, 12, 4, 47, 19, 1, 8,
                9
            };
            // Restores the bytes in place; running this loop a second time would apply the XOR
            // again and turn the table back into its stored form, so it belongs only in the static
            // constructor.
            for (int index = 0; index < EncodedBytes.Length; index++)
            {
                // XOR with both the position and 170 is its own inverse, so the stored byte equals
                // the plain byte XOR the same two values. The int result is truncated to a byte,
                // so only the low eight bits of the index matter: at position 300 the effective
                // mask is 44 XOR 170, which is 134.
                EncodedBytes[index] = (byte)((EncodedBytes[index] ^ index) ^ 170);
            }
        }
    }
}
