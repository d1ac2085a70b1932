using System.Globalization;
using System.Threading;

namespace JALDATIX.Standard.Helpers
{
  /// <summary>
  /// Switches the language and formats of the program.
  /// </summary>
  public static class CultureHelper
  {
    /// <summary>
    /// Makes <paramref name="culture"/> the culture of the calling thread and of every thread
    /// started from now on.
    /// </summary>
    public static void ChangeCulture(CultureInfo culture)
    {
      Thread.CurrentThread.CurrentCulture = culture;
      Thread.CurrentThread.CurrentUICulture = culture;
      CultureInfo.DefaultThreadCurrentCulture = culture;
      CultureInfo.DefaultThreadCurrentUICulture = culture;
    }
  }
}
