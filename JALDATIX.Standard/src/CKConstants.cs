namespace JALDATIX.Standard
{
  /// <summary>
  /// Names shown for the device drivers, and shared patterns.
  /// </summary>
  public static class CKConstants
  {
    /// <summary>The driver of the probe adapter's USB connection.</summary>
    public const string CKName = "Probe adapter USB";

    /// <summary>The driver of the hand cameras.</summary>
    public const string UEyeName = "uEye";

    /// <summary>Matches runs of white space, e.g. to strip them from a date pattern.</summary>
    public static readonly System.Text.RegularExpressions.Regex REGEX_REPLACE_WHITESPACE = new System.Text.RegularExpressions.Regex(@"\s+");
  }
}
