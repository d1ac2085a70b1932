using System;
using System.Collections.Generic;
using System.Linq;

namespace JALDATIX.Standard.Helpers
{
  public static class EnumerableHelper
  {
    /// <summary>
    /// True when both sequences hold the same elements the same number of times, in any order
    /// (elements compared with their Equals). Two null sequences are equal; null and a sequence
    /// (even an empty one) are not. Works as an extension and as a static call.
    /// </summary>
    public static bool CheckIfEqualContent<T>(this IEnumerable<T> first, IEnumerable<T> second)
    {
      if (ReferenceEquals(first, second))
      {
        return true;
      }

      if (first == null || second == null)
      {
        return false;
      }

      // Matching by Equals alone, not by hash, so element types that override Equals without
      // GetHashCode compare correctly too; the settings lists this serves are short.
      List<T> unmatched = second.ToList();
      EqualityComparer<T> comparer = EqualityComparer<T>.Default;
      foreach (T item in first)
      {
        int index = unmatched.FindIndex(candidate => comparer.Equals(item, candidate));
        if (index < 0)
        {
          return false;
        }

        unmatched.RemoveAt(index);
      }

      return unmatched.Count == 0;
    }

    /// <summary>
    /// Returns one element of the sequence, each with the same chance. A null
    /// <paramref name="rnd"/> uses a randomly seeded one; an empty sequence throws.
    /// </summary>
    public static T Random<T>(this IEnumerable<T> source, Random rnd = null)
    {
      IList<T> items = source as IList<T> ?? source.ToList();
      if (items.Count == 0)
      {
        throw new InvalidOperationException("The sequence contains no elements.");
      }

      rnd ??= RandomHelper.WithRandomSeed();
      return items[rnd.Next(items.Count)];
    }

    /// <summary>
    /// Returns a random run of consecutive elements in their original order: at least one element
    /// of a non-empty sequence, at most all of them. An empty sequence gives an empty one.
    /// </summary>
    public static IEnumerable<T> ToRandomRange<T>(this IEnumerable<T> source, Random rnd = null)
    {
      List<T> items = source.ToList();
      if (items.Count == 0)
      {
        return items;
      }

      rnd ??= RandomHelper.WithRandomSeed();
      int a = rnd.Next(items.Count);
      int b = rnd.Next(items.Count);
      int start = Math.Min(a, b);
      return items.GetRange(start, Math.Max(a, b) - start + 1);
    }

    /// <summary>
    /// Keeps the first element for each key, in the order of the source (net48 has no
    /// Enumerable.DistinctBy). Keys are compared with their Equals; evaluation is deferred.
    /// </summary>
    public static IEnumerable<TSource> DistinctBy<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector)
    {
      if (source == null)
      {
        throw new ArgumentNullException(nameof(source));
      }

      if (keySelector == null)
      {
        throw new ArgumentNullException(nameof(keySelector));
      }

      return Iterate();

      IEnumerable<TSource> Iterate()
      {
        var seen = new HashSet<TKey>();
        foreach (TSource item in source)
        {
          if (seen.Add(keySelector(item)))
          {
            yield return item;
          }
        }
      }
    }
  }
}
