/*
 * Holds a masked byte table that the static constructor unmasks in place. Each getter decodes its
 * own fixed byte range as UTF-8 on first call and caches the result in DecodedStrings.
 */
#pragma warning disable 1591

using System.Text;
using System.Runtime.InteropServices;

namespace StringDecoding
{
    [StructLayout( LayoutKind.Auto, CharSet = CharSet.Auto )]
    internal class StringDecoder
    {
        #region Resource access helper
        internal static byte[] EncodedStrings;
        internal static string[] DecodedStrings;

        /// <summary>
        /// Decodes len bytes starting at pos and stores the result at idx so later calls reuse it.
        /// The callers' ranges sit end to end: 0–47, 47–73 and 73–96.
        /// </summary>
        private static string Lang( int idx, int pos, int len )
        {
            string s = System.Text.UTF8Encoding.UTF8.GetString( EncodedStrings, pos, len );
            DecodedStrings[idx] = s;
            return s;
        }

        #endregion Resource access helper

        public static string GetFirstString() { return DecodedStrings[0] ?? Lang(0, 0, 47); }

        public static string GetSecondString() { return DecodedStrings[1] ?? Lang(1, 47, 26); }

        public static string GetThirdString() { return DecodedStrings[2] ?? Lang(2, 73, 23); }

        static StringDecoder()
        {
            DecodedStrings = new string[3];
            EncodedStrings = new byte[] { 235, 217, 218, 200, 215, 143, 207, 194, 204, 215, 193, 200, 200, 212, 132, 203, 213, 155, 206, 216, 210, 214, 216, 157, 214, 210, 196, 208, 150, 159, 250, 212, 196, 171, 254, 232, 226, 250, 233, 254, 162, 236, 238, 237, 255, 174, 165, 215, 255, 252, 234, 252, 237, 236, 245, 242, 252, 221, 255, 229, 211, 249, 251, 224, 141, 131, 187, 136, 131, 159, 128, 136, 145, 176, 129, 140, 150, 139, 129, 179, 159, 152, 140, 150, 140, 140, 175, 156, 159, 150, 188, 148, 152, 144, 128, 157 };
            for( int i = 0; i < EncodedStrings.Length; i++ )
            {
                // Each byte is XORed with its own index and with 170, so for i = 1 the mask is 1 ^
                // 170 = 171.
                EncodedStrings[i] = (byte)(EncodedStrings[i] ^ i ^ 170);
            }
        }
    }
}
