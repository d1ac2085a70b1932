using System;
using System.Collections.Generic;
using System.Linq;

namespace JALDATIX.Standard.Helpers
{
  public static class EnumHelper
  {
    /// <summary>
    /// Returns every defined value of the enum once, in ascending order of the underlying value
    /// (members that share a value, i.e. aliases, come back once).
    /// </summary>
    public static IEnumerable<T> GetAllValues<T>() where T : struct, Enum
    {
      return Enum.GetValues(typeof(T)).Cast<T>().Distinct().ToArray();
    }

    /// <summary>
    /// Returns one defined value of the enum, each with the same chance. A null
    /// <paramref name="rnd"/> uses a randomly seeded one.
    /// </summary>
    public static T GetRandom<T>(Random rnd = null) where T : struct, Enum
    {
      return GetAllValues<T>().Random(rnd);
    }

    /// <summary>
    /// Returns between <paramref name="minCount"/> and <paramref name="maxCount"/> (both inclusive)
    /// different values of the enum, in ascending order. The count is capped at the number of
    /// defined values; bounds given the wrong way round are swapped, negative ones count as 0.
    /// </summary>
    public static IEnumerable<T> CreateRandomList<T>(int minCount, int maxCount, Random rnd = null) where T : struct, Enum
    {
      rnd ??= RandomHelper.WithRandomSeed();
      List<T> values = GetAllValues<T>().ToList();

      int low = Math.Min(Math.Max(0, Math.Min(minCount, maxCount)), values.Count);
      int high = Math.Min(Math.Max(0, Math.Max(minCount, maxCount)), values.Count);
      int count = rnd.Next(low, high + 1);

      // Partial Fisher-Yates shuffle: the first `count` slots end up with distinct random values.
      for (int i = 0; i < count; i++)
      {
        int j = rnd.Next(i, values.Count);
        (values[i], values[j]) = (values[j], values[i]);
      }

      return values.Take(count).OrderBy(value => value).ToArray();
    }

    /// <summary>
    /// Returns a random run of consecutive enum values (at least one, at most all of them) in
    /// ascending order, e.g. AgeGroup30to39..AgeGroup50to59.
    /// </summary>
    public static IEnumerable<T> CreateRandomRange<T>(Random rnd = null) where T : struct, Enum
    {
      return GetAllValues<T>().ToRandomRange(rnd);
    }

    /// <summary>
    /// Returns the defined values from <paramref name="min"/> to <paramref name="max"/>, both
    /// inclusive, in ascending order; bounds given the wrong way round are swapped.
    /// </summary>
    public static IEnumerable<T> GetRangeByMinMax<T>(T min, T max) where T : struct, Enum
    {
      Comparer<T> comparer = Comparer<T>.Default;
      if (comparer.Compare(min, max) > 0)
      {
        (min, max) = (max, min);
      }

      return GetAllValues<T>().Where(value => comparer.Compare(value, min) >= 0 && comparer.Compare(value, max) <= 0).ToArray();
    }
  }
}
