/*
 * Holds a byte table that the static constructor transforms in place once, and accessors that turn
 * fixed slices of it into UTF-8 strings on first request and cache them by slot. The file also
 * declares the contract for building an NHibernate session factory and exposing its configuration,
 * a message constant for unsupported async calls, and the possible outcomes of comparing a local
 * database version with the software's version.
 */
using System.Runtime.InteropServices;
using NHibernate;
using NHibernate.Cfg;
namespace JALDATIX.Nhibernate.Internal {
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	internal class EncodedStrings {
		/// <summary>
		/// Reads length bytes from Data starting at offset, decodes them as UTF-8, and stores the
		/// result in Cache[index] so that later calls to the same accessor return the stored
		/// string. It relies on the static constructor having already transformed Data.
		/// </summary>
		private static string Decode(int index, int offset, int length) {
			string text = System.Text.Encoding.UTF8.GetString(EncodedStrings.Data, offset, length);
			EncodedStrings.Cache[index] = text;
			return text;
		}
		/// <summary>
		/// Every accessor follows this pattern: if Cache[n] is non-null it is returned, otherwise
		/// Decode fills slot n. The slices run back to back, with each offset equal to the previous
		/// offset plus the previous length. For example, String0 reads bytes 0 to 89, so String1
		/// starts at 90 and reads 98 bytes, up to 187.
		/// </summary>
		public static string String0() {
			return EncodedStrings.Cache[0] ?? EncodedStrings.Decode(0, 0, 90);
		}
		public static string String1() {
			return EncodedStrings.Cache[1] ?? EncodedStrings.Decode(1, 90, 98);
		}
		public static string String2() {
			return EncodedStrings.Cache[2] ?? EncodedStrings.Decode(2, 188, 26);
		}
		public static string String3() {
			return EncodedStrings.Cache[3] ?? EncodedStrings.Decode(3, 214, 37);
		}
		public static string String4() {
			return EncodedStrings.Cache[4] ?? EncodedStrings.Decode(4, 251, 41);
		}
		public static string String5() {
			return EncodedStrings.Cache[5] ?? EncodedStrings.Decode(5, 292, 2);
		}
		public static string String6() {
			return EncodedStrings.Cache[6] ?? EncodedStrings.Decode(6, 294, 32);
		}
		public static string String7() {
			return EncodedStrings.Cache[7] ?? EncodedStrings.Decode(7, 326, 1);
		}
		public static string String8() {
			return EncodedStrings.Cache[8] ?? EncodedStrings.Decode(8, 327, 3);
		}
		public static string String9() {
			return EncodedStrings.Cache[9] ?? EncodedStrings.Decode(9, 330, 1);
		}
		public static string String10() {
			return EncodedStrings.Cache[10] ?? EncodedStrings.Decode(10, 331, 2);
		}
		public static string String11() {
			return EncodedStrings.Cache[11] ?? EncodedStrings.Decode(11, 333, 1);
		}
		public static string String12() {
			return EncodedStrings.Cache[12] ?? EncodedStrings.Decode(12, 334, 1);
		}
		public static string String13() {
			return EncodedStrings.Cache[13] ?? EncodedStrings.Decode(13, 335, 1);
		}
		public static string String14() {
			// With a length of 0, this slice has the same offset, 336, as String15, so the two do
			// not overlap.
			return EncodedStrings.Cache[14] ?? EncodedStrings.Decode(14, 336, 0);
		}
		public static string String15() {
			return EncodedStrings.Cache[15] ?? EncodedStrings.Decode(15, 336, 28);
		}
		public static string String16() {
			// This is the longest slice, 337 bytes from offset 364, which ends just before
			// String17's offset of 701.
			return EncodedStrings.Cache[16] ?? EncodedStrings.Decode(16, 364, 337);
		}
		public static string String17() {
			return EncodedStrings.Cache[17] ?? EncodedStrings.Decode(17, 701, 12);
		}
		public static string String18() {
			return EncodedStrings.Cache[18] ?? EncodedStrings.Decode(18, 713, 3);
		}
		public static string String19() {
			return EncodedStrings.Cache[19] ?? EncodedStrings.Decode(19, 716, 3);
		}
		public static string String20() {
			return EncodedStrings.Cache[20] ?? EncodedStrings.Decode(20, 719, 7);
		}
		/// <summary>
		/// The runtime runs this before the first access to any static member, so Data is already
		/// transformed when any accessor calls Decode.
		/// </summary>
		static EncodedStrings() {
			EncodedStrings.Cache = new string[21];
			EncodedStrings.Data = new byte[]{238, 202, 220, 200, 204, 206, 223, 200, 130, 192, 193, 207, 200, 200, 208, 133, 216, 222, 152, 218, 204, 218, 221, 201, 215, 215, 144, 222, 196, 151, 213, 214, 233, 238, 251, 250, 235, 235, 173, 135, 210, 239, 229, 224, 245, 226, 164, 232, 251, 240, 253, 185, 237, 234, 238, 248, 178, 234, 255, 228, 228, 183, 219, 229, 143, 153, 137, 157, 135, 129, 139, 205, 177, 154, 147, 149, 131, 138, 196, 140, 137, 219, 141, 137, 154, 158, 136, 152, 150, 221, 164, 153, 147, 215, 152, 154, 169, 170, 164, 233, 170, 174, 184, 172, 160, 162, 179, 164, 230, 177, 161, 183, 169, 178, 183, 183, 254, 182, 175, 253, 188, 182, 167, 180, 164, 247, 160, 189, 75, 69, 8, 93, 70, 74, 12, 78, 87, 81, 82, 68, 72, 83, 72, 92, 26, 88, 87, 84, 78, 94, 72, 84, 80, 95, 85, 17, 89, 89, 81, 27, 0, 91, 100, 108, 111, 124, 105, 45, 119, 115, 100, 96, 114, 98, 36, 113, 114, 126, 56, 106, 113, 121, 104, 106, 115, 97, 117, 63, 90, 120, 119, 116, 6, 75, 12, 8, 26, 14, 14, 12, 17, 6, 64, 23, 3, 21, 23, 12, 21, 21, 88, 16, 13, 95, 80, 93, 6, 27, 21, 81, 21, 24, 25, 5, 43, 63, 33, 43, 34, 42, 108, 41, 35, 55, 33, 35, 39, 52, 33, 101, 44, 62, 42, 42, 55, 48, 50, 125, 59, 32, 112, 127, 92, 7, 56, 48, 203, 216, 205, 137, 205, 192, 194, 217, 195, 192, 212, 129, 223, 200, 209, 215, 154, 200, 221, 203, 200, 214, 223, 216, 146, 220, 194, 145, 197, 194, 196, 197, 229, 249, 252, 168, 160, 191, 201, 255, 240, 236, 242, 161, 225, 226, 234, 224, 232, 250, 236, 240, 240, 248, 188, 249, 243, 231, 241, 243, 247, 228, 241, 181, 153, 136, 128, 140, 131, 142, 148, 171, 169, 188, 191, 168, 130, 201, 198, 133, 153, 148, 150, 151, 155, 156, 136, 148, 157, 157, 222, 146, 153, 153, 154, 144, 169, 191, 161, 166, 160, 144, 191, 185, 176, 170, 174, 166, 149, 162, 182, 179, 191, 169, 229, 181, 177, 188, 189, 177, 186, 188, 163, 165, 237, 218, 222, 245, 10, 11, 8, 9, 14, 15, 12, 13, 2, 3, 0, 1, 6, 7, 4, 5, 26, 27, 24, 25, 30, 31, 28, 29, 18, 19, 16, 17, 22, 23, 20, 21, 42, 43, 40, 41, 46, 47, 44, 45, 34, 35, 32, 33, 38, 39, 36, 37, 58, 59, 56, 57, 62, 63, 60, 61, 50, 51, 48, 49, 54, 55, 52, 70, 15, 25, 30, 12, 28, 59, 21, 29, 7, 94, 81, 90, 107, 109, 68, 69, 90, 91, 88, 89, 94, 95, 92, 93, 82, 83, 80, 81, 86, 87, 84, 85, 106, 107, 104, 105, 110, 111, 108, 109, 98, 99, 96, 97, 102, 103, 100, 101, 122, 123, 120, 121, 126, 127, 124, 125, 114, 115, 112, 113, 118, 119, 116, 117, 138, 139, 136, 137, 142, 143, 140, 141, 130, 131, 128, 129, 134, 135, 224, 196, 206, 218, 218, 216, 205, 218, 129, 198, 130, 206, 139, 188, 188, 151, 148, 149, 170, 171, 168, 169, 174, 175, 172, 173, 162, 163, 160, 161, 166, 167, 164, 165, 186, 187, 184, 185, 190, 191, 188, 189, 178, 179, 176, 177, 182, 183, 180, 181, 202, 203, 200, 201, 206, 207, 204, 205, 194, 195, 192, 193, 198, 199, 196, 197, 218, 219, 216, 217, 222, 223, 220, 221, 210, 211, 208, 209, 214, 162, 135, 144, 184, 246, 155, 144, 157, 139, 142, 140, 249, 206, 202, 225, 230, 231, 228, 229, 250, 251, 248, 249, 254, 255, 252, 253, 242, 243, 240, 241, 246, 247, 244, 245, 10, 11, 8, 9, 14, 15, 12, 13, 2, 3, 0, 1, 6, 7, 4, 5, 26, 27, 24, 25, 30, 31, 28, 29, 18, 19, 16, 17, 22, 23, 20, 21, 42, 43, 40, 41, 46, 47, 44, 45, 34, 35, 32, 81, 103, 116, 119, 114, 117, 105, 124, 36, 115, 126, 111, 105, 119, 97, 123, 116, 111, 83, 117, 97, 11, 41, 9, 26, 11, 65, 42, 41, 32, 82, 80, 81, 34, 19, 11, 58, 1, 75, 5, 2, 79, 2};
			// Each byte is XORed with its own position and with 170. Because the position is part
			// of the mix, equal stored bytes at different positions give different results.
			// Running the loop a second time would restore the stored table, so it must run
			// exactly once.
			for (int i = 0; i < EncodedStrings.Data.Length; i++) {
				EncodedStrings.Data[i] = (byte)(EncodedStrings.Data[i] ^ i ^ 170);
			}
		}
		/// <summary>
		/// After the static constructor runs, this is the transformed table. The offset and length
		/// pairs in the accessors index into it.
		/// </summary>
		internal static byte[] Data;
		/// <summary>
		/// Has 21 slots, one for each accessor index from 0 to 20. A null entry means that slot has
		/// not been decoded yet.
		/// </summary>
		internal static string[] Cache;
	}
}
#nullable enable
namespace JALDATIX.Nhibernate.Configurations {
    /// <summary>
    /// Gives callers the built session factory and the underlying NHibernate Configuration, so that
    /// a session factory can be created and settings can be read or adjusted before or alongside
    /// it.
    /// </summary>
    public interface INhibernateConfigurator {
        /// <summary>
        /// 生成会话工厂
        /// </summary>
        /// <returns></returns>
        ISessionFactory GetSessionFactory();

