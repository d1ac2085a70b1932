using System.Collections.Generic;

namespace JALDATIX.Standard.Extensions
{
  public static class DeepCopyByExpressionTrees
  {
    /// <summary>
    /// The older name of <see cref="DeepCopyExtensions.DeepCopy{T}(T)"/>: copies the whole object
    /// graph of <paramref name="original"/>. <paramref name="copiedReferencesDict"/> maps
    /// originals already copied to their copies (keys compared by reference) and is reused and
    /// filled; null starts an empty one.
    /// </summary>
    public static T DeepCopy<T>(T original, Dictionary<object, object> copiedReferencesDict)
    {
      return DeepCopyExtensions.DeepCopy(original, copiedReferencesDict);
    }
  }
}
