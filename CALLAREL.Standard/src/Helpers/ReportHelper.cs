using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using JALDATIX.Standard.Helpers;
using JALDATIX.Standard.Reporting;
using JALDATIX.Standard.Services;
using CALLAREL.DataModel.Serializables.Product;
using CALLAREL.Localization;
using CALLAREL.Standard.Containers;
using CALLAREL.Standard.ViewModels.Container;
using CALLAREL.Standard.ViewModels.Entities.Take;

namespace CALLAREL.Standard.Helpers
{
    /// <summary>
    /// Builds the report as a list of containers in the order the pages show them and hands it to
    /// the <see cref="IReportingService"/>, which draws it into the PDF at <see cref="ReportData.FilePath"/>.
    /// </summary>
    public static class ReportHelper
    {
        /// <summary>
        /// Title, header, summary, concerns, one details section per take, then the products.
        /// </summary>
        public static Task CreateFacialTourReportAndSaveAsPdfAsync(IReportingService reportingService, string title, ReportData reportData,
            IEnumerable<ETakeViewModelBase> takes, InterpretationsContainer interpretation, IEnumerable<ProductReportGroup> productGroups)
        {
            var containers = CreateReportStart(title, reportData, productGroups);
            containers.Insert(2, new ReportSummaryContainer(interpretation, title, reportData.Session?.Remark));
            containers.AddRange(takes.Select(t => new ReportDetailsContainer(t, true)));
            containers.AddRange(CreateProductContainers(productGroups));

            return reportingService.CreatePdfAsync(containers, reportData.FilePath);
        }

        /// <summary>
        /// Title, header and concerns, then for each measure point its summary and its takes, then
        /// the products.
        /// </summary>
        public static Task CreateFaceBodyReportAndSaveAsPdfAsync(IReportingService reportingService, ReportData reportData,
            IEnumerable<FaceBodyReportContainer> faceBodyReports, IEnumerable<ProductReportGroup> productGroups)
        {
            var containers = CreateReportStart(UIText.Label_FaceBodyMeasurements, reportData, productGroups);
            foreach (var report in faceBodyReports)
            {
                containers.Add(new ReportSummaryContainer(report.Interpretations, report.Interpretations.PhysicalMeasurePoint.GetDisplayAttributeStringFromEnum(),
                                                          report.Interpretations.MeasurePointRemark));
                containers.AddRange(report.Takes.Select(t => new ReportDetailsContainer(t, false)));
            }
            containers.AddRange(CreateProductContainers(productGroups));

            return reportingService.CreatePdfAsync(containers, reportData.FilePath);
        }

        private static List<ReportContainerBase> CreateReportStart(string title, ReportData reportData, IEnumerable<ProductReportGroup> productGroups)
        {
            return new List<ReportContainerBase>
            {
                new ReportTitleContainer(title),
                new ReportHeaderContainer(reportData.Customer, reportData.InstituteInfo, reportData.Session),
                new ReportConcernsContainer(reportData.Concerns, productGroups != null && productGroups.Any()),
            };
        }

        /// <summary>
        /// One container per product; the first product of each category carries the category as
        /// title.
        /// </summary>
        private static IEnumerable<ReportContainerBase> CreateProductContainers(IEnumerable<ProductReportGroup> productGroups)
        {
            return (productGroups ?? Enumerable.Empty<ProductReportGroup>())
                .Where(g => g.Products != null)
                .SelectMany(g => g.Products.Select((p, i) => new ReportProductContainer(p, i == 0 ? g.Category.GetDisplayAttributeStringFromEnum() : null)));
        }
    }
}
