using System.Collections.Generic;
using System.Threading.Tasks;
using JALDATIX.Standard.Reporting;

namespace JALDATIX.Standard.Services
{
  /// <summary>
  /// Lays report sections out on pages and writes them as a PDF file.
  /// </summary>
  public interface IReportingService
  {
    /// <summary>
    /// Draws <paramref name="containers"/> in their order onto as many pages as they need and
    /// saves the PDF at <paramref name="filePath"/>.
    /// </summary>
    Task CreatePdfAsync(IEnumerable<ReportContainerBase> containers, string filePath);

    /// <summary>
    /// Sends the PDF at <paramref name="filePath"/> to the printer.
    /// </summary>
    void PrintPdf(string filePath);
  }
}
