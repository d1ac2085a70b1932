/*
 * Holds 50 strings packed into one UTF-8 byte array that is masked at rest and unmasked once, in
 * the static constructor, before any getter can read it. Each GetN passes a fixed index, byte
 * offset and length to Decode, which turns that slice into a string and stores it in cache, so
 * later calls for the same index return the stored string. The slices sit back to back: each
 * offset equals the previous offset plus the previous length, running from 0 up to byte 1033.
 */
using System.Runtime.InteropServices;
using System.Reflection.Emit;
using System.Runtime.CompilerServices;
using System.Text;

namespace GenericCameraStd.Strings
{
	/// <summary>
	/// All members are static, so data and cache are shared by every caller.
	/// </summary>
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	internal class StringTable
	{
		/// <summary>
		/// After the static constructor runs, holds the unmasked UTF-8 bytes of all 50 strings;
		/// Decode only reads slices of it.
		/// </summary>
		internal static byte[] data;
		/// <summary>
		/// One slot per getter, indices 0 to 49; a null slot means that string has not been decoded
		/// yet, so adding a getter also needs the array size in the static constructor raised.
		/// </summary>
		internal static string[] cache;
		/// <summary>
		/// Decodes length bytes from offset, which may give fewer characters when UTF-8 sequences
		/// are multi-byte, and writes the result into cache[index] before returning it. Because the
		/// result is never null, a getter's ?? fallback runs once per slot in single-threaded use;
		/// two threads arriving together each decode and store an equal string, and the later write
		/// stays.
		/// </summary>
		private static string Decode(int index, int offset, int length) { string value = System.Text.Encoding.UTF8.GetString(data, offset, length); cache[index] = value; return value; }
		/// <summary>
		/// Example: on the first call cache[0] is null, so Decode(0, 0, 8) reads bytes 0 to 7; the
		/// next call finds cache[0] set and skips decoding.
		/// </summary>
		public static string Get0() { return cache[0] ?? Decode(0, 0, 8); }
		/// <summary>
		/// Offset 8 is Get0's offset 0 plus its length 8; every later offset is derived the same
		/// way.
		/// </summary>
		public static string Get1() { return cache[1] ?? Decode(1, 8, 10); }
		public static string Get2() { return cache[2] ?? Decode(2, 18, 15); }
		public static string Get3() { return cache[3] ?? Decode(3, 33, 25); }
		public static string Get4() { return cache[4] ?? Decode(4, 58, 11); }
		public static string Get5() { return cache[5] ?? Decode(5, 69, 20); }
		public static string Get6() { return cache[6] ?? Decode(6, 89, 20); }
		public static string Get7() { return cache[7] ?? Decode(7, 109, 21); }
		public static string Get8() { return cache[8] ?? Decode(8, 130, 11); }
		public static string Get9() { return cache[9] ?? Decode(9, 141, 20); }
		public static string Get10() { return cache[10] ?? Decode(10, 161, 20); }
		public static string Get11() { return cache[11] ?? Decode(11, 181, 21); }
		public static string Get12() { return cache[12] ?? Decode(12, 202, 12); }
		public static string Get13() { return cache[13] ?? Decode(13, 214, 22); }
		public static string Get14() { return cache[14] ?? Decode(14, 236, 16); }
		public static string Get15() { return cache[15] ?? Decode(15, 252, 25); }
		public static string Get16() { return cache[16] ?? Decode(16, 277, 25); }
		public static string Get17() { return cache[17] ?? Decode(17, 302, 26); }
		public static string Get18() { return cache[18] ?? Decode(18, 328, 29); }
		public static string Get19() { return cache[19] ?? Decode(19, 357, 39); }
		public static string Get20() { return cache[20] ?? Decode(20, 396, 16); }
		public static string Get21() { return cache[21] ?? Decode(21, 412, 26); }
		public static string Get22() { return cache[22] ?? Decode(22, 438, 29); }
		public static string Get23() { return cache[23] ?? Decode(23, 467, 39); }
		public static string Get24() { return cache[24] ?? Decode(24, 506, 20); }
		public static string Get25() { return cache[25] ?? Decode(25, 526, 10); }
		public static string Get26() { return cache[26] ?? Decode(26, 536, 23); }
		public static string Get27() { return cache[27] ?? Decode(27, 559, 33); }
		/// <summary>
		/// Shortest slice, 3 bytes at 592 to 594; the next getter starts at 595.
		/// </summary>
		public static string Get28() { return cache[28] ?? Decode(28, 592, 3); }
		public static string Get29() { return cache[29] ?? Decode(29, 595, 12); }
		public static string Get30() { return cache[30] ?? Decode(30, 607, 12); }
		public static string Get31() { return cache[31] ?? Decode(31, 619, 13); }
		public static string Get32() { return cache[32] ?? Decode(32, 632, 7); }
		public static string Get33() { return cache[33] ?? Decode(33, 639, 22); }
		public static string Get34() { return cache[34] ?? Decode(34, 661, 22); }
		public static string Get35() { return cache[35] ?? Decode(35, 683, 32); }
		public static string Get36() { return cache[36] ?? Decode(36, 715, 17); }
		public static string Get37() { return cache[37] ?? Decode(37, 732, 18); }
		public static string Get38() { return cache[38] ?? Decode(38, 750, 22); }
		public static string Get39() { return cache[39] ?? Decode(39, 772, 22); }
		public static string Get40() { return cache[40] ?? Decode(40, 794, 32); }
		public static string Get41() { return cache[41] ?? Decode(41, 826, 34); }
		public static string Get42() { return cache[42] ?? Decode(42, 860, 24); }
		public static string Get43() { return cache[43] ?? Decode(43, 884, 20); }
		public static string Get44() { return cache[44] ?? Decode(44, 904, 10); }
		public static string Get45() { return cache[45] ?? Decode(45, 914, 13); }
		public static string Get46() { return cache[46] ?? Decode(46, 927, 13); }
		public static string Get47() { return cache[47] ?? Decode(47, 940, 31); }
		public static string Get48() { return cache[48] ?? Decode(48, 971, 32); }
		/// <summary>
		/// Last slice covers bytes 1003 to 1032, so data must hold at least 1033 bytes or GetString
		/// throws ArgumentOutOfRangeException.
		/// </summary>
		public static string Get49() { return cache[49] ?? Decode(49, 1003, 30); }
		/// <summary>
		/// Runs once, before the first access to any static member, so cache exists and data is
		/// unmasked before any getter or Decode touches them.
		/// </summary>
		static StringTable()
		{
			// Sized 50 to match the indices used by Get0 to Get49.
			cache = new string[50];
			data = new byte[]{227, 216, 231, 217, 203, 193, 201, 201, 227, 192, 212, 200, 208, 194, 233, 202, 222, 222, 249, 204, 202, 208, 240, 216, 220, 192, 213, 240, 210, 221, 193, 198, 254, 202, 253, 253, 225, 195, 233, 227, 241, 230, 193, 229, 236, 242, 247, 241, 197, 200, 237, 233, 238, 240, 238, 233, 247, 247, 220, 244, 248, 228, 241, 212, 142, 129, 157, 154, 154, 163, 137, 131, 145, 134, 161, 133, 140, 146, 151, 145, 165, 182, 145, 151, 168, 158, 144, 136, 151, 191, 149, 159, 133, 146, 181, 145, 160, 190, 187, 189, 145, 130, 173, 181, 148, 162, 172, 180, 163, 139, 161, 171, 169, 190, 153, 189, 180, 170, 175, 169, 141, 128, 165, 161, 166, 184, 166, 161, 79, 79, 109, 81, 94, 64, 95, 88, 80, 70, 127, 76, 85, 98, 92, 85, 85, 72, 77, 75, 91, 96, 81, 78, 109, 126, 89, 95, 96, 86, 88, 64, 111, 78, 112, 121, 97, 124, 121, 127, 103, 92, 109, 114, 89, 74, 101, 125, 76, 122, 116, 108, 123, 90, 100, 109, 125, 96, 101, 99, 115, 72, 121, 102, 53, 56, 29, 25, 30, 0, 30, 25, 7, 7, 33, 20, 18, 8, 33, 29, 10, 20, 11, 12, 12, 26, 61, 8, 6, 28, 53, 9, 6, 24, 7, 0, 56, 46, 23, 26, 59, 63, 60, 34, 48, 55, 37, 37, 11, 38, 55, 49, 63, 41, 31, 56, 55, 49, 15, 62, 51, 63, 53, 53, 27, 54, 39, 33, 207, 217, 239, 200, 199, 193, 255, 206, 195, 207, 197, 197, 249, 234, 205, 203, 236, 218, 212, 204, 219, 242, 221, 206, 198, 214, 194, 246, 215, 222, 218, 230, 233, 234, 228, 236, 234, 208, 193, 236, 250, 213, 225, 237, 243, 226, 201, 228, 233, 239, 253, 235, 217, 254, 245, 243, 193, 240, 241, 253, 243, 243, 203, 198, 159, 155, 152, 134, 156, 155, 137, 137, 175, 130, 147, 149, 131, 149, 163, 132, 147, 149, 171, 154, 159, 147, 153, 153, 173, 181, 145, 146, 130, 152, 134, 140, 156, 170, 164, 188, 171, 130, 173, 190, 182, 166, 178, 134, 167, 174, 170, 150, 185, 186, 180, 188, 186, 128, 154, 188, 177, 167, 191, 163, 175, 129, 181, 185, 95, 78, 119, 122, 91, 95, 92, 66, 80, 87, 69, 69, 107, 70, 87, 81, 95, 73, 127, 88, 87, 81, 122, 92, 81, 71, 95, 67, 123, 86, 71, 65, 111, 121, 79, 104, 103, 97, 74, 108, 97, 119, 111, 115, 89, 84, 113, 117, 106, 116, 106, 109, 123, 123, 81, 124, 97, 103, 117, 99, 81, 118, 125, 123, 44, 10, 11, 29, 1, 29, 51, 43, 3, 0, 20, 14, 20, 30, 50, 4, 22, 14, 29, 52, 31, 12, 8, 24, 0, 52, 17, 24, 24, 49, 21, 22, 62, 36, 58, 22, 8, 46, 47, 57, 45, 49, 57, 23, 39, 43, 49, 32, 5, 8, 45, 41, 46, 48, 46, 41, 55, 55, 18, 61, 55, 52, 63, 25, 207, 221, 205, 197, 241, 252, 217, 221, 210, 204, 210, 213, 195, 195, 230, 201, 219, 216, 211, 245, 219, 201, 217, 209, 240, 223, 209, 210, 221, 251, 209, 195, 239, 231, 215, 207, 239, 236, 248, 226, 240, 250, 214, 224, 234, 242, 225, 199, 246, 250, 251, 242, 210, 250, 234, 248, 254, 204, 214, 240, 245, 227, 251, 231, 147, 189, 137, 133, 155, 138, 179, 190, 151, 147, 144, 142, 148, 147, 129, 129, 188, 171, 171, 191, 174, 172, 163, 176, 155, 157, 166, 144, 154, 130, 145, 179, 154, 152, 151, 132, 175, 183, 154, 172, 174, 182, 165, 135, 150, 148, 155, 150, 175, 171, 168, 182, 172, 171, 185, 185, 145, 178, 189, 152, 184, 177, 187, 155, 69, 89, 69, 96, 67, 78, 75, 72, 122, 112, 67, 64, 74, 66, 98, 68, 89, 79, 87, 75, 15, 113, 83, 79, 95, 122, 93, 80, 81, 82, 109, 102, 105, 106, 100, 108, 72, 110, 111, 121, 109, 113, 49, 79, 105, 117, 105, 76, 119, 122, 127, 124, 77, 124, 125, 113, 119, 85, 113, 114, 98, 120, 102, 102, 91, 52, 59, 28, 30, 31, 3, 31, 22, 6, 4, 47, 9, 21, 9, 44, 23, 26, 31, 28, 41, 22, 24, 9, 26, 44, 29, 28, 56, 24, 6, 24, 3, 38, 41, 46, 43, 7, 41, 36, 37, 43, 52, 30, 43, 42, 10, 42, 40, 54, 17, 52, 63, 56, 57, 5, 1, 48, 49, 61, 51, 17, 53, 54, 222, 196, 218, 155, 224, 192, 222, 192, 235, 206, 193, 198, 195, 254, 247, 198, 219, 215, 221, 255, 223, 220, 200, 210, 192, 129, 254, 222, 196, 218, 253, 216, 235, 236, 237, 218, 237, 238, 224, 232, 196, 226, 227, 245, 233, 245, 247, 183, 197, 200, 237, 233, 238, 240, 238, 233, 247, 247, 195, 229, 242, 245, 237, 193, 131, 134, 141, 155, 167, 131, 128, 152, 143, 138, 142, 128, 146, 142, 139, 139, 165, 136, 167, 170, 139, 143, 140, 146, 128, 135, 149, 149, 165, 131, 144, 151, 179, 159, 161, 164, 171, 189, 133, 161, 174, 182, 173, 168, 168, 166, 176, 172, 181, 181, 135, 170, 142, 182, 164, 184, 190, 144, 188, 190, 181, 188, 139, 134, 95, 91, 88, 70, 92, 91, 73, 73, 114, 74, 88, 68, 74, 100, 72, 74, 89, 80, 104, 80, 70, 90, 80, 126, 94, 92, 83, 90, 123, 94, 90, 101, 99, 115, 109, 101, 77, 99, 99, 110, 105, 78, 97, 121, 64, 110, 106, 97, 85, 107, 108, 112, 115, 126, 112, 77, 123, 107, 117, 125, 85, 123, 123, 118, 1, 52, 59, 28, 30, 31, 3, 31, 22, 6, 4, 45, 9, 6, 0, 53, 27, 9, 25, 20, 27, 11, 25, 15, 1, 53, 2, 30, 27, 49, 29, 25, 47, 20, 27, 60, 62, 63, 35, 63, 54, 38, 36, 18, 39, 49, 33, 21, 59, 41, 57, 52, 59, 43, 57, 47, 33, 7, 63, 23, 63, 59, 49, 10, 249, 222, 216, 217, 193, 221, 216, 200, 198};
			// Unmasks in place; the key depends on each byte's position, so bytes cannot be moved
			// or reordered without masking them again.
			for (int i = 0; i < data.Length; i++)
			{
				// Each byte is XORed with its index and with 170, and the cast back to byte keeps
				// only the index's low 8 bits, so the key repeats every 256 bytes. Example: index
				// 300 contributes 300 & 255 = 44, the same as index 44. XOR undoes itself, so
				// running the same step again would restore the masked bytes.
				data[i]=(byte) (data[i] ^ i ^ 170);
			}
		}
	}
}
