using System;

namespace JALDATIX.Nhibernate.Generators
{
    public static class GuidCombGenerator
    {
        /// <summary>
        /// Days are counted from 1900-01-01 so that the time part sorts the way SQL Server sorts
        /// uniqueidentifier values.
        /// </summary>
        private static readonly long BaseDateTicks = new DateTime(1900, 1, 1).Ticks;

        public static Guid Generate()
        {
            byte[] guidArray = Guid.NewGuid().ToByteArray();

            DateTime now = DateTime.UtcNow;

            // Get the days and milliseconds which will be used to build the byte string
            TimeSpan days = new TimeSpan(now.Ticks - BaseDateTicks);
            TimeSpan timeOfDay = now.TimeOfDay;

            // Convert to a byte array
            byte[] daysArray = BitConverter.GetBytes(days.Days);
            // Milliseconds since midnight; the largest value, 86,399,999, fits in the four bytes
            // copied below.
            byte[] timeArray = BitConverter.GetBytes((long)timeOfDay.TotalMilliseconds);

            // Reverse the bytes to match SQL Servers ordering
            Array.Reverse(daysArray);
            // BitConverter gives little-endian bytes, so reversing them puts the most significant
            // byte first.
            Array.Reverse(timeArray);

            // Copy the bytes into the guid
            Array.Copy(daysArray, daysArray.Length - 2, guidArray, guidArray.Length - 6, 2);
            Array.Copy(timeArray, timeArray.Length - 4, guidArray, guidArray.Length - 4, 4);

            return new Guid(guidArray);
        }
    }
}
