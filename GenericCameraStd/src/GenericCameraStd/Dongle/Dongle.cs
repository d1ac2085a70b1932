/*
 * Checks for the hardware key by calling TDReadActiveCode in the native TDXMW32.DLL, and on
 * success keeps the code it returned in ActiveCode.
 */
using System;
using System.Runtime.InteropServices;

namespace GenericCameraStd.Dongle
{
    /// <summary>
    /// 設定Key
    /// </summary>
    public class Dongle
    {
        private const UInt32 DONGLE_OK = 0xFFFFFF00;    // Dongle eindeutig vorhanden
        private const UInt32 DONGLE_NO = 0xFFFFFF03;    // Kein Dongle vorhanden oder Dongle nicht korrekt angeschlossen
        private uint activeCodeDongle = 0x00000000;
        private UInt32 ActiveCode = 0;

        /// <summary>
        /// The native call gets the seed by value, writes the active code through the ref argument
        /// and returns a status word.
        /// </summary>
        [DllImport("TDXMW32.DLL", EntryPoint = "TDReadActiveCode")]
        static extern UInt32 TDReadActiveCode_Instant(UInt32 dwSeed, ref UInt32 pwActiveCode);

        public bool btnReadActiveCode_Click(uint ActiveCodeDongle)
        {
            Boolean bDongleFound;
            UInt32 dongleError;
            UInt32 readActiveCode = 0;

            // Schlüssel auf Existenz überprüfen ////////////////////////////.
            dongleError = TDReadActiveCode_Instant(this.activeCodeDongle, ref readActiveCode);
            // Any status other than DONGLE_OK, including DONGLE_NO, counts as no key found and
            // leaves ActiveCode unchanged.
            if (dongleError == DONGLE_OK)
            {
                ActiveCode = readActiveCode;
                bDongleFound = true;
            }
            else
            {
                bDongleFound = false;
            }

            return bDongleFound;
        }
    }
}
