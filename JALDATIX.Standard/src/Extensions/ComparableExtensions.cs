using System;
using System.Globalization;

namespace JALDATIX.Standard.Extensions
{
  public static class ComparableExtensions
  {
    /// <summary>
    /// Clamps the current value with the lower limit or the upper limit value.
    /// </summary>
    /// <typeparam name="T">the type</typeparam>
    /// <param name="value">this value</param>
    /// <param name="min">the lower limit, value below that limit will be replaced with the lower limit</param>
    /// <param name="max">the upper limit, value above that limit will be replaced with the upper limit</param>
    /// <returns>the clamped value</returns>
    /// https://stackoverflow.com/questions/3176602/how-to-force-a-number-to-be-in-a-range-in-c/3176663
    public static T Clamp<T>(this T value, T min, T max) where T : IComparable<T>
    {
      // min greater than max throws before value is checked. Equal bounds are allowed and return
      // that bound.
      if (min.CompareTo(max) > 0)
      {
        // Invariant culture keeps the message the same in every locale, for example 1.5 rather
        // than 1,5.
        string minAsString = Convert.ToString(min, CultureInfo.InvariantCulture);
        string maxAsString = Convert.ToString(max, CultureInfo.InvariantCulture);
        throw new ArgumentOutOfRangeException("min", "The argument min (" + minAsString
                                                           + ") must not be greater than the argument max (" + maxAsString + ").");
      }
      else if (value.CompareTo(min) < 0)
        return min;
      else if (value.CompareTo(max) > 0)
        return max;
      else
        return value;
    }
  }
}
