/*
 * Small helpers for byte order and for copying data out of unmanaged memory into managed values;
 * the NativeReader methods all build on ReadByteRange, which copies a given number of bytes from a
 * pointer into a new array.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Hardware
{
    
    static class EndianHelper
    {


        /// <summary>
        /// Swaps the four bytes of a 32-bit value, so 0x11223344 becomes 0x44332211.
        /// </summary>
        public static uint ReverseBytes(uint value)
        {
            return (((value & 0x000000FF) << 24) | ((value & 0x0000FF00) << 8) | ((value & 0x00FF0000) >> 8) | ((value & 0xFF000000) >> 24));
        }
    }

    static class NativeReader
    {
        public static byte[] ReadByteRange(IntPtr ptr, int start, int count)
        {
            byte[] data = new byte[count];
            Marshal.Copy(ptr, data, start, count);
            return data;
        }

        public static byte[] ReadBytes(IntPtr ptr, int count)
        {
            return ReadByteRange(ptr, 0, count);
        }

        public static Guid ReadGuid(IntPtr ptr, int count)
        {

            return new Guid(ReadByteRange(ptr, 0, count));
        }

        /// <summary>
        /// Decodes size bytes as UTF-16 and splits the text at NUL characters. Reading ends at the
        /// first empty entry or when no NUL follows, so "A\0B\0\0" yields ["A", "B"] and text after
        /// the last NUL is dropped.
        /// </summary>
        public static string[] ReadMultiString(IntPtr ptr, int size)
        {
            byte[] result = ReadByteRange(ptr, 0, size);
            string s = System.Text.Encoding.Unicode.GetString(result, 0, size);

            List<string> stringList = new List<string>();
            int startIndex = 0;
            int index = s.IndexOf('\0', startIndex);
            while (index > startIndex)
            {
                stringList.Add(s.Substring(startIndex, index - startIndex));
                startIndex = index + 1;

                index = s.IndexOf('\0', startIndex);
            }
            return stringList.ToArray();
        }

        public static DateTime ReadFileTime(IntPtr ptr)
        {
            // The pointer must address a 64-bit Windows file time, which is read as UTC.
            long ts = Marshal.ReadInt64(ptr);
            return DateTime.FromFileTimeUtc(ts);
        }

        public static System.Security.AccessControl.RawSecurityDescriptor ReadSecurityDescriptor(IntPtr ptr, int count)
        {
            return new System.Security.AccessControl.RawSecurityDescriptor(ReadByteRange(ptr, 0, count), 0);
        }
    }
}
