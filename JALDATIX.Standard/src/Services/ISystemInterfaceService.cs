namespace JALDATIX.Standard.Services
{
  /// <summary>
  /// What the program asks of the operating system: its version, the installed drivers of the
  /// devices, and opening a web or mail address.
  /// </summary>
  public interface ISystemInterfaceService
  {
    string GetOSVersion();

    bool IsCKDriverInstalled();

    string GetCKDriverVersion();

    bool IsUEyeDriverInstalled();

    string GetUEyeDriverVersion();

    void OpenUrl(string url);
  }
}
