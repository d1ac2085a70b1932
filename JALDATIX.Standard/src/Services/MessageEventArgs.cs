using System;

namespace JALDATIX.Standard.Services
{
  /// <summary>
  /// Carries a text message with an event.
  /// </summary>
  public class MessageEventArgs : EventArgs
  {
    public MessageEventArgs(string message)
    {
      Message = message;
    }

    public string Message { get; }
  }
}
