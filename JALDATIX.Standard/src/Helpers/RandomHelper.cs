/*
 * Creates a Random seeded from a new Guid's hash code.
 */
using System;

namespace JALDATIX.Standard.Helpers
{
  public static class RandomHelper
  {
    public static Random WithRandomSeed()
    {
      return new Random(Guid.NewGuid().GetHashCode());
    }
  }
}
