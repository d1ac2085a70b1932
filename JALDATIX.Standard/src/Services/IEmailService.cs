using System.Collections.Generic;

namespace JALDATIX.Standard.Services
{
  /// <summary>
  /// Hands a message to the local mail client.
  /// </summary>
  public interface IEmailService
  {
    /// <summary>
    /// Why the last call failed.
    /// </summary>
    string LastError { get; }

    /// <summary>
    /// Returns false when no mail client took the message; <see cref="LastError"/> says why.
    /// </summary>
    bool OpenLocalEmailClient(string to, string subject = null, string body = null, List<string> attachements = null);
  }
}
