namespace JALDATIX.Standard.Services
{
  /// <summary>
  /// Shows a blocking message box to the user.
  /// </summary>
  public interface IMessageBoxService
  {
    void ShowMessageBox(string message);

    /// <summary>
    /// Shows the message with a single OK button.
    /// </summary>
    void ShowOkMessageBox(string message);
  }
}
