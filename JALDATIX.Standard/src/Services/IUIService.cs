namespace JALDATIX.Standard.Services
{
  /// <summary>
  /// Look and lifetime of the user interface.
  /// </summary>
  public interface IUIService
  {
    /// <summary>
    /// Derives the theme colours from an HTML colour code such as "#B79838".
    /// </summary>
    void ChangeUIColor(string colorCode);

    void CloseApplication();
  }
}