        /// <summary>
        /// 得到原始配置
        /// </summary>
        /// <returns></returns>
        Configuration GetConfiguration();
    }
}
namespace JALDATIX.Nhibernate.Internal {
    /// <summary>
    /// Holds a fixed English message for callers that use async methods on .NET or NHibernate
    /// versions where only the sync methods are supported.
    /// </summary>
    internal static class Messages {
        public const string AsyncNotSupported =
            "Async methods are supported only for .NET 4.6.1+ (NHibernate 5+). For lower .NET and NHibernate versions, please use sync method instead.";
    }
}
namespace JALDATIX.Nhibernate.Enums {
    /// <summary>
    /// The member comments compare a local timestamp with the software's timestamp. When the local
    /// one is older, the value also depends on whether the update mode is automatic.
    /// </summary>
    public enum DatabaseVersionResult {
        Identical, //---> dbVersionLocalTime==dbVersionSoftTime
        LocalVersionOldUpdateAuto, //--> dbVersionLocalTime<dbVersionSoftTime&&UpdateMode==UpdateDB.AUTO
        LocalVersionOldUpdateManual, //--> dbVersionLocalTime<dbVersionSoftTime&&UpdateMode!=UpdateDB.AUTO
        SoftwareVersionOld, //---> dbVersionLocalTime>dbVersionSoftTime
        /// <summary>
        /// Covers outcomes that none of the three timestamp comparisons describes.
        /// </summary>
        Error,
    }
}
