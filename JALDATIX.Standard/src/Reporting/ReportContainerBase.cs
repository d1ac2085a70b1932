using JALDATIX.Standard.Classes;

namespace JALDATIX.Standard.Reporting
{
  /// <summary>
  /// One section of a report; the reporting service draws a control for each section onto the
  /// pages.
  /// </summary>
  public abstract class ReportContainerBase : Notifier
  {
  }
}
