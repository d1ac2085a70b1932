namespace JALDATIX.Standard
{
  /// <summary>
  /// Names shown for the device drivers.
  /// </summary>
  public static class CKConstants
  {
    /// <summary>The driver of the probe adapter's USB connection.</summary>
    public const string CKName = "Probe adapter USB";

    /// <summary>The driver of the hand cameras.</summary>
    public const string UEyeName = "uEye";
  }
}
