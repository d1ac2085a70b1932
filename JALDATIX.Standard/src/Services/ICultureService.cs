using System.Globalization;

namespace JALDATIX.Standard.Services
{
  /// <summary>
  /// Switches the language of the user interface.
  /// </summary>
  public interface ICultureService
  {
    void ChangeUICulture(CultureInfo culture);
  }
}
