namespace JALDATIX.Standard.Services
{
  /// <summary>
  /// Shows short messages to the user; <c>waitTime</c> is in seconds.
  /// </summary>
  public interface INotificationService
  {
    void ShowNotification(NotificationSeverity severity, string text, int waitTime = 5);

    void Info(string text, int waitTime = 5);

    void Success(string text, int waitTime = 5);

    void Warning(string text, int waitTime = 5);

    void Error(string text, int waitTime = 5);

    void ClearAllNotifications();
  }
}
