/*
 * Computes a table-driven CRC-16 over a byte array with the reflected polynomial 0xA001, a zero
 * starting value and no final XOR. The static constructor fills the 256-entry lookup table before
 * the first call can use it.
 */
using System;

namespace Hardware
{
    internal static class Crc16Calculator
    {
        const UInt16 polynomial = 0xA001;
        static readonly UInt16[] table = new UInt16[256];
        public static ushort ComputeCrc16(byte[] bytes)
        {
            ushort crc = 0;
            for (int i = 0; i < bytes.Length; ++i)
            {
                byte index = (byte)(crc ^ bytes[i]);
                // The low eight bits of the running value are XORed with each byte to pick a table
                // entry. An empty array leaves the loop unused and returns 0.
                crc = (ushort)((crc >> 8) ^ table[index]);
            }
            return crc;
        }

        static Crc16Calculator()
        {
            ushort value;
            ushort temp;
            for (ushort i = 0; i < table.Length; ++i)
            {
                value = 0;
                temp = i;
                for (byte j = 0; j < 8; ++j)
                {
                    if (((value ^ temp) & 0x0001) != 0)
                    {
                        value = (ushort)((value >> 1) ^ polynomial);
                    }
                    else
                    {
                        value >>= 1;
                    }
                    temp >>= 1;
                }
                table[i] = value;
            }
        }
    }
}
