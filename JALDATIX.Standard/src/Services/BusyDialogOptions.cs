namespace JALDATIX.Standard.Services
{
  /// <summary>
  /// What a busy dialog shows; a null <see cref="Progress"/> hides the progress bar.
  /// </summary>
  public class BusyDialogOptions
  {
    public string Title { get; set; }

    public string Text { get; set; }

    public double? Progress { get; set; }

    public static BusyDialogOptions FromTitle(string title) => new BusyDialogOptions { Title = title };
  }
}
